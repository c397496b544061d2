/*
 * Declares campaign operations on top of IService for the campaign entity: request-filtered
 * listing, lookup by string id, an awaitable selection list and item writes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services {
    public interface ICampaignService : IService<campaign> {
        IEnumerable<CampaignInfoModel> GetCampaignInfo(CampaignRequestModel request);

        CampaignItemModel GetCampaignItem(string id);

        Task<IEnumerable<SelectCampaignInfoModel>> GetSelectCampaignInfo();
        
        Task<bool> AddCampaignItemAsync(CampaignItemModel item);

        Task<bool> UpdateCampaignItemAsync(CampaignItemModel item);
        /// <summary>
        /// Deletion is synchronous, while add and update are awaited.
        /// </summary>
        void DeleteCampaignItem(string id);
    }
}
