/*
 * Declares lead operations on top of IService for the lead entity: request-filtered listing,
 * lookup by string id and item writes, with no selection list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services {
    public interface ILeadService : IService<lead> {
        IEnumerable<LeadInfoModel> GetLeadInfo(LeadRequestModel request);

        LeadItemModel GetLeadItem(string id);
        
        Task<bool> AddLeadItemAsync(LeadItemModel item);

        Task<bool> UpdateLeadItemAsync(LeadItemModel item);
        void DeleteLeadItem(string id);
    }
}
