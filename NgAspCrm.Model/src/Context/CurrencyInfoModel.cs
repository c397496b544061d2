/*
 * Compact currency summary with no validation or length limits; ConversionRate is non-nullable, so
 * an unfilled value reads 0.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class CurrencyInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string CurrencyName { get; set; }        
        public string ISO4217 { get; set; }
        public string Symbol { get; set; }
        public double ConversionRate { get; set; }
        public string Status { get; set; }
    }
}
