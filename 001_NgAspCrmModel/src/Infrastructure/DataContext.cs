/*
 * The data context the services resolve for raw SQL and that the repositories and the unit of
 * work share within one request.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure.Utility;

namespace NgAspCrm.Infrastructure
{
    public interface IDataContextAsync : IDisposable
    {
        Task<int> SaveChangesAsync();

        void SyncObjectState<TEntity>(TEntity entity) where TEntity : Entity;
    }

    public class DataContext : DbContext, IDataContextAsync
    {
        public DataContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        /// <summary>
        /// Attaches the entity in the state its ObjectState names.
        /// </summary>
        public void SyncObjectState<TEntity>(TEntity entity) where TEntity : Entity
        {
            Entry(entity).State = StateHelper.ConvertState(entity.ObjectState);
        }
    }
}
