using System.Linq;

namespace NgAspCrm.Infrastructure
{
    /// <summary>
    /// Base of the entity services: hands queries, inserts and updates to the repository.
    /// </summary>
    public abstract class Service<TEntity> : IService<TEntity> where TEntity : Entity
    {
        private readonly IRepositoryAsync<TEntity> repository;

        protected Service(IRepositoryAsync<TEntity> repository)
        {
            this.repository = repository;
        }

        public virtual IQueryable<TEntity> Queryable()
        {
            return repository.Queryable();
        }

        public virtual void Insert(TEntity entity)
        {
            repository.Insert(entity);
        }

        public virtual void Update(TEntity entity)
        {
            repository.Update(entity);
        }
    }
}
