/*
 * Flat row describing one opportunity for listing, carrying its account and user as display
 * strings rather than ids, with nullable amount and close date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class OpportunityInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string OpportunityName { get; set; }
        public string AccountName { get; set; }
        public string SalesStage { get; set; }
        public double? AmountUSD { get; set; }
        public DateTime? CloseDate { get; set; }
        public string User { get; set; }
    }
}
