/*
 * Receives contact search criteria as plain strings with no validation attributes, so a field the
 * request omits stays null, and flags such as OnlyMyItems and DoNotCall arrive as text rather than
 * bool.
 */
namespace NgAspCrm.Model.Context
{
    public class ContactRequestModel
    {
        public string selectedTab { get; set; }

        /// <summary>
        /// Names suffixed 1 and 2 are separate copies of the same criteria, so each group can be
        /// filled on its own.
        /// </summary>
        public string FirstName1 { get; set; }
        public string LastName1 { get; set; }
        public string AccountName1 { get; set; }
        public string OnlyMyItems { get; set; }

        public string FirstName2 { get; set; }
        public string LastName2 { get; set; }
        public string AccountName2 { get; set; }
        public string AnyPhone { get; set; }
        public string AnyEmail { get; set; }
        public string AnyAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string DoNotCall { get; set; }
        public string Assistant { get; set; }
        public string LeadSource { get; set; }
        public string AssignedTo { get; set; }
    }
}
