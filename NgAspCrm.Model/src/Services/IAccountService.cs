/*
 * Declares account operations on top of IService for the account entity: request-filtered listing,
 * lookup by string id, a selection list and item writes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services {
    public interface IAccountService : IService<account> {
        IEnumerable<AccountInfoModel> GetAccountInfo(AccountRequestModel request);

        AccountItemModel GetAccountItem(string id);

        /// <summary>
        /// Synchronous here, unlike the other selection lists.
        /// </summary>
        IEnumerable<SelectAccountInfoModel> GetSelectAccountInfo();
        
        Task<bool> AddAccountItemAsync(AccountItemModel item);

        Task<bool> UpdateAccountItemAsync(AccountItemModel item);
        void DeleteAccountItem(string id);
    }
}
