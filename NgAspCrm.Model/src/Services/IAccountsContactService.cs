using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public interface IAccountsContactService : IService<accounts_contact>
    {
    }
}
