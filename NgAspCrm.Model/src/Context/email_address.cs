/*
 * Entity for an e-mail address row, linked to contacts and leads through email_addr_bean_rel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{ 
    public class email_address : NgAspCrm.Infrastructure.Entity
    {
        [Key]
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string id { get; set; }

        /// <summary>
        /// A member may not share its enclosing type's name, so the property is email_address_low
        /// and the Column attribute maps it back to the email_address column.
        /// </summary>
        [StringLength(255)]
        [Column("email_address", TypeName = "VARCHAR")]
        public string email_address_low { get; set; }

        [StringLength(255)]
        [Column(TypeName = "VARCHAR")]
        public string email_address_caps { get; set; }

        /// <summary>
        /// Nullable flags: a query on opt_out == false skips rows where the column is null, while
        /// opt_out != true keeps them.
        /// </summary>
        public bool? invalid_email { get; set; }
        public bool? opt_out { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_modified { get; set; }
        public bool? deleted { get; set; }
    }
}
