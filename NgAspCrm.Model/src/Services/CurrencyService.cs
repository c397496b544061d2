/*
 * Reads, creates, updates and soft-deletes currency rows on top of the generic Service base, which
 * supplies Queryable, Insert and Update. Reads skip rows flagged deleted and project entities into
 * info, item or select models. Create and update map a CurrencyItemModel into a full currency
 * entity and commit it through the injected unit of work. Deletion instead resolves the data
 * context from the Unity container and runs a parameterized SQL update directly.
 */
using Microsoft.Practices.Unity;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;

namespace NgAspCrm.Model.Services
{
    public class CurrencyService : Service<currency>, ICurrencyService
    {
        private readonly IUnitOfWorkAsync unitOfWorkAsync;
        /// <summary>
        /// Used to resolve the data context for deletes and passed to ServiceHelper for user-name
        /// lookups.
        /// </summary>
        private readonly IUnityContainer container;

        public CurrencyService(
            IRepositoryAsync<currency> repository,
            IUnitOfWorkAsync unitOfWorkAsync,
            IUnityContainer container)
            : base(repository)
        {
            this.unitOfWorkAsync = unitOfWorkAsync;
            this.container = container;
        }

        public IEnumerable<CurrencyInfoModel> GetCurrencyInfo()
        {
            // ToList runs the query here, so callers get a list ordered by name rather than a
            // deferred query.
            return Queryable().Where(x => x.deleted == false).OrderBy(x => x.name)
                .Select(x => new CurrencyInfoModel
                {
                    Id = x.id,
                    CurrencyName = x.name,
                    ISO4217 = x.iso4217,
                    Symbol = x.symbol,
                    ConversionRate = x.conversion_rate,
                    Status = x.status
                }).ToList();
        }

        public CurrencyItemModel GetCurrencyItem(string id)
        {
            // A row flagged deleted counts as absent, just like an unknown id.
            var item = Queryable().Where(x => x.deleted == false && x.id == id).FirstOrDefault();

            if (item == null)
            {
                // Not-found yields an empty model instead of null, so callers must check Id to
                // tell the cases apart.
                return new CurrencyItemModel();
            }

            var currencyItem = MapToCurrencyItemModel(item);

            // A missing or deleted user leaves CreatedByUser empty rather than failing.
            currencyItem.CreatedByUser = ServiceHelper.GetUserName(container, item.created_by);

            return currencyItem;
        }

        public async Task<IEnumerable<SelectCurrencyInfoModel>> GetSelectCurrencyInfo()
        {
            return await Queryable().Where(x => x.deleted == false).OrderBy(x => x.name)
                .Select(x => new SelectCurrencyInfoModel()
                {
                    Id = x.id,
                    CurrencyName = x.name + ": " + x.symbol,
                    ConversionRate = x.conversion_rate.ToString()
                }).ToListAsync();
        }

        public async Task<bool> AddCurrencyItemAsync(CurrencyItemModel item)
        {
            // The id and audit fields set here overwrite any values the caller supplied, and a new
            // row starts with DateModified equal to DateEntered.
            item.Id = Guid.NewGuid().ToString();
            item.CreatedBy = ServiceHelper.UserId;
            item.DateEntered = DateTime.UtcNow;
            item.DateModified = item.DateEntered;

            var currency = MapToCurrency(item);

            Insert(currency);
            int result = await unitOfWorkAsync.SaveChangesAsync();

            // True only when the save reports exactly one written entry.
            return result == 1;
        }
        
        public async Task<bool> UpdateCurrencyItemAsync(CurrencyItemModel item)
        {
            // Without an id there is no row to match, so nothing is attempted.
            if (string.IsNullOrEmpty(item.Id))
            {
                return false;
            }

            // The original entry date and creator are reloaded because the mapped entity replaces
            // every column; a missing or deleted id is not updated.
            var oldItem = Queryable().Where(x => x.deleted == false && x.id == item.Id).Select(x => new { x.date_entered, x.created_by }).FirstOrDefault();
            if (oldItem == null)
            {
                return false;
            }
            item.DateEntered = oldItem.date_entered;
            item.CreatedBy = oldItem.created_by;
            item.DateModified = DateTime.UtcNow;

            var currency = MapToCurrency(item);

            Update(currency);
            int result = await unitOfWorkAsync.SaveChangesAsync();

            return result == 1;
        }

        public void DeleteCurrencyItem(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            // This bypasses the repository and unit of work, so the change is written immediately
            // with no SaveChangesAsync, and nothing happens if the resolved context is not an
            // Entity Framework DbContext.
            var dataContext = container.Resolve<IDataContextAsync>();
            DbContext context = dataContext as DbContext;
            if (context == null)
            {
                return;
            }

            var userId = ServiceHelper.UserId;
            var now = DateTime.UtcNow;

            List<SqlParameter> paramList = new List<SqlParameter>();
            // The row is kept with deleted = 1, which every read in this service filters out; an
            // unknown id updates zero rows without any error.
            string query = "UPDATE currency SET deleted = 1, date_modified = @date_modified WHERE id = @id;";

            paramList.Add(new SqlParameter("@id", id));
            paramList.Add(new SqlParameter("@date_modified", now));

            context.Database.ExecuteSqlCommand(query, paramList.ToArray());
        }

        private currency MapToCurrency(CurrencyItemModel item)
        {
            // Update also maps through here, so every column, including created_by and
            // date_entered, is rewritten from the model and deleted is reset to false.
            var currency = new currency
            {
                id = item.Id,
                deleted = false,
                created_by = item.CreatedBy,
                date_entered = item.DateEntered,
                date_modified = item.DateModified,
                name = item.CurrencyName,
                iso4217 = item.ISO4217,
                symbol = item.Symbol,
                conversion_rate = item.ConversionRate,
                status = item.Status
            };

            return currency;
        }

        private CurrencyItemModel MapToCurrencyItemModel(currency entity)
        {
            var item = new CurrencyItemModel
            {
                Id = entity.id,
                CreatedBy = entity.created_by,
                DateEntered = entity.date_entered,
                DateModified = entity.date_modified,
                CurrencyName = entity.name,
                ISO4217 = entity.iso4217,
                Symbol = entity.symbol,
                ConversionRate = entity.conversion_rate,
                Status = entity.status
            };

            return item;
        }
    }
}
