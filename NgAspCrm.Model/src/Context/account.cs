/*
 * Maps an account row for storage. Each text property uses a non-Unicode VARCHAR column, bounded
 * by its [StringLength] cap, except description, which is unbounded. Property names follow
 * lower-case, underscore-separated column names, and id is the key. Links to other records
 * (parent_id, campaign_id, assigned_user_id, created_by, modified_user_id) are 36-character id
 * strings with no navigation properties, so related rows must be looked up by id.
 */
using NgAspCrm.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class account : Entity
    {
        /// <summary>
        /// VARCHAR combined with StringLength(36) gives a 36-character non-Unicode key column, and
        /// a longer id fails validation.
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        [Key]
        public string id { get; set; }

        [Column(TypeName = "VARCHAR")]
        [StringLength(150)]
        public string name { get; set; }
        public Nullable<DateTime> date_entered { get; set; }
        public Nullable<DateTime> date_modified { get; set; }

        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string modified_user_id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string created_by { get; set; }


        /// <summary>
        /// VARCHAR(MAX) has no length cap, so description can hold text of any size, stored without
        /// Unicode.
        /// </summary>
        [Column(TypeName = "VARCHAR(MAX)")]
        public string description { get; set; }
        /// <summary>
        /// Nullable, so a row may hold true, false or no value for deleted, and code that tests it
        /// must handle null as well.
        /// </summary>
        public Nullable<bool> deleted { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string assigned_user_id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(50)]
        public string account_type { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(50)]
        public string industry { get; set; }


        /// <summary>
        /// annual_revenue and employees are text columns, so ordering or comparing them goes by
        /// characters: "9" sorts after "10".
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string annual_revenue { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_fax { get; set; }

        [Column(TypeName = "VARCHAR")]
        [StringLength(150)]
        public string billing_address_street { get; set; }

        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string billing_address_city { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string billing_address_state { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(20)]
        public string billing_address_postalcode { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string billing_address_country { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string rating { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_office { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string phone_alternate { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string website { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string ownership { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(10)]
        public string employees { get; set; }      


        [Column(TypeName = "VARCHAR")]
        [StringLength(10)]
        public string ticker_symbol { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(150)]
        public string shipping_address_street { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string shipping_address_city { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(100)]
        public string shipping_address_state { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(20)]
        public string shipping_address_postalcode { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string shipping_address_country { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string parent_id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(10)]
        public string sic_code { get; set; }


        /// <summary>
        /// campaign_id holds a campaign's id as plain text, with the same 36-character cap as
        /// campaign.id.
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string campaign_id { get; set; }
    }

}
