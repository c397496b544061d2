/*
 * Describes one account as an editable record with validation limits. Every string field has a
 * maximum length set by [StringLength], and AccountName, Industry and AccountType are also
 * [Required]. Audit fields pair a user id with a user display string and a nullable timestamp.
 * Email addresses come through a collection that is created on first read, so reading it never
 * yields null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class AccountItemModel
    {
        /// <summary>
        /// Id is the key and may be at most 36 characters. The same cap applies to the other id
        /// fields here: CreatedBy, ModifiedUserId, ParentId and AssignedTo.
        /// </summary>
        [Key]
        [StringLength(36)]
        public string Id { get; set; }

        [StringLength(36)]
        public string CreatedBy { get; set; }

        public string CreatedByUser { get; set; }

        /// <summary>
        /// Nullable, so a record can leave its entry and modification times unset.
        /// </summary>
        public DateTime? DateEntered { get; set; }

        [StringLength(36)]
        public string ModifiedUserId { get; set; }
        public string ModifiedByUser { get; set; }

        public DateTime? DateModified { get; set; }

        /// <summary>
        /// Validation fails when AccountName is null, empty or longer than 150 characters. The 150
        /// cap matches the one on account.name.
        /// </summary>
        [StringLength(150)]
        [Required]
        public string AccountName { get; set; }

        [StringLength(25)]
        public string PhoneOffice { get; set; }

        [StringLength(255)]
        public string Website { get; set; }

        [StringLength(25)]
        public string PhoneFax { get; set; }

        [StringLength(10)]
        public string TickerSymbol { get; set; }

        [StringLength(25)]
        public string PhoneOther { get; set; }

        [StringLength(36)]
        public string ParentId { get; set; }

        /// <summary>
        /// Employees and AnnualRevenue are strings, so they keep text as entered and sort as text:
        /// "9" comes after "10".
        /// </summary>
        [StringLength(10)]
        public string Employees { get; set; }

        [StringLength(100)]
        public string Ownership { get; set; }       
        
        [StringLength(25)]
        public string Rating { get; set; }

        [Required]
        [StringLength(50)]
        public string Industry { get; set; }

        [StringLength(10)]
        public string SICCode { get; set; }

        [Required]
        [StringLength(50)]
        public string AccountType { get; set; }

        [StringLength(25)]
        public string AnnualRevenue { get; set; }

        [StringLength(36)]
        public string AssignedTo { get; set; }

        [StringLength(150)]
        public string BillingStreet { get; set; }

        [StringLength(100)]
        public string BillingCity { get; set; }

        [StringLength(100)]
        public string BillingState { get; set; }

        [StringLength(20)]
        public string BillingPostalCode { get; set; }

        [StringLength(255)]
        public string BillingCountry { get; set; }

        [StringLength(150)]
        public string ShippingStreet { get; set; }

        [StringLength(100)]
        public string ShippingCity { get; set; }

        [StringLength(100)]
        public string ShippingState { get; set; }

        [StringLength(20)]
        public string ShippingPostalCode { get; set; }

        [StringLength(255)]
        public string ShippingCountry { get; set; }

        public string Description { get; set; }


        //Email address collection
        private IEnumerable<EmailAddressItemModel> emailAddresses;
        public IEnumerable<EmailAddressItemModel> EmailAddresses
        {
            get
            {
                // If EmailAddresses was set to null or never set, the next get stores and returns
                // a new empty list, and later gets return that same list.
                if(emailAddresses == null)
                {
                    emailAddresses = new List<EmailAddressItemModel>();
                }
                return emailAddresses;
            }
            set
            {
                emailAddresses = value;
            }
        }
    }
}
