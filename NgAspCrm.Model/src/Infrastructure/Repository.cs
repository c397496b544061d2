using System.Data.Entity;
using System.Linq;

namespace NgAspCrm.Infrastructure
{
    /// <summary>
    /// Queues inserts and updates on the data context; nothing is written until the unit of work
    /// saves.
    /// </summary>
    public class Repository<TEntity> : IRepositoryAsync<TEntity> where TEntity : Entity
    {
        private readonly IDataContextAsync dataContext;
        private readonly DbSet<TEntity> dbSet;

        public Repository(IDataContextAsync dataContext)
        {
            this.dataContext = dataContext;
            dbSet = ((DbContext)dataContext).Set<TEntity>();
        }

        public IQueryable<TEntity> Queryable()
        {
            return dbSet;
        }

        public void Insert(TEntity entity)
        {
            entity.ObjectState = ObjectState.Added;
            dataContext.SyncObjectState(entity);
        }

        public void Update(TEntity entity)
        {
            entity.ObjectState = ObjectState.Modified;
            dataContext.SyncObjectState(entity);
        }
    }
}
