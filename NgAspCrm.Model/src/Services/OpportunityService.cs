/*
 * Searches, reads, creates, updates and logically deletes opportunity rows, along with their links
 * to accounts in the accounts_opportunity table. Search and delete skip the repository and run
 * parameterized raw SQL on the DbContext resolved from the Unity container. Single-item reads and
 * writes go through the inherited Queryable, Insert and Update, committed by the unit of work.
 * When an account link changes, old link rows are retired with deleted = 1 and a fresh row is
 * inserted; rows are flagged rather than removed, and reads here filter on that flag.
 */
using Microsoft.Practices.Unity;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace NgAspCrm.Model.Services
{
    /// <summary>
    /// Each public method resolves the data context or sibling services from the container at call
    /// time, so the service holds only the repository, unit of work and container.
    /// </summary>
    public class OpportunityService : Service<opportunity>, IOpportunityService
    {
        /// <summary>
        /// Commits what Insert and Update queue; each write method calls SaveChangesAsync itself
        /// right after queuing.
        /// </summary>
        private readonly IUnitOfWorkAsync unitOfWorkAsync;
        private readonly IUnityContainer container;

        public OpportunityService(IRepositoryAsync<opportunity> repository, IUnitOfWorkAsync unitOfWorkAsync,
            IUnityContainer container)
            : base(repository)
        {
            this.unitOfWorkAsync = unitOfWorkAsync;
            this.container = container;
        }

        /// <summary>
        /// Builds one SELECT and appends filters chosen by request.selectedTab: "0" uses the basic
        /// fields ending in 1, and any other value, null included, uses the advanced fields ending
        /// in 2. Returns an empty list when the resolved context is not a DbContext.
        /// </summary>
        public IEnumerable<OpportunityInfoModel> GetOpportunityInfo(OpportunityRequestModel request)
        {
            var list = new List<OpportunityInfoModel>();

            var context = container.Resolve<IDataContextAsync>();

            var dbContext = context as System.Data.Entity.DbContext;
            if (dbContext == null)
                return list;

            // Every filter is appended as " AND condition", which works because the base query
            // already ends with a WHERE condition.
            var and = " AND ";
            string opportunityName, accountName;
            var parameters = new List<SqlParameter>();

            #region SQL query

            // The account-link condition AO.[deleted] = 0 sits in the ON clause, so an opportunity
            // whose links are all retired is still returned, with an empty AccountName, instead of
            // being dropped.
            var sql =
                "SELECT " +
                "O.[id] AS Id, " +
                "ISNULL(O.[name], '') AS OpportunityName, " +
                "ISNULL(A.[name], '') AS AccountName, " +
                "ISNULL(O.[sales_stage], '') AS SalesStage, " +
                "ISNULL(O.[amount_usdollar], '') AS AmountUSD, " +
                "ISNULL(O.[date_closed], '') AS CloseDate, " +
                "ISNULL(U.[user_name], '') AS [User] " +
                "FROM [opportunity] AS O " +
                "LEFT OUTER JOIN [accounts_opportunity] AS AO " +
                "ON O.[id] = AO.[opportunity_id] AND AO.[deleted] = 0 " +
                "LEFT OUTER JOIN [account] AS A " +
                "ON AO.[account_id] = A.[id] " +
                "LEFT OUTER JOIN [user] AS U " +
                "ON O.[assigned_user_id] = U.[id] AND ISNULL(U.[deleted], 0) = 0 " +
                "WHERE ISNULL(O.[deleted], 0) = 0";

            #endregion

            System.Data.Entity.Infrastructure.DbRawSqlQuery<OpportunityInfoModel> response;

            // Plain string comparison: "0" selects the basic branch, while "1", "" or null all
            // fall to the advanced branch.
            if (request.selectedTab == "0")
            {
                opportunityName = request.OpportunityName1;
                accountName = request.AccountName1;

                #region Extended SQL query with additional filters

                if (!string.IsNullOrWhiteSpace(request.OpportunityType))
                {
                    // The trailing % makes this a prefix match, so "New" matches "New Business".
                    sql += and + "O.[opportunity_type] LIKE @opportunity_type";
                    parameters.Add(new SqlParameter("@opportunity_type", request.OpportunityType + "%"));
                }

                // Only the exact string "True" turns this on; "true" or "1" leave the filter off.
                if (request.OnlyMyItems == "True")
                {
                    sql += and + "O.[assigned_user_id] = @assigned_user_id";
                    parameters.Add(new SqlParameter("@assigned_user_id", ServiceHelper.UserId));
                }

                #endregion
            }
            else
            {
                opportunityName = request.OpportunityName2;
                accountName = request.AccountName2;

                #region Extended SQL query with additional filters

                // Amount and probability are compared for equality, while the text fields below
                // use prefix LIKE.
                if (!string.IsNullOrWhiteSpace(request.Amount))
                {
                    sql += and + "O.[amount] = @amount";
                    parameters.Add(new SqlParameter("@amount", request.Amount));
                }

                // CloseDate is nullable; the filter is added only when a value is present and
                // matches date_closed exactly.
                if (request.CloseDate != null)
                {
                    sql += and + "O.[date_closed] = @date_closed";
                    parameters.Add(new SqlParameter("@date_closed", request.CloseDate.Value));
                }

                if (!string.IsNullOrWhiteSpace(request.Probability))
                {
                    sql += and + "O.[probability] = @probability";
                    parameters.Add(new SqlParameter("@probability", request.Probability));
                }

                if (!string.IsNullOrWhiteSpace(request.NextStep))
                {
                    sql += and + "O.[next_step] LIKE @next_step";
                    parameters.Add(new SqlParameter("@next_step", request.NextStep + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.LeadSource))
                {
                    sql += and + "O.[lead_source] LIKE @lead_source";
                    parameters.Add(new SqlParameter("@lead_source", request.LeadSource + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.SalesStage))
                {
                    sql += and + "O.[sales_stage] LIKE @sales_stage";
                    parameters.Add(new SqlParameter("@sales_stage", request.SalesStage + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AssignedTo))
                {
                    // Reuses the parameter name @assigned_user_id from the basic branch without a
                    // clash, because only one branch runs.
                    sql += and + "O.[assigned_user_id] = @assigned_user_id";
                    parameters.Add(new SqlParameter("@assigned_user_id", request.AssignedTo));
                }

                #endregion
            }

            // These two filters apply on both tabs, using whichever name fields the branch above
            // picked.
            if (!string.IsNullOrWhiteSpace(opportunityName))
            {
                sql += and + "O.[name] LIKE @opportunityName";
                parameters.Add(new SqlParameter("@opportunityName", opportunityName + "%"));
            }

            if (!string.IsNullOrWhiteSpace(accountName))
            {
                // A is left-joined, so once an account filter is set, opportunities with no live
                // account link have a NULL A.[name] and drop out.
                sql += and + "A.[name] LIKE @accountName";
                parameters.Add(new SqlParameter("@accountName", accountName + "%"));
            }

            // Sorts by the column alias OpportunityName, which SQL Server allows in ORDER BY.
            sql += " ORDER BY OpportunityName;";

            // Result columns map to OpportunityInfoModel properties by their aliases; the query
            // runs only when the loop below enumerates it.
            response = dbContext.Database.SqlQuery<OpportunityInfoModel>(sql, parameters.ToArray());

            // Copying into a list runs the query once and hands the caller materialized rows.
            foreach (var record in response)
            {
                list.Add(record);
            }

            return list;
        }

        /// <summary>
        /// Returns an empty model instead of null when the id is missing or the row is flagged
        /// deleted. AccountId is filled only when a live link points to an account that is itself
        /// not deleted, and the creator and modifier names come from ServiceHelper.GetUserName.
        /// </summary>
        public OpportunityItemModel GetOpportunityItem(string id)
        {
            var item = Queryable().FirstOrDefault(x => x.deleted == false && x.id == id);
            if (item == null)
                return new OpportunityItemModel();

            var result = MapToOpportunityItemModel(item);

            var accountsOpportunityService = container.Resolve<IAccountsOpportunityService>();
            // FirstOrDefault has no ordering, so with several live links for the same opportunity
            // the chosen one is not fixed.
            var link = accountsOpportunityService.Queryable().FirstOrDefault(x => x.deleted == false && x.opportunity_id == id);
            if (link != null)
            {
                var accountService = container.Resolve<IAccountService>();
                var account = accountService.Queryable().FirstOrDefault(x => x.id == link.account_id && x.deleted == false);
                if (account != null)
                {
                    result.AccountId = account.id;
                }
            }

            result.CreatedByUser = ServiceHelper.GetUserName(container, item.created_by);
            result.ModifiedByUser = ServiceHelper.GetUserName(container, item.modified_user_id);

            return result;
        }

        /// <summary>
        /// Returns false without inserting when there is no DbContext or the row count check fails.
        /// The result reports only the opportunity save; the account link save that follows does
        /// not affect it.
        /// </summary>
        public async Task<bool> AddOpportunityItemAsync(OpportunityItemModel item)
        {
            var context = container.Resolve<IDataContextAsync>();

            var dbContext = context as System.Data.Entity.DbContext;
            if (dbContext == null)
                return false;

            #region Check opportunities limit

            // COUNT(1) covers the whole table, deleted rows included: with 20 rows the insert goes
            // ahead, with 21 it returns false.
            var countSql = "SELECT COUNT(1) FROM opportunity;";

            var count = dbContext.Database.SqlQuery<int>(countSql).FirstOrDefault();
            if (count > 20)
                return false;

            #endregion

            // The id and audit fields are always set here, replacing anything the caller sent; the
            // modified pair starts equal to the created pair.
            item.Id = Guid.NewGuid().ToString();
            item.CreatedBy = ServiceHelper.UserId;
            item.DateEntered = DateTime.UtcNow;
            item.ModifiedUserId = item.CreatedBy;
            item.DateModified = item.DateEntered;

            var entity = MapToOpportunity(item);

            Insert(entity);
            var result = await unitOfWorkAsync.SaveChangesAsync();
            // True only when the save reports exactly one affected row.
            bool ok = result == 1;

            // The link is saved in a second SaveChangesAsync after the opportunity, taking its
            // opportunity_id from the generated Id and its date_modified from DateEntered.
            if (!string.IsNullOrEmpty(item.AccountId))
            {
                var accountsOpportunityService = container.Resolve<IAccountsOpportunityService>();
                var accountsOpportunity = MapToAccountOpportunity(item);
                accountsOpportunity.account_id = item.AccountId;
                accountsOpportunityService.Insert(accountsOpportunity);
                await unitOfWorkAsync.SaveChangesAsync();
            }

            return ok;
        }

        /// <summary>
        /// Returns false for an empty Id or when no live row has that Id. The account link is
        /// reconciled only after the opportunity save, and only when the context is a DbContext.
        /// </summary>
        public async Task<bool> UpdateOpportunityItemAsync(OpportunityItemModel item)
        {
            if (string.IsNullOrEmpty(item.Id))
                return false;

            // The stored creation date and creator are read back because MapToOpportunity
            // overwrites every column and the incoming model may not carry them. Only a live row
            // is updated.
            var oldItem = Queryable().Where(x => x.deleted == false && x.id == item.Id).Select(x => new { x.date_entered, x.created_by }).FirstOrDefault();
            if (oldItem == null)
            {
                return false;
            }
            item.DateEntered = oldItem.date_entered;
            item.CreatedBy = oldItem.created_by;
            // Only the modifier and modification time are restamped; the other columns come from
            // the caller's model.
            item.ModifiedUserId = ServiceHelper.UserId;
            item.DateModified = DateTime.UtcNow;

            var entity = MapToOpportunity(item);

            // The entity is rebuilt from the model, so every other mapped column takes the value
            // sent by the caller.
            Update(entity);
            var result = await unitOfWorkAsync.SaveChangesAsync();
            bool ok = result == 1;

            // Without a DbContext the link table is left as it is, and the opportunity save result
            // is returned.
            var context = container.Resolve<IDataContextAsync>();

            var dbContext = context as System.Data.Entity.DbContext;
            if (dbContext == null)
                return ok;

            // Retires every link row of the opportunity, live or already deleted, stamped with the
            // same DateModified as the opportunity.
            var sql = "UPDATE accounts_opportunity SET deleted = 1, date_modified = @date_modified " +
                      "WHERE opportunity_id = @opportunity_id;";

            var parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@date_modified", item.DateModified.Value));
            parameters.Add(new SqlParameter("@opportunity_id", item.Id));

            // An empty AccountId means "no account", so all links are retired and nothing is
            // inserted.
            if (string.IsNullOrEmpty(item.AccountId))
            {
                dbContext.Database.ExecuteSqlCommand(sql, parameters.ToArray());
                return ok;
            }

            var accountsOpportunityService = container.Resolve<IAccountsOpportunityService>();

            // Reads the account id of the current live link, if any, to decide between insert,
            // touch and replace.
            var accountId = await accountsOpportunityService.Queryable().Where(x => x.opportunity_id == item.Id && x.deleted == false)
                .Select(x => x.account_id).FirstOrDefaultAsync();
            // No live link yet, so a new one is inserted for the given account.
            if (string.IsNullOrEmpty(accountId))
            {
                var accountsOpportunity = MapToAccountOpportunity(item);
                accountsOpportunity.account_id = item.AccountId;
                accountsOpportunityService.Insert(accountsOpportunity);
                await unitOfWorkAsync.SaveChangesAsync();
            }
            else if (accountId == item.AccountId)
            {
                // Same account: only the live link's date_modified is refreshed. @account_id is
                // appended to the two parameters already in the list.
                sql = "UPDATE accounts_opportunity SET date_modified = @date_modified " +
                      "WHERE opportunity_id = @opportunity_id AND account_id = @account_id AND deleted = 0;";

                parameters.Add(new SqlParameter("@account_id", accountId));
                dbContext.Database.ExecuteSqlCommand(sql, parameters.ToArray());
            }
            else
            {
                // Different account: all links are retired first and the new one is inserted
                // afterwards. In the reverse order the UPDATE would also flag the new row.
                dbContext.Database.ExecuteSqlCommand(sql, parameters.ToArray());
                var accountsOpportunity = MapToAccountOpportunity(item);
                accountsOpportunity.account_id = item.AccountId;
                accountsOpportunityService.Insert(accountsOpportunity);
                await unitOfWorkAsync.SaveChangesAsync();
            }

            // As in the add path, the returned flag reflects only the opportunity save.
            return ok;
        }

        /// <summary>
        /// Flags the opportunity and all its links as deleted with one shared timestamp, and
        /// removes no rows. An empty id or a non-DbContext context returns silently, and no result
        /// is reported.
        /// </summary>
        public void DeleteOpportunityItem(string id)
        {
            #region Logical delete from database

            if (string.IsNullOrEmpty(id))
                return;

            var context = container.Resolve<IDataContextAsync>();

            var dbContext = context as System.Data.Entity.DbContext;
            if (dbContext == null)
                return;

            var userId = ServiceHelper.UserId;
            var modified = DateTime.UtcNow;
            var parameters = new List<SqlParameter>();
            // Two statements go in one command and share @id and @date_modified, so both tables
            // get the same modification time.
            var sql = "UPDATE opportunity SET deleted = 1, date_modified = @date_modified, modified_user_id = @modified_user_id " +
                      "WHERE id = @id; UPDATE accounts_opportunity SET deleted = 1, date_modified = @date_modified " +
                      "WHERE opportunity_id = @id;";
            parameters.Add(new SqlParameter("@id", id));
            parameters.Add(new SqlParameter("@modified_user_id", userId));
            parameters.Add(new SqlParameter("@date_modified", modified));
            dbContext.Database.ExecuteSqlCommand(sql, parameters.ToArray());

            #endregion
        }

        /// <summary>
        /// Builds a live link row with a fresh GUID id; callers must set account_id, which is left
        /// unset here.
        /// </summary>
        private accounts_opportunity MapToAccountOpportunity(OpportunityItemModel item)
        {
            return new accounts_opportunity()
            {
                id = Guid.NewGuid().ToString(),
                deleted = false,
                date_modified = item.DateModified,
                opportunity_id = item.Id
            };
        }

        /// <summary>
        /// Copies every column from the model and forces deleted to false, so on update any model
        /// field left null becomes null in the row.
        /// </summary>
        private opportunity MapToOpportunity(OpportunityItemModel item)
        {
            return new opportunity()
            {
                id = item.Id,
                deleted = false,
                created_by = item.CreatedBy,
                date_entered = item.DateEntered,
                modified_user_id = item.ModifiedUserId,
                date_modified = item.DateModified,
                name = item.OpportunityName,
                currency_id = item.CurrencyId,
                amount = item.Amount,
                amount_usdollar = item.AmountUSD,
                opportunity_type = item.OpportunityType,
                date_closed = item.CloseDate,
                lead_source = item.LeadSource,
                next_step = item.NextStep,
                campaign_id = item.CampaignId,
                sales_stage = item.SalesStage,
                assigned_user_id = item.AssignedTo,
                probability = item.Probability,
                description = item.Description
            };
        }

        /// <summary>
        /// Copies each column back into the model except deleted; AccountId and the user names are
        /// filled in by the caller.
        /// </summary>
        private OpportunityItemModel MapToOpportunityItemModel(opportunity entity)
        {
            return new OpportunityItemModel()
            {
                Id = entity.id,
                CreatedBy = entity.created_by,
                DateEntered = entity.date_entered,
                ModifiedUserId = entity.modified_user_id,
                DateModified = entity.date_modified,
                OpportunityName = entity.name,
                CurrencyId = entity.currency_id,
                Amount = entity.amount,
                AmountUSD = entity.amount_usdollar,
                OpportunityType = entity.opportunity_type,
                CloseDate = entity.date_closed,
                LeadSource = entity.lead_source,
                NextStep = entity.next_step,
                CampaignId = entity.campaign_id,
                SalesStage = entity.sales_stage,
                AssignedTo = entity.assigned_user_id,
                Probability = entity.probability,
                Description = entity.description
            };
        }
    }
}
