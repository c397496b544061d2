using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public interface IEmailAddressBeanService : IService<email_addr_bean_rel>
    {
    }
}
