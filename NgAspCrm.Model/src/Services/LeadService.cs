/*
 * Reads and writes CRM leads, combining typed access through the base Service<lead> repository
 * with raw SQL sent through the Entity Framework DbContext resolved from the Unity container.
 * GetLeadInfo builds a filtered list query from one of two sets of search fields, and GetLeadItem
 * loads one lead with its creator and modifier names and its email addresses. The add and update
 * methods stamp audit fields, map the model to a lead entity and save twice through the shared
 * unit of work: first the lead row, then the email addresses written by the email address service.
 * DeleteLeadItem soft-deletes a lead and its email links with one SQL command that runs at once,
 * outside the unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Practices.Unity;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    /// <summary>
    /// Queryable, Insert and Update come from the base Service&lt;lead&gt;, which wraps the
    /// injected repository.
    /// </summary>
    public class LeadService : Service<lead>, ILeadService
    {
        /// <summary>
        /// Shared unit of work: SaveChangesAsync commits what Insert and Update have staged, along
        /// with whatever the email address service stages on the same context.
        /// </summary>
        private readonly IUnitOfWorkAsync unitOfWorkAsync;
        /// <summary>
        /// Used on each call to resolve the data context for raw SQL, the email address service
        /// and, through ServiceHelper, user names.
        /// </summary>
        private readonly IUnityContainer container;

        public LeadService(IRepositoryAsync<lead> repository, IUnitOfWorkAsync unitOfWorkAsync, IUnityContainer container)
            : base(repository)
        {
            this.unitOfWorkAsync = unitOfWorkAsync;
            this.container = container;
        }

        /// <summary>
        /// Returns leads that are not deleted, sorted by full name, as a list filled before
        /// returning; if the resolved context is not a DbContext, the list comes back empty.
        /// </summary>
        public IEnumerable<LeadInfoModel> GetLeadInfo(LeadRequestModel request)
        {
            List<LeadInfoModel> results = new List<LeadInfoModel>();
            IDataContextAsync context = container.Resolve<IDataContextAsync>();
            var dbContext = context as System.Data.Entity.DbContext;
            if (dbContext == null)
            {
                return results;
            }

            // Every filter is appended as " AND condition" after the fixed "WHERE L.[deleted] =
            // 0", so the first filter needs no special case.
            string and = " AND ";
            string firstname, lastname, source;
            // User input only ever goes into these parameters; the SQL text is built from fixed
            // fragments alone.
            List<SqlParameter> parameters = new List<SqlParameter>();
            // The joins are LEFT joins, so a lead with no assigned user or no primary email
            // address still appears, and ISNULL turns those missing values into empty strings.
            // FullName is always first name, a space and last name; a lead with only last name
            // Smith gets " Smith".
            string sql = "SELECT L.[id] AS Id, ISNULL(L.[first_name], '') + ' ' + ISNULL(L.[last_name], '') AS FullName, ISNULL(L.[status], '') AS [Status], ISNULL(L.[account_name], '') AS AccountName, ISNULL(E.[email_address], '') AS EmailAddress, ISNULL(U.[user_name], '') AS [User] FROM [lead] AS L LEFT OUTER JOIN [user] AS U ON L.[assigned_user_id] = U.[id] AND ISNULL(U.[deleted], 0) = 0 LEFT OUTER JOIN [email_addr_bean_rel] AS B ON L.[id] = B.[bean_id] AND B.[bean_module] = 'Leads' AND ISNULL(B.[deleted], 0) = 0 AND B.[primary_address] = 1 LEFT OUTER JOIN [email_address] AS E ON B.[email_address_id] = E.[id] AND ISNULL(E.[deleted], 0) = 0 WHERE L.[deleted] = 0";

            // Tab "0" is the short search: only the first name, last name and source fields ending
            // in 1 apply, plus an optional filter on the current user's id.
            if (request.selectedTab == "0")
            {
                firstname = request.FirstName1;
                lastname = request.LastName1;
                source = request.LeadSource1;
                // The comparison is case-sensitive, so only the exact string "True" turns this
                // filter on.
                if (request.OnlyMyItems == "True")
                {
                    sql = sql + and + "L.[assigned_user_id] = @assigned_user_id";
                    parameters.Add(new SqlParameter("@assigned_user_id", ServiceHelper.UserId));
                }
            }
            else
            {
                firstname = request.FirstName2;
                lastname = request.LastName2;
                source = request.LeadSource2;
                if (!string.IsNullOrWhiteSpace(request.AccountName))
                {
                    sql = sql + and + "L.[account_name] LIKE @accountName";
                    parameters.Add(new SqlParameter("@accountName", request.AccountName + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AnyPhone))
                {
                    sql = sql + and + "(L.[phone_home] LIKE @anyphone OR L.[phone_mobile] LIKE @anyphone OR L.[phone_work] LIKE @anyphone OR L.[phone_other] LIKE @anyphone  OR L.[phone_fax] LIKE @anyphone)";
                    parameters.Add(new SqlParameter("@anyphone", request.AnyPhone + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AnyEmail))
                {
                    // Unlike the other text filters, the email filter matches anywhere in the
                    // address: "smith" becomes "%SMITH%" and is compared with the uppercased email
                    // column.
                    sql = sql + and + "E.[email_address_caps] LIKE @email_address_caps";
                    parameters.Add(new SqlParameter("@email_address_caps", "%" + request.AnyEmail.ToUpper() + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AnyAddress))
                {
                    sql = sql + and + "(L.[primary_address_street] LIKE @anyaddress OR L.[alt_address_street] LIKE @anyaddress)";
                    parameters.Add(new SqlParameter("@anyaddress", request.AnyAddress + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.City))
                {
                    sql = sql + and + "(L.[primary_address_city] LIKE @city OR L.[alt_address_city] LIKE @city)";
                    parameters.Add(new SqlParameter("@city", request.City + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.State))
                {
                    sql = sql + and + "(L.[primary_address_state] LIKE @state OR L.[alt_address_state] LIKE @state)";
                    parameters.Add(new SqlParameter("@state", request.State + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.PostalCode))
                {
                    sql = sql + and + "(L.[primary_address_postalcode] LIKE @postalcode OR L.[alt_address_postalcode] LIKE @postalcode)";
                    parameters.Add(new SqlParameter("@postalcode", request.PostalCode + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.Country))
                {
                    sql = sql + and + "(L.[primary_address_country] LIKE @country OR L.[alt_address_country] LIKE @country)";
                    parameters.Add(new SqlParameter("@country", request.Country + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.DoNotCall))
                {
                    sql = sql + and + "L.[do_not_call] = @donotcall";
                    // Any value other than "Yes" that is not blank, such as "No", filters for
                    // do_not_call = false.
                    parameters.Add(new SqlParameter("@donotcall", request.DoNotCall == "Yes"));
                }

                if (!string.IsNullOrWhiteSpace(request.Status))
                {
                    sql = sql + and + "L.[status] LIKE @status";
                    parameters.Add(new SqlParameter("@status", request.Status + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AssignedTo))
                {
                    sql = sql + and + "L.[assigned_user_id] = @assigned_user_id";
                    // This reuses the name @assigned_user_id from the tab "0" branch; only one
                    // branch runs, so the parameter is never added twice.
                    parameters.Add(new SqlParameter("@assigned_user_id", request.AssignedTo));
                }
            }

            // These filters apply on both tabs, using whichever name and source set the branch
            // above chose. FirstName1 "Jo" adds L.[first_name] LIKE 'Jo%'.
            if (!string.IsNullOrWhiteSpace(firstname))
            {
                sql = sql + and + "L.[first_name] LIKE @firstName";
                parameters.Add(new SqlParameter("@firstName", firstname + "%"));
            }

            if (!string.IsNullOrWhiteSpace(lastname))
            {
                sql = sql + and + "L.[last_name] LIKE @lastName";
                parameters.Add(new SqlParameter("@lastName", lastname + "%"));
            }

            if (!string.IsNullOrWhiteSpace(source))
            {
                sql = sql + and + "L.[lead_source] LIKE @lead_source";
                parameters.Add(new SqlParameter("@lead_source", source + "%"));
            }

            sql += " ORDER BY FullName;";
            // SqlQuery maps the result columns onto LeadInfoModel by the aliases in the SELECT, so
            // renaming an alias or a model property breaks the mapping. The query runs when the
            // loop below enumerates it.
            var query = dbContext.Database.SqlQuery<LeadInfoModel>(sql, parameters.ToArray());

            foreach (var model in query)
            {
                results.Add(model);
            }

            return results;
        }

        public LeadItemModel GetLeadItem(string id)
        {
            // An unknown or deleted id gives an empty model.
            var item = Queryable().FirstOrDefault(x => x.deleted == false && x.id == id);
            if (item == null)
            {
                return new LeadItemModel();
            }

            var result = MapToLeadItemModel(item);
            result.CreatedByUser = ServiceHelper.GetUserName(container, item.created_by);
            result.ModifiedByUser = ServiceHelper.GetUserName(container, item.modified_user_id);
            // Email addresses are looked up by module name "Leads" and the lead id, the same key
            // that the save and delete methods use.
            result.EmailAddresses = container.Resolve<IEmailAddressService>().GetEmailAddresses("Leads", id);
            return result;
        }

        /// <summary>
        /// Returns false without inserting when the context is not a DbContext or when the lead
        /// table already holds more than 20 rows.
        /// </summary>
        public async Task<bool> AddLeadItemAsync(LeadItemModel item)
        {
            IDataContextAsync context = container.Resolve<IDataContextAsync>();
            var dbContext = context as System.Data.Entity.DbContext;
            if (dbContext == null)
            {
                return false;
            }

            // The count includes soft-deleted rows because it has no WHERE clause. With 20 rows an
            // insert is still allowed and makes 21; with 21 rows the method returns false.
            const string query = "SELECT COUNT(1) FROM lead;";
            var total = dbContext.Database.SqlQuery<int>(query).FirstOrDefault();
            if (total > 20)
            {
                return false;
            }

            // The id is always newly generated, so any Id supplied by the caller is replaced. The
            // modifier and modified date start out equal to the creator and creation date.
            item.Id = Guid.NewGuid().ToString();
            item.CreatedBy = ServiceHelper.UserId;
            item.DateEntered = DateTime.UtcNow;
            item.ModifiedUserId = item.CreatedBy;
            item.DateModified = item.DateEntered;
            lead entity = MapToLead(item);
            this.Insert(entity);

            // Success means exactly one row was written by this first save; the email addresses
            // are saved afterwards even when it fails, and the second save's result does not
            // change the return value.
            int ret = await unitOfWorkAsync.SaveChangesAsync();
            bool success = (ret == 1);
            IEmailAddressService emailAddressService = container.Resolve<IEmailAddressService>();
            // The email rows are stamped with the lead's DateModified, so the lead and its
            // addresses carry the same time.
            emailAddressService.SaveEmailAddresses("Leads", item.Id, item.DateModified, item.EmailAddresses);
            await unitOfWorkAsync.SaveChangesAsync();
            return success;
        }

        public async Task<bool> UpdateLeadItemAsync(LeadItemModel item)
        {
            if (string.IsNullOrEmpty(item.Id))
            {
                return false;
            }

            // Re-reads the stored creation date and creator because the incoming model is not trusted
            // to carry them; a soft-deleted or unknown id is not updated.
            var oldItem = this.Queryable().Where(x => x.deleted.Value == false && x.id == item.Id).Select(x => new { x.date_entered, x.created_by }).FirstOrDefault();
            if (oldItem == null)
            {
                return false;
            }
            item.DateEntered = oldItem.date_entered;
            item.CreatedBy = oldItem.created_by;
            // The modifier and modified time always come from the current user and the current UTC
            // time, whatever the caller sent.
            item.ModifiedUserId = ServiceHelper.UserId;
            item.DateModified = DateTime.UtcNow;
            // MapToLead sets deleted to false, which matches the stored row because the query
            // above only found a row that is not deleted.
            lead entity = MapToLead(item);
            this.Update(entity);

            int ret = await unitOfWorkAsync.SaveChangesAsync();
            bool success = (ret == 1);
            IEmailAddressService emailAddressService = container.Resolve<IEmailAddressService>();
            emailAddressService.SaveEmailAddresses("Leads", item.Id, item.DateModified, item.EmailAddresses);
            await unitOfWorkAsync.SaveChangesAsync();
            return success;
        }

        /// <summary>
        /// Soft delete: an empty id or a context that is not a DbContext returns silently, and the
        /// caller gets no sign of whether a row matched.
        /// </summary>
        public void DeleteLeadItem(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            IDataContextAsync context = container.Resolve<IDataContextAsync>();
            var dbContext = context as System.Data.Entity.DbContext;
            if (dbContext == null)
            {
                return;
            }

            string userId = ServiceHelper.UserId;
            DateTime now = DateTime.UtcNow;
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Two statements run in one command, sharing one timestamp. The second one flags every
            // email link row whose bean_id is this id, without filtering on bean_module.
            // ExecuteSqlCommand runs at once and does not wait for a SaveChangesAsync.
            string sql = "UPDATE lead SET deleted = 1, date_modified = @date_modified, modified_user_id = @modified_user_id WHERE id = @id; UPDATE email_addr_bean_rel SET deleted = 1, date_modified = @date_modified WHERE bean_id = @id;";
            parameters.Add(new SqlParameter("@id", id));
            parameters.Add(new SqlParameter("@modified_user_id", userId));
            parameters.Add(new SqlParameter("@date_modified", now));
            dbContext.Database.ExecuteSqlCommand(sql, parameters.ToArray());
        }

        /// <summary>
        /// Copies the model field by field, always sets deleted to false and never reads
        /// display-only fields such as CreatedByUser or EmailAddresses. A new column must be added
        /// here and in MapToLeadItemModel.
        /// </summary>
        private lead MapToLead(LeadItemModel item)
        {
            return new lead
            {
                id = item.Id,
                deleted = false,
    
                created_by = item.CreatedBy,
                date_entered = item.DateEntered,  
                modified_user_id = item.ModifiedUserId,
                date_modified = item.DateModified,

                lead_source = item.LeadSource,
                status = item.Status,
                campaign_id = item.CampaignId,
                lead_source_description = item.LeadSourceDescription,
                status_description = item.StatusDescription,
                refered_by = item.ReferedBy,
                salutation = item.Salutation,
                first_name = item.FirstName,
                last_name = item.LastName,
                account_name = item.AccountName,
                title = item.Title,
                department = item.Department,
                phone_work = item.PhoneWork,
                phone_mobile = item.PhoneMobile,
                phone_home = item.PhoneHome,
                phone_other = item.PhoneOther,
                phone_fax = item.PhoneFax,
                do_not_call = item.DoNotCall,
                assigned_user_id = item.AssignedTo,
                primary_address_street = item.PrimaryStreet,
                primary_address_city = item.PrimaryCity,
                primary_address_state = item.PrimaryState,
                primary_address_postalcode = item.PrimaryPostalCode,
                primary_address_country = item.PrimaryCountry,
                alt_address_street = item.AltStreet,
                alt_address_city = item.AltCity,
                alt_address_state = item.AltState,
                alt_address_postalcode = item.AltPostalCode,
                alt_address_country = item.AltCountry,
                description = item.Description
            };
        }

        /// <summary>
        /// The reverse of MapToLead, but it does not copy deleted; GetLeadItem fills the user names
        /// and email addresses after this mapping.
        /// </summary>
        private LeadItemModel MapToLeadItemModel(lead entity)
        {
            return new LeadItemModel
            {
                Id = entity.id,

                CreatedBy = entity.created_by,
                DateEntered = entity.date_entered,  
                ModifiedUserId = entity.modified_user_id,
                DateModified = entity.date_modified,

                LeadSource = entity.lead_source,
                Status = entity.status,
                CampaignId = entity.campaign_id,
                LeadSourceDescription = entity.lead_source_description,
                StatusDescription = entity.status_description,
                ReferedBy = entity.refered_by,
                Salutation = entity.salutation,
                FirstName = entity.first_name,
                LastName = entity.last_name,
                AccountName = entity.account_name,
                Title = entity.title,
                Department = entity.department,
                PhoneWork = entity.phone_work,
                PhoneMobile = entity.phone_mobile,
                PhoneHome = entity.phone_home,
                PhoneOther = entity.phone_other,
                PhoneFax = entity.phone_fax,
                DoNotCall = entity.do_not_call,
                AssignedTo = entity.assigned_user_id,
                PrimaryStreet = entity.primary_address_street,
                PrimaryCity = entity.primary_address_city,
                PrimaryState = entity.primary_address_state,
                PrimaryPostalCode = entity.primary_address_postalcode,
                PrimaryCountry = entity.primary_address_country,
                AltStreet = entity.alt_address_street,
                AltCity = entity.alt_address_city,
                AltState = entity.alt_address_state,
                AltPostalCode = entity.alt_address_postalcode,
                AltCountry = entity.alt_address_country,
                Description = entity.description
            };
        }
    }
}
