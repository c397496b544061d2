/*
 * Describes one campaign as an editable record. Name, status, type and end date are [Required],
 * and string lengths are capped. Money and count figures are nullable, so they can stay unset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class CampaignItemModel
    {
        //campaign
        [Key]
        public string Id { get; set; }

        [StringLength(36)]
        public string CreatedBy { get; set; }

        public string CreatedByUser { get; set; }

        public DateTime? DateEntered { get; set; }

        [StringLength(36)]
        public string ModifiedUserId { get; set; }
        public string ModifiedByUser { get; set; }

        public DateTime? DateModified { get; set; }
        
        [Required]
        [StringLength(50)]
        public string CampaignName { get; set; }
        
        [Required]
        [StringLength(25)]
        public string Status { get; set; }
        
        public DateTime? StartDate { get; set; }
        
        /// <summary>
        /// [Required] rejects null, so the nullable type lets a missing end date fail validation
        /// instead of silently becoming DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime? EndDate { get; set; }
        
        [Required]
        [StringLength(25)]
        public string CampaignType { get; set; }
        
        [StringLength(36)]
        public string AssignedTo { get; set; }
        
        [StringLength(36)]
        public string CurrencyId { get; set; }

        public double? Budget { get; set; }

        public double? ExpectedRevenue { get; set; }

        public int? Impressions { get; set; }

        public double? ActualCost { get; set; }

        public double? ExpectedCost { get; set; }

        public string Objective { get; set; }

        public string Description { get; set; }
    }
}
