/*
 * Receives lead search criteria as strings only, without validation attributes; unsent fields stay
 * null, and values such as DoNotCall and OnlyMyItems are text, not bool.
 */
namespace NgAspCrm.Model.Context
{
    public class LeadRequestModel
    {
        public string selectedTab { get; set; }

        public string FirstName1 { get; set; }
        public string LastName1 { get; set; }        
        /// <summary>
        /// LeadSource1 and LeadSource2 are separate fields, so the two suffix groups can carry
        /// different lead sources.
        /// </summary>
        public string LeadSource1 { get; set; }
        public string OnlyMyItems { get; set; }

        public string FirstName2 { get; set; }
        public string LastName2 { get; set; }
        public string AccountName { get; set; }
        public string AnyPhone { get; set; }
        public string AnyEmail { get; set; }
        public string AnyAddress { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string DoNotCall { get; set; }
        public string Status { get; set; }
        public string LeadSource2 { get; set; }
        public string AssignedTo { get; set; }
    }
}
