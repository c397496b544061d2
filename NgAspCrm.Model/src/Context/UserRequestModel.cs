/*
 * Search criteria from a user filter form, all held as strings and all optional. The 1 and 2
 * suffixes give two separate sets of name, department and status fields. Checkbox-like values such
 * as IsAdmin arrive as text to be parsed.
 */
namespace NgAspCrm.Model.Context
{
    public class UserRequestModel
    {
        public string selectedTab { get; set; }
        public string FirstName1 { get; set; }
        public string LastName1 { get; set; }
        public string Department1 { get; set; }
        public string UserStatus1 { get; set; }
        public string FirstName2 { get; set; }
        public string LastName2 { get; set; }
        public string Department2 { get; set; }
        public string UserStatus2 { get; set; }
        public string AnyPhone { get; set; }
        public string AnyEmail { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Title { get; set; }
        public string UserName { get; set; }
        public string IsAdmin { get; set; }
    }
}
