/*
 * Entity Framework mapping of the user table. Column names are snake_case, and text columns are
 * VARCHAR sized by StringLength, except description and user_preferences, which use text. The
 * class derives from Entity, whose ObjectState the seed sets when adding rows. The flags are
 * mostly nullable bools, but deleted and both dates are non-nullable, so every row must carry
 * them.
 */
using NgAspCrm.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class user : Entity
    {
        /// <summary>
        /// String key of at most 36 characters. The seed supplies a short explicit value, so ids
        /// need not fill the length.
        /// </summary>
        [Key]
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string id { get; set; }
        [StringLength(60)]
        [Column(TypeName = "VARCHAR")]
        public string user_name { get; set; }
        /// <summary>
        /// Capped at 32 characters; the seed writes a 32-character value here.
        /// </summary>
        [StringLength(32)]
        [Column(TypeName = "VARCHAR")]
        public string user_hash { get; set; }
        [StringLength(100)]
        [Column(TypeName = "VARCHAR")]
        public string authenticate_id { get; set; }
        /// <summary>
        /// Nullable login flag, set to true for the seeded administrator.
        /// </summary>
        public bool? sugar_login { get; set; }
        [StringLength(30)]
        [Column(TypeName = "VARCHAR")]
        public string first_name { get; set; }
        [StringLength(30)]
        [Column(TypeName = "VARCHAR")]
        public string last_name { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string reports_to_id { get; set; }
        /// <summary>
        /// Nullable, so a row may leave admin status unset rather than false.
        /// </summary>
        public bool? is_admin { get; set; }
        public bool? receive_notifications { get; set; }
        /// <summary>
        /// The text column type with no StringLength, so there is no size cap from this mapping.
        /// </summary>
        [Column(TypeName = "text")]
        public string description { get; set; }
        /// <summary>
        /// Non-nullable, so a new object defaults to DateTime.MinValue unless set. The seed gives
        /// both dates the same UTC instant.
        /// </summary>
        public DateTime date_entered { get; set; }
        public DateTime date_modified { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string modified_user_id { get; set; }
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string created_by { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string title { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string department { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string phone_home { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string phone_mobile { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string phone_work { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string phone_other { get; set; }
        [StringLength(50)]
        [Column(TypeName = "VARCHAR")]
        public string phone_fax { get; set; }
        /// <summary>
        /// Status and employee_status are separate 25-character columns.
        /// </summary>
        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string status { get; set; }
        [StringLength(150)]
        [Column(TypeName = "VARCHAR")]
        public string address_street { get; set; }
        [StringLength(100)]
        [Column(TypeName = "VARCHAR")]
        public string address_city { get; set; }
        [StringLength(100)]
        [Column(TypeName = "VARCHAR")]
        public string address_state { get; set; }
        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string address_country { get; set; }
        [StringLength(9)]
        [Column(TypeName = "VARCHAR")]
        public string address_postalcode { get; set; }
        /// <summary>
        /// Stored as text with no length limit from this mapping.
        /// </summary>
        [Column(TypeName = "text")]
        public string user_preferences { get; set; }
        /// <summary>
        /// Plain bool, unlike the nullable flags around it, so a new user starts as not deleted.
        /// </summary>
        public bool deleted { get; set; }
        public bool? portal_only { get; set; }
        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string employee_status { get; set; }
        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string messenger_id { get; set; }
        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string messenger_type { get; set; }
        public bool? is_group { get; set; }
    }
}
