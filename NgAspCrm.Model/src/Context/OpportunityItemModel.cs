/*
 * Carries one opportunity with its audit fields and data annotations for validation. The length
 * caps match the VARCHAR sizes of the opportunity entity: 36 for ids, 50 for the name, 25 for the
 * sales stage. Four fields are required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class OpportunityItemModel
    {
        [Key]
        [StringLength(36)]
        public string Id { get; set; }
        [StringLength(36)]
        public string CreatedBy { get; set; }
        /// <summary>
        /// Display name paired with the CreatedBy id, with no length cap.
        /// </summary>
        public string CreatedByUser { get; set; }
        public DateTime? DateEntered { get; set; }
        [StringLength(36)]
        public string ModifiedUserId { get; set; }
        public string ModifiedByUser { get; set; }
        public DateTime? DateModified { get; set; }
        [Required]
        [StringLength(50)]
        public string OpportunityName { get; set; }
        [StringLength(36)]
        public string CurrencyId { get; set; }
        [StringLength(36)]
        [Required]
        public string AccountId { get; set; }
        /// <summary>
        /// Amount and CloseDate are nullable yet Required, so a missing value fails validation
        /// instead of silently becoming zero or DateTime.MinValue.
        /// </summary>
        [Required]
        public double? Amount { get; set; }
        public double? AmountUSD { get; set; }
        [StringLength(255)]
        public string OpportunityType { get; set; }
        [Required]
        public DateTime? CloseDate { get; set; }
        [StringLength(50)]
        public string LeadSource { get; set; }
        [StringLength(100)]
        public string NextStep { get; set; }
        [StringLength(36)]
        public string CampaignId { get; set; }
        [StringLength(25)]
        public string SalesStage { get; set; }
        [StringLength(36)]
        public string AssignedTo { get; set; }
        /// <summary>
        /// No range attribute, so any double passes validation here.
        /// </summary>
        public double? Probability { get; set; }
        public string Description { get; set; }
    }
}
