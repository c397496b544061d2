/*
 * Service for accounts_contact records that adds no logic of its own; its constructor only hands
 * the injected async repository to the generic Service base.
 */
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public class AccountsContactService : Service<accounts_contact>, IAccountsContactService
    {
        public AccountsContactService(IRepositoryAsync<accounts_contact> repository)
            : base(repository)
        {
        }
    }
}
