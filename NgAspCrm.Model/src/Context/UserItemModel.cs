/*
 * Carries one user with audit fields, name, phones, address and email addresses. Data annotations
 * validate input, and the length caps mirror the VARCHAR sizes of the user entity. UserName is the
 * only required field. EmailAddresses is built lazily so that readers always receive a collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class UserItemModel
    {
        [StringLength(36)]
        [Key]
        public string Id { get; set; }
        [StringLength(36)]
        public string CreatedBy { get; set; }
        public string CreatedByUser { get; set; }
        /// <summary>
        /// Non-nullable unlike on the opportunity model, so an unset date reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateEntered { get; set; }
        [StringLength(36)]
        public string ModifiedUserId { get; set; }
        public string ModifiedByUser { get; set; }
        public DateTime DateModified { get; set; }
        [StringLength(25)]
        public string UserStatus { get; set; }
        [StringLength(30)]
        public string FirstName { get; set; }
        [StringLength(30)]
        public string LastName { get; set; }
        [StringLength(50)]
        public string Title { get; set; }
        [StringLength(50)]
        public string Department { get; set; }
        [StringLength(36)]
        public string ReportsTo { get; set; }
        public bool? IsAdmin { get; set; }
        /// <summary>
        /// The only Required field. Its 60-character cap matches the entity's user_name column.
        /// </summary>
        [StringLength(60)]
        [Required]
        public string UserName { get; set; }
        /// <summary>
        /// Capped at 32 characters, the size of the entity's user_hash column.
        /// </summary>
        [StringLength(32)]
        public string UserHash { get; set; }
        [StringLength(50)]
        public string PhoneWork { get; set; }
        [StringLength(50)]
        public string PhoneMobile { get; set; }
        [StringLength(50)]
        public string PhoneHome { get; set; }
        [StringLength(50)]
        public string PhoneOther { get; set; }
        [StringLength(50)]
        public string PhoneFax { get; set; }
        [StringLength(150)]
        public string AddressStreet { get; set; }
        [StringLength(100)]
        public string AddressCity { get; set; }
        [StringLength(100)]
        public string AddressState { get; set; }
        /// <summary>
        /// Postal code is limited to 9 characters and country to 25, the same sizes as the entity
        /// columns.
        /// </summary>
        [StringLength(9)]
        public string AddressPostalCode { get; set; }
        [StringLength(25)]
        public string AddressCountry { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Backing field for EmailAddresses. It starts null and is filled by the getter on first
        /// read.
        /// </summary>
        private IEnumerable<EmailAddressItemModel> emailAddresses;
        public IEnumerable<EmailAddressItemModel> EmailAddresses
        {
            get
            {
                // A null from a fresh object or from the setter becomes a new empty list on the
                // next read. That list is kept, so later reads return the same instance.
                if (emailAddresses == null)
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
