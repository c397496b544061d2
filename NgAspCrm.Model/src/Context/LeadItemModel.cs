/*
 * Carries one lead between the data layer and the lead form, checked with DataAnnotations before
 * saving. Lengths follow the lead table's varchar columns, but LastName is Required here although
 * the table accepts null. The lead's addresses arrive as EmailAddressItemModel entries instead of
 * columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class LeadItemModel
    {
        /// <summary>
        /// Stays null until EmailAddresses is first read or assigned.
        /// </summary>
        private IEnumerable<EmailAddressItemModel> _emailAddresses = null;

        /* crm.leads */
        [Key]
        [StringLength(36)]
        public string Id { get; set; }
        [StringLength(36)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// CreatedByUser and ModifiedByUser have no counterpart among the lead table's columns and
        /// carry no length limit.
        /// </summary>
        public string CreatedByUser { get; set; }
        public DateTime? DateEntered { get; set; }
        [StringLength(36)]
        public string ModifiedUserId { get; set; }
        public string ModifiedByUser { get; set; }
        public DateTime? DateModified { get; set; }
        [StringLength(100)]
        public string LeadSource { get; set; }
        [StringLength(100)]
        public string Status { get; set; }
        [StringLength(36)]
        public string CampaignId { get; set; }
        /// <summary>
        /// Without StringLength both descriptions are unbounded, matching their VARCHAR(MAX)
        /// columns.
        /// </summary>
        public string LeadSourceDescription { get; set; }
        public string StatusDescription { get; set; }
        [StringLength(100)]
        public string ReferedBy { get; set; }
        [StringLength(5)]
        public string Salutation { get; set; }
        [StringLength(100)]
        public string FirstName { get; set; }
        /// <summary>
        /// Required turns away null, "" and "   ", so a lead without a last name fails validation.
        /// </summary>
        [Required]
        [StringLength(100)]
        public string LastName { get; set; }
        [StringLength(255)]
        public string AccountName { get; set; }
        [StringLength(100)]
        public string Title { get; set; }
        /// <summary>
        /// Department allows 100 characters here, whereas the contact model allows 255.
        /// </summary>
        [StringLength(100)]
        public string Department { get; set; }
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
        /// <summary>
        /// Three states: true, false or null.
        /// </summary>
        public bool? DoNotCall { get; set; }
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
        public String Description { get; set; }

        /* crm.email_addr_bean_rel, crm.email_address */
        public IEnumerable<EmailAddressItemModel> EmailAddresses
        {
            // Lazily creates an empty list and holds it, so reading never yields null, even right
            // after null was assigned; the setter keeps the caller's sequence without copying it.
            get { if (_emailAddresses == null) _emailAddresses = new List<EmailAddressItemModel>(); return _emailAddresses; }
            set { _emailAddresses = value; }
        }
    }
}
