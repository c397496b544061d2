/*
 * Login form input. Both user name and password are Required, so an empty post fails model
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class UserLoginModel
    {
        [Required]
        public string UserName { get; set; }
        [Required]
        public string Password { get; set; }
    }
}
