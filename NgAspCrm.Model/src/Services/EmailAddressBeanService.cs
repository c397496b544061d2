/*
 * Exposes the generic Service base operations for email_addr_bean_rel rows, only passing the
 * repository through.
 */
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public class EmailAddressBeanService : Service<email_addr_bean_rel>, IEmailAddressBeanService
    {
        public EmailAddressBeanService(IRepositoryAsync<email_addr_bean_rel> repository)
            : base(repository)
        {

        }
    }
}
