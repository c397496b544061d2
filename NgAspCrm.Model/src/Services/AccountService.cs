/*
 * Reads and writes CRM account records through a repository, a unit of work and a Unity container.
 * Searches are built as raw SQL run on the DbContext resolved from the container: each non-blank
 * filter appends an AND clause and a matching SqlParameter holding a prefix LIKE pattern.
 * Single-item reads and the select list go through the repository's Queryable and skip
 * soft-deleted rows. Adds and updates map the model to an entity and save it through the unit of
 * work. Adds then always save the account's email addresses through the email address service and
 * save again; updates do so only when the row saved. Deletion is a soft delete done by one SQL
 * batch that also flags the email links.
 */
using System;
using System.Collections.Generic;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;
using Microsoft.Practices.Unity;
using System.Threading.Tasks;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Linq;

namespace NgAspCrm.Model.Services
{
    /// <summary>
    /// Insert, Update and Queryable, called below, come through the Service&lt;account&gt; base.
    /// </summary>
    public class AccountService : Service<account>, IAccountService
    {
        /// <summary>
        /// Called after Insert or Update to persist them; the row count it returns decides whether
        /// an add or update reports success.
        /// </summary>
        private readonly IUnitOfWorkAsync unitOfWorkAsync;
        /// <summary>
        /// Used to resolve the data context for raw SQL and the email address service, and passed
        /// to ServiceHelper to look up user names.
        /// </summary>
        private readonly IUnityContainer container;

        public AccountService(IRepositoryAsync<account> repository, IUnitOfWorkAsync unitOfWorkAsync, IUnityContainer container)
            : base(repository)
        {
            this.unitOfWorkAsync = unitOfWorkAsync;
            this.container = container;
        }

        public IEnumerable<AccountInfoModel> GetAccountInfo(AccountRequestModel request)
        {
            var list = new List<AccountInfoModel>();

            // The resolved data context is used only if it is an Entity Framework DbContext,
            // because raw SQL runs through its Database property; otherwise an empty list is
            // returned.
            var dataContext = container.Resolve<IDataContextAsync>();
            var context = dataContext as DbContext;
            if (context == null)
            {
                return list;
            }

            // The base query already ends in a WHERE condition, so every added filter can start
            // with this joiner.
            var @and = " AND ";
            string accountName, phone;
            var parameters = new List<SqlParameter>();
            // Base query: live accounts with the assigned user's name. The email link and address
            // tables are left-joined only so the advanced search can filter by email. DISTINCT
            // collapses the repeated rows an account with several email addresses would otherwise
            // give. The column aliases match AccountInfoModel's properties so SqlQuery can map
            // them.
            var sql = @"SELECT DISTINCT A.[id] AS Id, A.[name] AS AccountName, ISNULL(A.[billing_address_city], '') AS City, ISNULL(A.[phone_office], '') AS Phone, U.[user_name] AS [User] FROM [account] AS A LEFT OUTER JOIN [user] AS U ON A.[assigned_user_id] = U.[id] AND ISNULL(U.[deleted], 0) = 0 LEFT OUTER JOIN [email_addr_bean_rel] AS B ON A.[id] = B.[bean_id] AND B.[bean_module] = 'Accounts' AND B.[deleted] = 0 LEFT OUTER JOIN [email_address] AS E ON B.[email_address_id] = E.[id] AND E.[deleted] = 0 WHERE ISNULL(A.[deleted], 0) = 0";

            // Tab "0" is the basic search; any other value, including null, takes the advanced
            // branch. Each branch picks its own account name and phone fields, which are applied
            // after the branches.
            if (request.selectedTab == "0")
            {
                accountName = request.AccountName1;
                if (!string.IsNullOrWhiteSpace(request.BillingCity))
                {
                    sql += @and + "A.[billing_address_city] LIKE @billing_address_city";
                    // Filters match by prefix: a BillingCity of "Lon" becomes the pattern "Lon%",
                    // which matches "London".
                    parameters.Add(new SqlParameter("@billing_address_city", request.BillingCity + "%"));
                }

                phone = request.PhoneOffice;
                if (!string.IsNullOrWhiteSpace(request.BillingStreet))
                {
                    sql += @and + "A.[billing_address_street] LIKE @billing_address_street";
                    parameters.Add(new SqlParameter("@billing_address_street", request.BillingStreet + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.BillingCountry))
                {
                    sql += @and + "A.[billing_address_country] LIKE @billing_address_country";
                    parameters.Add(new SqlParameter("@billing_address_country", request.BillingCountry + "%"));
                }

                // Only the exact string "True" turns this on; "true" or any other value leaves it
                // off.
                if (request.OnlyMyItems == "True")
                {
                    sql += @and + "A.[assigned_user_id] = @assigned_user_id";
                    // Restricts the results to accounts assigned to ServiceHelper.UserId.
                    parameters.Add(new SqlParameter("@assigned_user_id", ServiceHelper.UserId));
                }
            }
            else
            {
                accountName = request.AccountName2;
                if (!string.IsNullOrWhiteSpace(request.AnyAddress))
                {
                    // The parameter name appears twice in the SQL, so one SqlParameter serves both
                    // street columns; the same holds for city, state, postal code and country
                    // below.
                    sql += @and + "(A.[billing_address_street] LIKE @anyaddress OR A.[shipping_address_street] LIKE @anyaddress)";
                    parameters.Add(new SqlParameter("@anyaddress", request.AnyAddress + "%"));
                }

                phone = request.AnyPhone;
                if (!string.IsNullOrWhiteSpace(request.Website))
                {
                    sql += @and + "A.[website] LIKE @website";
                    parameters.Add(new SqlParameter("@website", request.Website + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.City))
                {
                    sql += @and + "(A.[billing_address_city] LIKE @city OR A.[shipping_address_city] LIKE @city)";
                    parameters.Add(new SqlParameter("@city", request.City + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AnyEmail))
                {
                    sql += @and + "E.[email_address_caps] LIKE @email_address_caps";
                    // The input is upper-cased before matching email_address_caps. This filter
                    // depends on the email joins in the base query.
                    parameters.Add(new SqlParameter("@email_address_caps", request.AnyEmail.ToUpper() + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AnnualRevenue))
                {
                    // Revenue and employees are matched as text prefixes too, so "10" also matches
                    // "100".
                    sql += @and + "A.[annual_revenue] LIKE @revenue";
                    parameters.Add(new SqlParameter("@revenue", request.AnnualRevenue + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.State))
                {
                    sql += @and + "(A.[billing_address_state] LIKE @state OR A.[shipping_address_state] LIKE @state)";
                    parameters.Add(new SqlParameter("@state", request.State + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.Employees))
                {
                    sql += @and + "A.[employees] LIKE @employees";
                    parameters.Add(new SqlParameter("@employees", request.Employees + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.PostalCode))
                {
                    sql += @and + "(A.[billing_address_postalcode] LIKE @postalcode OR A.[shipping_address_postalcode] LIKE @postalcode)";
                    parameters.Add(new SqlParameter("@postalcode", request.PostalCode + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.Country))
                {
                    sql += @and + "(A.[billing_address_country] LIKE @country OR A.[shipping_address_country] LIKE @country)";
                    parameters.Add(new SqlParameter("@country", request.Country + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.TickerSymbol))
                {
                    sql += @and + "A.[ticker_symbol] LIKE @ticker_symbol";
                    parameters.Add(new SqlParameter("@ticker_symbol", request.TickerSymbol + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.SICCode))
                {
                    sql += @and + "A.[sic_code] LIKE @sic_code";
                    parameters.Add(new SqlParameter("@sic_code", request.SICCode + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.Rating))
                {
                    sql += @and + "A.[rating] LIKE @rating";
                    parameters.Add(new SqlParameter("@rating", request.Rating + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.Ownership))
                {
                    sql += @and + "A.[ownership] LIKE @ownership";
                    parameters.Add(new SqlParameter("@ownership", request.Ownership + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AssignedTo))
                {
                    // Unlike the other advanced filters this is an exact match on the id, not a
                    // prefix. The @assigned_user_id name cannot clash, because the basic-tab
                    // filter of that name is in the other branch.
                    sql += @and + "A.[assigned_user_id] = @assigned_user_id";
                    parameters.Add(new SqlParameter("@assigned_user_id", request.AssignedTo));
                }

                if (!string.IsNullOrWhiteSpace(request.AccountType))
                {
                    sql += @and + "A.[account_type] LIKE @account_type";
                    parameters.Add(new SqlParameter("@account_type", request.AccountType + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.Industry))
                {
                    sql += @and + "A.[industry] LIKE @industry";
                    parameters.Add(new SqlParameter("@industry", request.Industry + "%"));
                }
            }

            // The name and phone filters are shared by both tabs and are added last, from
            // whichever fields the branch chose.
            if (!string.IsNullOrWhiteSpace(accountName))
            {
                sql += @and + "A.[name] LIKE @accountName";
                parameters.Add(new SqlParameter("@accountName", accountName + "%"));
            }

            if (!string.IsNullOrWhiteSpace(phone))
            {
                sql += @and + "A.[phone_office] LIKE @phone";
                parameters.Add(new SqlParameter("@phone", phone + "%"));
            }

            // The ORDER BY must come after every filter has been appended.
            sql += " ORDER BY A.[name];";

            // The query runs when it is enumerated; the loop executes it once and copies the rows
            // into the returned list.
            var accounts = context.Database.SqlQuery<AccountInfoModel>(sql, parameters.ToArray());
            foreach (var model in accounts)
            {
                list.Add(model);
            }

            return list;
        }


        /// <summary>
        /// Returns the mapped account with the creator and modifier names and its email addresses
        /// filled in.
        /// </summary>
        public AccountItemModel GetAccountItem(string id)
        {
            // An unknown or deleted id gives an empty model.
            var item = Queryable().FirstOrDefault(x => x.deleted == false && x.id == id);
            if (item == null)
            {
                return new AccountItemModel();
            }

            var result = MapToAccountItemModel(item);
            // User names are looked up from the stored user ids through ServiceHelper.
            result.CreatedByUser = ServiceHelper.GetUserName(container, item.created_by);
            result.ModifiedByUser = ServiceHelper.GetUserName(container, item.modified_user_id);
            // "Accounts" is the module name used on the email link rows, the same value the search
            // SQL filters bean_module on.
            result.EmailAddresses = container.Resolve<IEmailAddressService>().GetEmailAddresses("Accounts", id);
            return result;
        }

        /// <summary>
        /// Returns id and name pairs for every live account; ToList runs the query before
        /// returning.
        /// </summary>
        public IEnumerable<SelectAccountInfoModel> GetSelectAccountInfo()
        {
            return Queryable().Where(x => x.deleted == false).Select(x => new SelectAccountInfoModel
            {
                Id = x.id,
                AccountName = x.name
            }).ToList();
        }

        public async Task<bool> AddAccountItemAsync(AccountItemModel item)
        {
            var dataContext = container.Resolve<IDataContextAsync>();
            var context = dataContext as DbContext;
            if (context == null)
            {
                return false;
            }

            // Counts every row, deleted or not. When there are more than 20 rows the method
            // returns false and saves nothing: with 21 existing rows it stops, while with 20 the
            // insert goes ahead.
            var sql = @"SELECT COUNT(1) FROM account;";
            int count = context.Database.SqlQuery<int>(sql).FirstOrDefault();
            if (count > 20)
            {
                return false; // just do nothing more
            }

            // The new account gets a fresh GUID string as its id. The creator and creation time
            // also serve as the first modifier and modification time.
            item.Id = Guid.NewGuid().ToString();
            item.CreatedBy = ServiceHelper.UserId;
            item.DateEntered = DateTime.UtcNow;
            item.ModifiedUserId = item.CreatedBy;
            item.DateModified = item.DateEntered;

            var entity = MapToAccount(item);

            Insert(entity);
            // Success means this save wrote exactly one row.
            int result = await unitOfWorkAsync.SaveChangesAsync();

            var success = (result == 1);

            // Email addresses are saved even when the account save did not report one row, and the
            // result of this second save does not change the return value.
            var es = container.Resolve<IEmailAddressService>();
            es.SaveEmailAddresses("Accounts", item.Id, item.DateModified, item.EmailAddresses);
            await unitOfWorkAsync.SaveChangesAsync();

            return success;
        }


        public async Task<bool> UpdateAccountItemAsync(AccountItemModel item)
        {
            // An update needs an id; a blank id returns false without touching the database.
            if (string.IsNullOrEmpty(item.Id))
            {
                return false;
            }

            // The original creation date and creator are read back so the mapped entity does not
            // overwrite them. Only a live account can be updated.
            var oldItem = Queryable().Where(x => x.deleted.Value == false && x.id == item.Id).Select(x => new { x.date_entered, x.created_by }).FirstOrDefault();
            if (oldItem == null)
            {
                return false;
            }
            item.DateEntered = oldItem.date_entered;
            item.CreatedBy = oldItem.created_by;
            // Every update records ServiceHelper.UserId and the current UTC time as the last
            // modification.
            item.ModifiedUserId = ServiceHelper.UserId;
            item.DateModified = DateTime.UtcNow;

            // MapToAccount sets deleted to false, which holds here because only live accounts get
            // this far.
            var entity = MapToAccount(item);

            // The entity is built fresh from the model rather than loaded, so every mapped column
            // takes its value from the model.
            Update(entity);
            int result = await unitOfWorkAsync.SaveChangesAsync();

            bool success = result == 1;
            // Email addresses are saved only after the account row itself has saved.
            if (success)
            {
                var es = container.Resolve<IEmailAddressService>();
                es.SaveEmailAddresses("Accounts", item.Id, item.DateModified, item.EmailAddresses);
                await unitOfWorkAsync.SaveChangesAsync();
            }

            return success;
        }


        /// <summary>
        /// Soft delete: no rows are removed, and the account and its email links are flagged as
        /// deleted. A blank id or a data context that is not a DbContext makes it return without
        /// doing anything.
        /// </summary>
        public void DeleteAccountItem(string id)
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

            var userId = ServiceHelper.UserId;
            var date = DateTime.UtcNow;

            var parameters = new List<SqlParameter>();
            // Both statements run in one batch and share @id and @date_modified; parent_id is
            // cleared as the account is flagged. An unknown id updates no rows, and the
            // affected-row count is not checked.
            var sql = @"UPDATE account SET deleted = 1, parent_id = NULL, date_modified = @date_modified, modified_user_id = @modified_user_id WHERE id = @id; UPDATE email_addr_bean_rel SET deleted = 1, date_modified = @date_modified WHERE bean_id = @id;";
            parameters.Add(new SqlParameter("@id", id));
            parameters.Add(new SqlParameter("@modified_user_id", userId));
            parameters.Add(new SqlParameter("@date_modified", date));

            context.Database.ExecuteSqlCommand(sql, parameters.ToArray());
        }


        // PRIVATE METHODS
        private account MapToAccount(AccountItemModel item)
        {
            // Mapping always sets deleted to false.
            return new account() {
                id = item.Id,
                deleted = false,
                created_by = item.CreatedBy,
                date_entered = item.DateEntered,
                modified_user_id = item.ModifiedUserId,
                date_modified = item.DateModified,
                name = item.AccountName,
                phone_office = item.PhoneOffice,
                website = item.Website,
                phone_fax = item.PhoneFax,
                ticker_symbol = item.TickerSymbol,
                phone_alternate = item.PhoneOther,
                parent_id = item.ParentId,
                employees = item.Employees,
                ownership = item.Ownership,
                rating = item.Rating,
                industry = item.Industry,
                sic_code = item.SICCode,
                account_type = item.AccountType,
                annual_revenue = item.AnnualRevenue,
                assigned_user_id = item.AssignedTo,
                billing_address_street = item.BillingStreet,
                billing_address_city = item.BillingCity,
                billing_address_state = item.BillingState,
                billing_address_postalcode = item.BillingPostalCode,
                billing_address_country = item.BillingCountry,
                shipping_address_street = item.ShippingStreet,
                shipping_address_city = item.ShippingCity,
                shipping_address_state = item.ShippingState,
                shipping_address_postalcode = item.ShippingPostalCode,
                shipping_address_country = item.ShippingCountry,
                description = item.Description
            };
        }


        /// <summary>
        /// Copies the same fields that MapToAccount writes, in the other direction; the deleted
        /// flag is not carried into the model.
        /// </summary>
        private AccountItemModel MapToAccountItemModel(account entity)
        {
            return new AccountItemModel()
            {
                Id = entity.id,
                CreatedBy = entity.created_by,
                DateEntered = entity.date_entered,
                ModifiedUserId = entity.modified_user_id,
                DateModified = entity.date_modified,
                AccountName = entity.name,
                PhoneOffice = entity.phone_office,
                Website = entity.website,
                PhoneFax = entity.phone_fax,
                TickerSymbol = entity.ticker_symbol,
                PhoneOther = entity.phone_alternate,
                ParentId = entity.parent_id,
                Employees = entity.employees,
                Ownership = entity.ownership,
                Rating = entity.rating,
                Industry = entity.industry,
                SICCode = entity.sic_code,
                AccountType = entity.account_type,
                AnnualRevenue = entity.annual_revenue,
                AssignedTo = entity.assigned_user_id,
                BillingStreet = entity.billing_address_street,
                BillingCity = entity.billing_address_city,
                BillingState = entity.billing_address_state,
                BillingPostalCode = entity.billing_address_postalcode,
                BillingCountry = entity.billing_address_country,
                ShippingStreet = entity.shipping_address_street,
                ShippingCity = entity.shipping_address_city,
                ShippingState = entity.shipping_address_state,
                ShippingPostalCode = entity.shipping_address_postalcode,
                ShippingCountry = entity.shipping_address_country,
                Description = entity.description
            };
        }
    }
}
