/*
 * The data context the services resolve for raw SQL and that the repositories and the unit of
 * work share within one request.
 */
using System.Data.Entity;
using NgAspCrm.Infrastructure.Utility;

namespace NgAspCrm.Infrastructure
{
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
