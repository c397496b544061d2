/*
 * Links one contact to one account through their id strings, each at most 36 characters, and has
 * its own key id. deleted is a plain bool, so a new link starts as false.
 */
using NgAspCrm.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class accounts_contact : Entity
    {
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        [Key]
        public string id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string contact_id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string account_id { get; set; }

        public Nullable<DateTime> date_modified { get; set; }
        public bool deleted { get; set; }
    }
}
