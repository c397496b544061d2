/*
 * Reads and writes campaign records for the CRM through two data paths. The search, add and delete
 * methods resolve a data context from the Unity container and send raw SQL through Entity
 * Framework. The single-record read, the name list and updates go through the inherited repository
 * queries, and added or updated entities are committed with the unit of work. The two mapping
 * helpers convert between the stored campaign entity and the CampaignItemModel used by callers.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Unity;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public class CampaignService : Service<campaign>, ICampaignService
    {
        /// <summary>
        /// Commits the entities queued by Insert and Update; its SaveChangesAsync count is what the
        /// add and update methods report as success.
        /// </summary>
        private readonly IUnitOfWorkAsync unitOfWorkAsync;
        /// <summary>
        /// Resolves the data context that the raw SQL paths need, and is passed to ServiceHelper to
        /// look up user names.
        /// </summary>
        private readonly IUnityContainer container;

        public CampaignService(IRepositoryAsync<campaign> repository, IUnitOfWorkAsync unitOfWorkAsync, IUnityContainer container)
            : base(repository)
        {
            this.unitOfWorkAsync = unitOfWorkAsync;
            this.container = container;
        }

        /// <summary>
        /// Returns an empty list, not null, when the resolved context is not a DbContext. The query
        /// text is built only from fixed fragments, and every request value goes in as a
        /// SqlParameter. Column aliases match the CampaignInfoModel property names so that SqlQuery
        /// can map them.
        /// </summary>
        public IEnumerable<CampaignInfoModel> GetCampaignInfo(CampaignRequestModel request)
        {
            var result = new List<CampaignInfoModel>();
            var dataContext = container.Resolve<IDataContextAsync>();
            var context = dataContext as DbContext;

            if (context == null) return result;

            const string AND = " AND ";
            string campaignName;

            var parameters = new List<SqlParameter>();
            // Each optional filter below appends " AND ..." to this base WHERE clause, so filters
            // only narrow the result.
            var sql = "SELECT C.[id] AS Id, ISNULL(C.[name], '') AS CampaignName, ISNULL(C.[status], '') AS [Status], ISNULL(C.[campaign_type], '') AS CampaignType, ISNULL(C.[end_date], '') AS EndDate, ISNULL(U.[user_name], '') AS [User] FROM [campaign] AS C LEFT OUTER JOIN [user] AS U ON C.[assigned_user_id] = U.[id] AND ISNULL(U.[deleted], 0) = 0 WHERE ISNULL(C.[deleted], 0) = 0";

            // Tab "0" is the basic search, which uses CampaignName1 and the OnlyMyItems flag; any
            // other value is the advanced search, which uses CampaignName2 and the field filters.
            if (request.selectedTab == "0")
            {
                campaignName = request.CampaignName1;

                // This is an exact string comparison, so "true" or "TRUE" does not turn the filter
                // on.
                if (request.OnlyMyItems == "True")
                {
                    sql += AND + "C.[assigned_user_id] = @assigned_user_id";
                    // Only one branch runs, so @assigned_user_id is never added twice even though
                    // both branches use that name.
                    parameters.Add(new SqlParameter("@assigned_user_id", ServiceHelper.UserId));
                }
            }
            else
            {
                campaignName = request.CampaignName2;

                if (request.StartDate != null)
                {
                    // Dates are matched exactly, not as a range.
                    sql += AND + "C.[start_date] = @start_date";
                    parameters.Add(new SqlParameter("@start_date", request.StartDate.Value));
                }

                if (request.EndDate != null)
                {
                    sql += AND + "C.[end_date] = @end_date";
                    parameters.Add(new SqlParameter("@end_date", request.EndDate.Value));
                }

                if (!string.IsNullOrWhiteSpace(request.Status))
                {
                    sql += AND + "C.[status] LIKE @status";
                    // The trailing '%' makes this a prefix match: Status "Pl" matches "Planning"
                    // but not "Unplanned".
                    parameters.Add(new SqlParameter("@status", request.Status + '%'));
                }

                if (!string.IsNullOrWhiteSpace(request.CampaignType))
                {
                    sql += AND + "C.[campaign_type] LIKE @campaign_type";
                    parameters.Add(new SqlParameter("@campaign_type", request.CampaignType + '%'));
                }

                if (!string.IsNullOrWhiteSpace(request.AssignedTo))
                {
                    sql += AND + "C.[assigned_user_id] = @assigned_user_id";
                    parameters.Add(new SqlParameter("@assigned_user_id", request.AssignedTo));
                }
            }

            if (!string.IsNullOrWhiteSpace(campaignName))
            {
                sql += AND + "C.[name] LIKE @campaignName";
                parameters.Add(new SqlParameter("@campaignName", campaignName + '%'));
            }

            // Sorts by the CampaignName alias from the select list.
            sql += " ORDER BY CampaignName;";

            var response = context.Database.SqlQuery<CampaignInfoModel>(sql, parameters.ToArray());

            // SqlQuery runs the query only when it is enumerated, so this loop executes it and
            // copies the rows into the list.
            foreach (var item in response)
            {
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty model rather than null when the id is missing or the campaign is
        /// soft-deleted.
        /// </summary>
        public CampaignItemModel GetCampaignItem(string id)
        {
            var item = Queryable().FirstOrDefault(x => x.deleted.Value == false && x.id == id);

            if (item == null)
            {
                return new CampaignItemModel();
            }

            var result = MapToCampaignItemModel(item);
            // A deleted creator or editor shows as an empty name.
            result.CreatedByUser = ServiceHelper.GetUserName(container, item.created_by);
            result.ModifiedByUser = ServiceHelper.GetUserName(container, item.modified_user_id);

            return result;
        }

        public async Task<IEnumerable<SelectCampaignInfoModel>> GetSelectCampaignInfo()
        {
            // Projects to id and name only, and the list is built asynchronously.
            var result = await Queryable().Where(x => x.deleted.Value == false).Select(x => new SelectCampaignInfoModel
            {
                Id = x.id,
                CampaignName = x.name
            }).ToListAsync();

            return result;
        }

        /// <summary>
        /// Stamps a new string GUID id and the current user and time as both creator and modifier
        /// before inserting. It returns true without inserting when no DbContext is available.
        /// </summary>
        public async Task<bool> AddCampaignItemAsync(CampaignItemModel item)
        {
            var dataContext = container.Resolve<IDataContextAsync>();
            var context = dataContext as DbContext;

            if (context == null)
            {
                return true;
            }

            // Counts every row, soft-deleted ones included.
            const string Sql = "SELECT COUNT(1) FROM campaign;";
            var count = context.Database.SqlQuery<int>(Sql).FirstOrDefault();

            // With 21 or more rows, nothing is inserted and the method still returns true; at 20
            // rows, the insert goes ahead.
            if (count > 20)
            {
                return true;
            }

            item.Id = Guid.NewGuid().ToString();
            item.CreatedBy = ServiceHelper.UserId;
            item.DateEntered = DateTime.UtcNow;
            item.ModifiedUserId = item.CreatedBy;
            // Reuses the same UtcNow value, so the entered and modified times are equal on a new
            // record.
            item.DateModified = item.DateEntered;
            var campaign = MapToCampaign(item);

            Insert(campaign);
            var result = await unitOfWorkAsync.SaveChangesAsync();

            // True only when exactly one row was written.
            return result == 1;
        }

        public async Task<bool> UpdateCampaignItemAsync(CampaignItemModel item)
        {
            // Fails without touching the database when the model has no id.
            if (string.IsNullOrEmpty(item.Id))
            {
                return false;
            }

            // The caller's model does not carry the creation date and creator, so they are reloaded
            // here to keep MapToCampaign from overwriting them. Only a live campaign is updated.
            var oldItem = Queryable().Where(x => x.deleted.Value == false && x.id == item.Id).Select(x => new { x.date_entered, x.created_by }).FirstOrDefault();
            if (oldItem == null)
            {
                return false;
            }
            item.DateEntered = oldItem.date_entered;
            item.CreatedBy = oldItem.created_by;
            // The modifier and modified time always come from the current user and clock, not from
            // the caller's model.
            item.ModifiedUserId = ServiceHelper.UserId;
            item.DateModified = DateTime.UtcNow;
            // The entity passed to Update is a new instance built from the model, not the row
            // loaded above.
            var campaign = MapToCampaign(item);

            Update(campaign);
            var result = await unitOfWorkAsync.SaveChangesAsync();

            return result == 1;
        }

        /// <summary>
        /// Marks the campaign as soft-deleted and detaches it from contacts, leads and
        /// opportunities in one batch of four statements. An empty id or a missing DbContext
        /// returns silently.
        /// </summary>
        public void DeleteCampaignItem(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            var dataContext = container.Resolve<IDataContextAsync>();
            var context = dataContext as DbContext;

            if (context == null)
            {
                return;
            }

            // The statements share the same @id and @date_modified values, so all touched rows get
            // one timestamp. The linked rows keep their modified_user_id. An unknown id updates no
            // rows.
            const string Sql = "UPDATE campaign SET deleted = 1, date_modified = @date_modified, modified_user_id = @modified_user_id WHERE id = @id;" +
                               " UPDATE contact SET campaign_id = NULL, date_modified = @date_modified WHERE campaign_id = @id;" +
                               " UPDATE lead SET campaign_id = NULL, date_modified = @date_modified WHERE campaign_id = @id;" +
                               " UPDATE opportunity SET campaign_id = NULL, date_modified = @date_modified WHERE campaign_id = @id;";

            var userId = ServiceHelper.UserId;
            var dateModified = DateTime.UtcNow;

            var parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@id", id));
            parameters.Add(new SqlParameter("@modified_user_id", userId));
            parameters.Add(new SqlParameter("@date_modified", dateModified));

            context.Database.ExecuteSqlCommand(Sql, parameters.ToArray());
        }

        private campaign MapToCampaign(CampaignItemModel item)
        {
            var entity = new campaign
            {
                id = item.Id,
                deleted = false,
                created_by = item.CreatedBy,
                date_entered = item.DateEntered,
                modified_user_id = item.ModifiedUserId,
                date_modified = item.DateModified,
                name = item.CampaignName,
                status = item.Status,
                start_date = item.StartDate,
                end_date = item.EndDate,
                campaign_type = item.CampaignType,
                assigned_user_id = item.AssignedTo,
                currency_id = item.CurrencyId,
                budget = item.Budget,
                expected_revenue = item.ExpectedRevenue,
                impressions = item.Impressions,
                actual_cost = item.ActualCost,
                expected_cost = item.ExpectedCost,
                objective = item.Objective,
                content = item.Description,
                refer_url = "http://"
            };

            return entity;
        }

        /// <summary>
        /// Reverse of MapToCampaign. It carries no deleted flag or refer_url, and it maps content
        /// back to Description.
        /// </summary>
        private CampaignItemModel MapToCampaignItemModel(campaign entity)
        {
            var item = new CampaignItemModel()
            {
                Id = entity.id,
                CreatedBy = entity.created_by,
                DateEntered = entity.date_entered,
                ModifiedUserId = entity.modified_user_id,
                DateModified = entity.date_modified,
                CampaignName = entity.name,
                Status = entity.status,
                StartDate = entity.start_date,
                EndDate = entity.end_date,
                CampaignType = entity.campaign_type,
                AssignedTo = entity.assigned_user_id,
                CurrencyId = entity.currency_id,
                Budget = entity.budget,
                ExpectedRevenue = entity.expected_revenue,
                Impressions = entity.impressions,
                ActualCost = entity.actual_cost,
                ExpectedCost = entity.expected_cost,
                Objective = entity.objective,
                Description = entity.content
            };

            return item;
        }
    }
}
