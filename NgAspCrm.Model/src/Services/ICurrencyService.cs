/*
 * Declares currency operations on top of IService for the currency entity; unlike the other lists,
 * GetCurrencyInfo takes no request model, so it has no filter argument.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public interface ICurrencyService : IService<currency>
    {
        IEnumerable<CurrencyInfoModel> GetCurrencyInfo();

        CurrencyItemModel GetCurrencyItem(string id);

        Task<IEnumerable<SelectCurrencyInfoModel>> GetSelectCurrencyInfo();

        Task<bool> AddCurrencyItemAsync(CurrencyItemModel item);

        Task<bool> UpdateCurrencyItemAsync(CurrencyItemModel item);
        void DeleteCurrencyItem(string id);
    }
}
