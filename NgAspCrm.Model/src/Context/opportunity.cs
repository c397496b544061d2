/*
 * Entity Framework mapping of the opportunity table. Column names are snake_case, and text columns
 * are VARCHAR with sizes set by StringLength. The class derives from Entity, which supplies the
 * ObjectState used when saving. Amounts, dates, probability and the deleted flag are nullable.
 */
using NgAspCrm.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class opportunity : Entity
    {
        /// <summary>
        /// String key of up to 36 characters, stored as VARCHAR.
        /// </summary>
        [Key]
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string id { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string name { get; set; }
        public DateTime? date_entered { get; set; }
        public DateTime? date_modified { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string modified_user_id { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string created_by { get; set; }
        /// <summary>
        /// VARCHAR(MAX) with no StringLength, unlike the sized VARCHAR columns around it.
        /// </summary>
        [Column(TypeName = "VARCHAR(MAX)")]
        public string description { get; set; }
        /// <summary>
        /// Nullable here, while the user entity's deleted is a plain bool.
        /// </summary>
        public bool? deleted { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string assigned_user_id { get; set; }
        [StringLength(255)]
        [Column(TypeName = "VARCHAR")]
        public string opportunity_type { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string campaign_id { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string lead_source { get; set; }
        /// <summary>
        /// Amount and its US dollar value are stored separately; nothing in this class computes one
        /// from the other.
        /// </summary>
        public double? amount { get; set; }
        public double? amount_usdollar { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string currency_id { get; set; }
        public DateTime? date_closed { get; set; }
        [StringLength(100)]
        [Column(TypeName = "VARCHAR")]
        public string next_step { get; set; }
        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string sales_stage { get; set; }
        public double? probability { get; set; }
    }
}
