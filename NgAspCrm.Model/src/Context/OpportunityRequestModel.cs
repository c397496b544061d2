/*
 * Search criteria from an opportunity filter form, with every field optional. The 1 and 2 suffixes
 * keep two separate sets of name fields, and selectedTab is a free string.
 */
using System;

namespace NgAspCrm.Model.Context
{
    public class OpportunityRequestModel
    {
        public string selectedTab { get; set; }
        public string OpportunityName1 { get; set; }
        public string OpportunityType { get; set; }
        public string AccountName1 { get; set; }
        public string OnlyMyItems { get; set; }
        public string OpportunityName2 { get; set; }
        public string AccountName2 { get; set; }
        /// <summary>
        /// Amount and Probability arrive as strings, so a consumer must parse them and handle
        /// blanks.
        /// </summary>
        public string Amount { get; set; }
        public DateTime? CloseDate { get; set; }
        public string Probability { get; set; }
        public string NextStep { get; set; }
        public string LeadSource { get; set; }
        public string SalesStage { get; set; }
        public string AssignedTo { get; set; }
    }
}
