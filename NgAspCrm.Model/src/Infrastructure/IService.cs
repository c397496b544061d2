using System.Linq;

namespace NgAspCrm.Infrastructure
{
    public interface IService<TEntity> where TEntity : Entity
    {
        IQueryable<TEntity> Queryable();

        void Insert(TEntity entity);

        void Update(TEntity entity);
    }
}
