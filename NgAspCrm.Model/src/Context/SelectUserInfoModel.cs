/*
 * Id and full name, keyed on Id, for choosing a user.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class SelectUserInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string FullName { get; set; }
    }
}
