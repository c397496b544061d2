/*
 * Entity for the currency table: strings map to varchar columns of the stated lengths, and the
 * non-nullable members become NOT NULL columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class currency : NgAspCrm.Infrastructure.Entity
    {
        [Key]
        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string id { get; set; }

        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string name { get; set; }

        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string symbol { get; set; }

        /// <summary>
        /// Three characters at most, the length of an ISO 4217 code such as EUR.
        /// </summary>
        [StringLength(3)]
        [Column(TypeName = "VARCHAR")]
        public string iso4217 { get; set; }

        /// <summary>
        /// A non-nullable double, so the column is NOT NULL and a rate that was never set is stored
        /// as 0.
        /// </summary>
        public Double conversion_rate { get; set; }

        [StringLength(25)]
        [Column(TypeName = "VARCHAR")]
        public string status { get; set; }

        public Boolean deleted { get; set; }
        /// <summary>
        /// An unset DateTime holds DateTime.MinValue, which lies outside the SQL Server datetime
        /// range EF6 maps to by default, so both dates must be assigned before saving.
        /// </summary>
        public DateTime date_entered { get; set; }
        public DateTime date_modified { get; set; }

        [StringLength(36)]
        [Column(TypeName = "VARCHAR")]
        public string created_by { get; set; }
    }
}
