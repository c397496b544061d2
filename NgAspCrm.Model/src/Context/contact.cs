/*
 * Maps a contact row for storage. Text columns are non-Unicode VARCHAR capped by [StringLength],
 * description is unbounded, and id is the key. It holds two full addresses, primary and alt, each
 * with street, city, state, postal code and country, using the same caps as the account addresses.
 * References to other records, such as reports_to_id and campaign_id, are plain 36-character id
 * strings with no navigation property in this class.
 */
using NgAspCrm.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class contact : Entity
    {
        /// <summary>
        /// The VARCHAR type with a 36-character cap gives this key column the same form as the ids
        /// on account and campaign.
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [Key]
        [StringLength(36)]
        public string id { get; set; }
        public Nullable<DateTime> date_entered { get; set; }
        public Nullable<DateTime> date_modified { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string modified_user_id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string created_by { get; set; }


        [Column(TypeName = "VARCHAR(MAX)")]
        public string description { get; set; }
        /// <summary>
        /// Nullable, so deleted may be true, false or absent, and a check for deleted rows has to
        /// treat null as its own case.
        /// </summary>
        public Nullable<bool> deleted { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string assigned_user_id { get; set; }


        /// <summary>
        /// salutation allows only 5 characters, the tightest cap in this class, and longer text
        /// fails validation.
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(5)]
        public string salutation { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string first_name { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string last_name { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string title { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string department { get; set; }
        /// <summary>
        /// do_not_call is nullable, so it can be left unset, which is distinct from false.
        /// </summary>
        public Nullable<bool> do_not_call { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_home { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_mobile { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_work { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_other { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_fax { get; set; }


        /// <summary>
        /// Both primary and alt addresses use caps of 150 for street, 100 for city and state, 20
        /// for postal code and 255 for country.
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(150)]
        public string primary_address_street { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string primary_address_city { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string primary_address_state { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(20)]
        public string primary_address_postalcode { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string primary_address_country { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(150)]
        public string alt_address_street { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string alt_address_city { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string alt_address_state { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(20)]
        public string alt_address_postalcode { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string alt_address_country { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(75)]
        public string assistant { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string assistant_phone { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string lead_source { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string reports_to_id { get; set; }
        /// <summary>
        /// birthdate is nullable, so a contact can be stored with no birth date.
        /// </summary>
        public Nullable<DateTime> birthdate { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string portal_name { get; set; }
        /// <summary>
        /// portal_active is a plain bool, so it is false on a new instance and can never be null,
        /// unlike the nullable deleted and do_not_call flags.
        /// </summary>
        public bool portal_active { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string portal_app { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string campaign_id { get; set; }
    }
}
