/*
 * Id, name and conversion rate for choosing a currency; the rate is a string, not a number.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class SelectCurrencyInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string CurrencyName { get; set; }
        public string ConversionRate { get; set; }
    }
}
