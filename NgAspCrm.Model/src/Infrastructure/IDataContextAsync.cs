using System;
using System.Threading.Tasks;

namespace NgAspCrm.Infrastructure
{
    public interface IDataContextAsync : IDisposable
    {
        Task<int> SaveChangesAsync();

        void SyncObjectState<TEntity>(TEntity entity) where TEntity : Entity;
    }
}
