/*
 * Summary row for listing users with name, department, contact and status. IsAdmin is nullable, so
 * a missing flag stays null rather than false.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class UserInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string FullName { get; set; }
        public string Department { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneWork { get; set; }
        public string UserStatus { get; set; }
        public string User { get; set; }
        public bool? IsAdmin { get; set; }
    }
}
