using System.Linq;

namespace NgAspCrm.Infrastructure
{
    public interface IRepositoryAsync<TEntity> where TEntity : Entity
    {
        IQueryable<TEntity> Queryable();

        void Insert(TEntity entity);

        void Update(TEntity entity);
    }
}
