/*
 * Link table entity joining an email_address row (email_address_id) to a record (bean_id) whose
 * kind is named in bean_module, so one address can serve several records and one record can have
 * several addresses.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{ 
    public class email_addr_bean_rel : NgAspCrm.Infrastructure.Entity
    {
        [Key]
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string id { get; set; }

        /// <summary>
        /// Plain id strings with no navigation properties, so joins to email_address must be
        /// written out in queries.
        /// </summary>
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string email_address_id { get; set; }

        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string bean_id { get; set; }

        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string bean_module { get; set; }

        public bool? primary_address { get; set; }
        public bool? reply_to_address { get; set; }
        public DateTime? date_created { get; set; }
        public DateTime? date_modified { get; set; }
        public bool? deleted { get; set; }
    }
}
