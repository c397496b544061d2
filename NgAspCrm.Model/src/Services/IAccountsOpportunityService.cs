using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public interface IAccountsOpportunityService : IService<accounts_opportunity>
    {
    }
}
