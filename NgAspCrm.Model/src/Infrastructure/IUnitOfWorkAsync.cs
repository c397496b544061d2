using System.Threading.Tasks;

namespace NgAspCrm.Infrastructure
{
    public interface IUnitOfWorkAsync
    {
        Task<int> SaveChangesAsync();
    }
}
