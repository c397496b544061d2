/*
 * Flat campaign summary keyed by Id through [Key], with name, status, type, a nullable end date
 * and a user string; no field is validated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class CampaignInfoModel
    {
        [Key]
        public string Id { get; set; }

        public string CampaignName { get; set; }

        public string Status { get; set; }

        public string CampaignType { get; set; }

        public DateTime? EndDate { get; set; }

        public string User { get; set; }
    }
}
