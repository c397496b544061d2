using System.Threading.Tasks;

namespace NgAspCrm.Infrastructure
{
    /// <summary>
    /// Saves what the repositories of the same request queued on the shared data context.
    /// </summary>
    public class UnitOfWork : IUnitOfWorkAsync
    {
        private readonly IDataContextAsync dataContext;

        public UnitOfWork(IDataContextAsync dataContext)
        {
            this.dataContext = dataContext;
        }

        public Task<int> SaveChangesAsync()
        {
            return dataContext.SaveChangesAsync();
        }
    }
}
