/*
 * Declares opportunity operations on top of IService for the opportunity entity, mirroring the
 * lead contract: request-filtered listing, lookup by string id and item writes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services {
    public interface IOpportunityService : IService<opportunity> {
        IEnumerable<OpportunityInfoModel> GetOpportunityInfo(OpportunityRequestModel request);

        OpportunityItemModel GetOpportunityItem(string id);
        
        Task<bool> AddOpportunityItemAsync(OpportunityItemModel item);

        Task<bool> UpdateOpportunityItemAsync(OpportunityItemModel item);
        void DeleteOpportunityItem(string id);
    }
}
