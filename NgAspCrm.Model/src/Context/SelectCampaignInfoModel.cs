/*
 * Id-and-name pair, keyed on Id, for choosing a campaign.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class SelectCampaignInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string CampaignName { get; set; }
    }
}
