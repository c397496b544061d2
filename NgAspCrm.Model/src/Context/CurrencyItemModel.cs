/*
 * Form model for one currency whose limits match the currency table's column lengths, with the
 * four text fields Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class CurrencyItemModel
    {
        [Key]
        [StringLength(36)]
        public string Id { get; set; }
        [StringLength(36)]
        public string CreatedBy { get; set; }
        public string CreatedByUser { get; set; }
        public DateTime DateEntered { get; set; }
        public DateTime DateModified { get; set; }
        [Required]
        [StringLength(36)]
        public string CurrencyName { get; set; }
        [Required]
        [StringLength(3)]
        public string ISO4217 { get; set; }
        [Required]
        [StringLength(36)]
        public string Symbol { get; set; }
        /// <summary>
        /// No Required attribute is needed to keep it set, since a double always holds a value, 0
        /// by default.
        /// </summary>
        public double ConversionRate { get; set; }
        [Required]
        [StringLength(25)]
        public string Status { get; set; }
    }
}
