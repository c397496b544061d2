/*
 * Carries one contact between the data layer and the contact form, with DataAnnotations limits
 * that validation applies before anything is saved. Each StringLength caps the number of
 * characters, and a null value passes every StringLength check, so only LastName must be present.
 * E-mail addresses travel alongside as a collection of EmailAddressItemModel values rather than as
 * columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace NgAspCrm.Model.Context
{
    public class ContactItemModel
    {
        /// <summary>
        /// Backing field for EmailAddresses; it stays null until the getter first runs or a value
        /// is assigned.
        /// </summary>
        private IEnumerable<EmailAddressItemModel> _emailAddresses = null;

        /* crm.contacts */ 
        [Key]
        [StringLength(36)]
        public string Id { get; set; }
        [StringLength(36)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedByUser and ModifiedByUser carry no length limit, unlike the 36-character
        /// CreatedBy and ModifiedUserId beside them.
        /// </summary>
        public string CreatedByUser { get; set; }
        public DateTime? DateEntered { get; set; }
        [StringLength(36)]
        public string ModifiedUserId { get; set; }
        public string ModifiedByUser { get; set; }
        public DateTime? DateModified { get; set; }
        /// <summary>
        /// Up to 5 characters: "Mr." (3) passes validation, while "Professor" (9) fails it.
        /// </summary>
        [StringLength(5)]
        public string Salutation { get; set; }
        [StringLength(100)]
        public string FirstName { get; set; }
        /// <summary>
        /// Required rejects null, empty and whitespace-only input, so a contact cannot pass
        /// validation without a last name.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string LastName { get; set; }
        [StringLength(36)]
        public string AccountId { get; set; }
        [StringLength(100)]
        public string LeadSource { get; set; }
        [StringLength(36)]
        public string CampaignId { get; set; }
        [StringLength(100)]
        public string Title { get; set; }
        [StringLength(255)]
        public string Department { get; set; }
        [StringLength(36)]
        public string ReportsTo { get; set; }
        /// <summary>
        /// Nullable, so the flag has three states: true, false, or null when it was never set.
        /// </summary>
        public bool? DoNotCall { get; set; }
        [StringLength(25)]
        public string PhoneWork { get; set; }
        [StringLength(25)]
        public string PhoneMobile { get; set; }
        [StringLength(25)]
        public string PhoneHome { get; set; }
        [StringLength(25)]
        public string PhoneOther { get; set; }
        [StringLength(25)]
        public string PhoneFax { get; set; }
        public DateTime? Birthdate { get; set; }
        [StringLength(75)]
        public string Assistant { get; set; }
        [StringLength(25)]
        public string AssistantPhone { get; set; }
        [StringLength(36)]
        public string AssignedTo { get; set; }
        [StringLength(150)]
        public string PrimaryStreet { get; set; }
        [StringLength(100)]
        public string PrimaryCity { get; set; }
        [StringLength(100)]
        public string PrimaryState { get; set; }
        [StringLength(20)]
        public string PrimaryPostalCode { get; set; }
        [StringLength(255)]
        public string PrimaryCountry { get; set; }
        [StringLength(150)]
        public string AltStreet { get; set; }
        [StringLength(100)]
        public string AltCity { get; set; }
        [StringLength(100)]
        public string AltState { get; set; }
        [StringLength(20)]
        public string AltPostalCode { get; set; }
        [StringLength(255)]
        public string AltCountry { get; set; }
        /// <summary>
        /// No StringLength, so validation puts no upper bound on the description.
        /// </summary>
        public String Description { get; set; }

        /* crm.email_addr_bean_rel, crm.email_address */
        public IEnumerable<EmailAddressItemModel> EmailAddresses
        {
            // Creates and keeps an empty list on first read, so the getter never returns null,
            // even right after null is assigned; an assigned sequence is kept as given, not
            // copied.
            get { if(_emailAddresses == null) _emailAddresses = new List<EmailAddressItemModel>(); return _emailAddresses; }
            set { _emailAddresses = value; }
        }
    
    }
}
