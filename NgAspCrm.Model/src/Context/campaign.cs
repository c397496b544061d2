/*
 * Maps a campaign row for storage. Text uses VARCHAR columns capped by [StringLength], except
 * objective and content, which use VARCHAR(MAX); dates and figures are nullable. Names follow the
 * lower-case underscore column form, and id is the key.
 */
using NgAspCrm.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class campaign : Entity
    {
        [Key]
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string id { get; set; }


        /// <summary>
        /// name is capped at 50 characters, the same cap CampaignItemModel puts on CampaignName.
        /// </summary>
        [Column(TypeName = "VARCHAR")]
        [StringLength(50)]
        public string name { get; set; }


        public Nullable<DateTime> date_entered { get; set; }
        public Nullable<DateTime> date_modified { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string modified_user_id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string created_by { get; set; }
        public Nullable<bool> deleted { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string assigned_user_id { get; set; }
        /// <summary>
        /// tracker_key is a non-nullable int, so it always has a value and is 0 on a new instance
        /// unless set. tracker_count may be null.
        /// </summary>
        public int tracker_key { get; set; }
        public Nullable<int> tracker_count { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string refer_url { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(255)]
        public string tracker_text { get; set; }
        public Nullable<DateTime> start_date { get; set; }
        public Nullable<DateTime> end_date { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string status { get; set; }
        public Nullable<int> impressions { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string currency_id { get; set; }
        /// <summary>
        /// Money figures are double, a binary floating-point type, so a value such as 0.1 is stored
        /// approximately.
        /// </summary>
        public Nullable<double> budget { get; set; }
        public Nullable<double> expected_cost { get; set; }
        public Nullable<double> actual_cost { get; set; }
        public Nullable<double> expected_revenue { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string campaign_type { get; set; }


        /// <summary>
        /// objective and content are unbounded VARCHAR(MAX) columns, so no length check applies to
        /// them.
        /// </summary>
        [Column(TypeName = "VARCHAR(MAX)")]
        public string objective { get; set; }


        [Column(TypeName = "VARCHAR(MAX)")]
        public string content { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(25)]
        public string frequency { get; set; }
    }
}
