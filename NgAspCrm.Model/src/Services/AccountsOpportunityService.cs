/*
 * Exposes the generic repository-backed Service operations for accounts_opportunity records and
 * adds no behaviour of its own.
 */
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public class AccountsOpportunityService : Service<accounts_opportunity>, IAccountsOpportunityService
    {
        public AccountsOpportunityService(IRepositoryAsync<accounts_opportunity> repository)
            : base(repository)
        {
        }
    }
}
