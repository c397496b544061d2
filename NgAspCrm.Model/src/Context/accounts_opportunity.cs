/*
 * Links one opportunity to one account through id strings capped at 36 characters, with its own
 * key id. The non-nullable deleted flag is false on a new instance.
 */
using NgAspCrm.Infrastructure;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class accounts_opportunity : Entity
    {
        [Key]
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string id { get; set; }


        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string opportunity_id { get; set; }

        [Column(TypeName = "VARCHAR")]
        [StringLength(36)]
        public string account_id { get; set; }

        public Nullable<DateTime> date_modified { get; set; }
        public bool deleted { get; set; }
    }
}
