/*
 * Reads and writes CRM contacts by combining a generic repository base with raw SQL. The raw SQL
 * runs against the Entity Framework DbContext resolved from the Unity container. Searches build a
 * parameterized SQL SELECT over contacts joined to their account, assigned user and primary email.
 * Single reads map an entity to a ContactItemModel and add details through other resolved
 * services. Adds and updates stamp audit fields, map the model to a full contact row and commit it
 * through the shared unit of work, then save email addresses and account links in further commits.
 * Deletes are soft: one SQL batch flags the contact and its relations as deleted.
 */
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    /// <summary>
    /// Contact service whose paths mix repository calls inherited from the base with direct SQL.
    /// The direct SQL paths run only when the resolved data context is a DbContext.
    /// </summary>
    public class ContactService : Service<contact>, IContactService
    {
        /// <summary>
        /// Commits pending changes. It is called after each Insert or Update here, including the
        /// inserts made through the resolved accounts-contact service.
        /// </summary>
        private readonly IUnitOfWorkAsync unitOfWorkAsync;
        /// <summary>
        /// Resolves the data context and the related account, link, email and user services on each
        /// call, instead of taking them as constructor arguments.
        /// </summary>
        private readonly IUnityContainer container;

        /// <summary>
        /// The repository goes to the base Service, which supplies the Queryable, Insert and Update
        /// calls used below.
        /// </summary>
        public ContactService(IRepositoryAsync<contact> repository, IUnitOfWorkAsync unitOfWorkAsync,
            IUnityContainer container) : base(repository)
        {
            this.unitOfWorkAsync = unitOfWorkAsync;
            this.container = container;
        }

        public IEnumerable<ContactInfoModel> GetContactInfo(ContactRequestModel request)
        {
            var list = new List<ContactInfoModel>();
            // The raw query needs a DbContext; any other data context yields an empty list instead
            // of an error.
            var context = container.Resolve<IDataContextAsync>() as DbContext;
            if (null == context)
            {
                return list;
            }

            // Every filter is appended after the fixed WHERE C.[deleted] = 0, so each one narrows
            // the result with AND.
            string op = " AND ";
            var firstName = string.Empty;
            var lastName = string.Empty;
            var accountName = string.Empty;
            var parameters = new List<SqlParameter>();
            // Left joins keep contacts that lack an account, user or email. Deleted links and
            // non-primary addresses are dropped in the join conditions rather than the WHERE
            // clause, so those contacts still return, with ISNULL giving empty strings. FullName
            // joins first and last name with a space: 'Ann' and NULL give 'Ann '.
            var sql = "SELECT C.[id] AS Id, ISNULL(C.[first_name], '') + ' ' + ISNULL(C.[last_name], '') AS FullName, " +
                "ISNULL(C.[title], '') AS Title, ISNULL(A.[name], '') AS AccountName, ISNULL(E.[email_address], '') AS EmailAddress, " +
                "ISNULL(C.[phone_work], '') AS PhoneWork, ISNULL(U.[user_name], '') AS [User] FROM [contact] AS C " +
                "LEFT OUTER JOIN [accounts_contact] AS AC ON C.[id] = AC.[contact_id] AND AC.[deleted] = 0 " +
                "LEFT OUTER JOIN [account] AS A ON AC.[account_id] = A.[id] LEFT OUTER JOIN [user] AS U ON C.[assigned_user_id] = U.[id] " +
                "AND ISNULL(U.[deleted], 0) = 0 LEFT OUTER JOIN [email_addr_bean_rel] AS B ON C.[id] = B.[bean_id] AND B.[bean_module] = 'Contacts' " +
                "AND ISNULL(B.[deleted], 0) = 0 AND B.[primary_address] = 1 LEFT OUTER JOIN [email_address] AS E ON B.[email_address_id] = E.[id] " +
                "AND ISNULL(E.[deleted], 0) = 0 WHERE C.[deleted] = 0";
            // Tab "0" is the basic search, which reads the set-1 name fields and can limit results
            // to the current user. Any other tab value runs the advanced search on the set-2
            // fields plus the extra filters below. The branches are exclusive, so
            // @assigned_user_id is added at most once.
            if (request.selectedTab == "0")
            {
                firstName = request.FirstName1;
                lastName = request.LastName1;
                accountName = request.AccountName1;
                // The value is compared with the exact string "True"; any other value, including
                // "true", adds no user filter.
                if (request.OnlyMyItems == "True")
                {
                    sql += op + "C.[assigned_user_id] = @assigned_user_id";
                    parameters.Add(new SqlParameter("@assigned_user_id", ServiceHelper.UserId));
                }
            }
            else
            {
                firstName = request.FirstName2;
                lastName = request.LastName2;
                accountName = request.AccountName2;
                if (!string.IsNullOrWhiteSpace(request.AnyPhone))
                {
                    // One parameter serves all five phone columns, and a match in any of them
                    // keeps the contact. Matching is by prefix: "555" becomes "555%".
                    sql += op + "(C.[phone_home] LIKE @anyphone OR C.[phone_mobile] LIKE @anyphone OR " +
                        "C.[phone_work] LIKE @anyphone OR C.[phone_other] LIKE @anyphone  OR C.[phone_fax] LIKE @anyphone)";
                    parameters.Add(new SqlParameter("@anyphone", request.AnyPhone + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AnyEmail))
                {
                    // Email matching is a contains search on the upper-cased column: "bob@x"
                    // becomes "%BOB@X%". Because E is left-joined, this filter drops contacts that
                    // have no live primary address.
                    sql += op + "E.[email_address_caps] LIKE @email_address_caps";
                    parameters.Add(new SqlParameter("@email_address_caps", "%" + request.AnyEmail.ToUpper() + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.AnyAddress))
                {
                    // This and the following address filters match the start of either the primary
                    // or the alternate field. For example, City "Spr" is sent as "Spr%" and finds
                    // "Springfield" in either city column.
                    sql += op + "(C.[primary_address_street] LIKE @anyaddress OR C.[alt_address_street] LIKE @anyaddress)";
                    parameters.Add(new SqlParameter("@anyaddress", request.AnyAddress + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.City))
                {
                    sql += op + "(C.[primary_address_city] LIKE @city OR C.[alt_address_city] LIKE @city)";
                    parameters.Add(new SqlParameter("@city", request.City + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.State))
                {
                    sql += op + "(C.[primary_address_state] LIKE @state OR C.[alt_address_state] LIKE @state)";
                    parameters.Add(new SqlParameter("@state", request.State + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.PostalCode))
                {
                    sql += op + "(C.[primary_address_postalcode] LIKE @postalcode OR C.[alt_address_postalcode] LIKE @postalcode)";
                    parameters.Add(new SqlParameter("@postalcode", request.PostalCode + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.Country))
                {
                    sql += op + "(C.[primary_address_country] LIKE @country OR C.[alt_address_country] LIKE @country)";
                    parameters.Add(new SqlParameter("@country", request.Country + "%"));
                }

                // Any non-blank value adds this filter: "Yes" sends true, and every other text
                // sends false.
                if (!string.IsNullOrWhiteSpace(request.DoNotCall))
                {
                    sql += op + "C.[do_not_call] = @donotcall";
                    parameters.Add(new SqlParameter("@donotcall", request.DoNotCall == "Yes"));
                }

                if (!string.IsNullOrWhiteSpace(request.Assistant))
                {
                    sql += op + "C.[assistant] LIKE @assistant";
                    parameters.Add(new SqlParameter("@assistant", request.Assistant + "%"));
                }

                if (!string.IsNullOrWhiteSpace(request.LeadSource))
                {
                    sql += op + "C.[lead_source] LIKE @lead_source";
                    parameters.Add(new SqlParameter("@lead_source", request.LeadSource + "%"));
                }

                // This is an exact match on the assigned user id, unlike the prefix LIKE used by
                // the text filters.
                if (!string.IsNullOrWhiteSpace(request.AssignedTo))
                {
                    sql += op + "C.[assigned_user_id] = @assigned_user_id";
                    parameters.Add(new SqlParameter("@assigned_user_id", request.AssignedTo));
                }
            }

            // Both tabs share the name and account filters, reading them from whichever field set
            // the branch above chose. Blank values add nothing.
            if (!string.IsNullOrWhiteSpace(firstName))
            {
                sql += op + "C.[first_name] LIKE @firstName";
                parameters.Add(new SqlParameter("@firstName", firstName + "%"));
            }

            if (!string.IsNullOrWhiteSpace(lastName))
            {
                sql += op + "C.[last_name] LIKE @lastName";
                parameters.Add(new SqlParameter("@lastName", lastName + "%"));
            }

            if (!string.IsNullOrWhiteSpace(accountName))
            {
                // This filters on the joined account name, so setting it excludes contacts without
                // a live account link.
                sql += op + "A.[name] LIKE @accountName";
                parameters.Add(new SqlParameter("@accountName", accountName + "%"));
            }

            // SQL Server allows ORDER BY on the select alias FullName.
            sql += " ORDER BY FullName;";

            // SqlQuery maps result columns to ContactInfoModel properties by name, which is why
            // the SELECT aliases match them. The query runs when the loop enumerates it.
            var query = context.Database.SqlQuery<ContactInfoModel>(sql, parameters.ToArray());
            foreach (var model in query)
            {
                list.Add(model);
            }

            return list;
        }

        /// <summary>
        /// Loads one live contact by id, then fills in what the contact row lacks: the account, the
        /// creator and modifier names, and the email addresses.
        /// </summary>
        public ContactItemModel GetContactItem(string id)
        {
            // An unknown or deleted id gives an empty model.
            var item = Queryable().FirstOrDefault(x => x.deleted == false && x.id == id);
            if (item == null)
            {
                return new ContactItemModel();
            }

            var result = MapToContactItemModel(item);
            // Only the first live link for the contact is read. AccountId stays unset when there
            // is no link or when its account is deleted.
            var link = container.Resolve<IAccountsContactService>().Queryable().FirstOrDefault(x => x.deleted == false && x.contact_id == id);
            if (link != null && container.Resolve<IAccountService>().Queryable().Any(x => x.id == link.account_id && x.deleted == false))
            {
                result.AccountId = link.account_id;
            }

            result.CreatedByUser = ServiceHelper.GetUserName(container, item.created_by);
            result.ModifiedByUser = ServiceHelper.GetUserName(container, item.modified_user_id);
            result.EmailAddresses = container.Resolve<IEmailAddressService>().GetEmailAddresses("Contacts", id);
            return result;
        }

        /// <summary>
        /// Lists every live contact as its id and a "first last" name, read asynchronously.
        /// </summary>
        public async Task<IEnumerable<SelectContactInfoModel>> GetSelectContactInfo()
        {
            return await Queryable().Where(x => x.deleted.Value == false).Select(x =>
                new SelectContactInfoModel
                {
                    Id = x.id,
                    ContactName = x.first_name + " " + x.last_name
                })
                    .ToListAsync();
        }

        public async Task<bool> AddContactItemAsync(ContactItemModel item)
        {
            // The query has no filter, so the count includes deleted contact rows.
            const string demoCode = "SELECT COUNT(1) FROM contact;";

            var connection = container.Resolve<IDataContextAsync>();
            if (!(connection is DbContext context))
            {
                // Without a DbContext the count cannot run, so the method returns true without
                // inserting anything.
                return true;
            }

            var demoTotal = context.Database.SqlQuery<int>(demoCode).FirstOrDefault();
            // Once the count passes 20, nothing is inserted, yet true is returned. At 20 rows the
            // insert still proceeds and makes 21, after which later calls stop here.
            if (demoTotal > 20)
            {
                return true;
            }

            // The id must be set before mapping, because MapToContact, MapToAccountContact and
            // SaveEmailAddresses all read item.Id. The creation and modification stamps start
            // equal.
            item.Id = Guid.NewGuid().ToString();
            item.CreatedBy = ServiceHelper.UserId;
            item.DateEntered = DateTime.UtcNow;
            item.ModifiedUserId = item.CreatedBy;
            item.DateModified = item.DateEntered;
            var entity = MapToContact(item);
            Insert(entity);
            // The result reflects only this first save, which holds just the contact row; the link
            // and email saves that follow do not change it.
            var affected = (await unitOfWorkAsync.SaveChangesAsync()) == 1;
            // The account link is saved in its own commit, after the contact row exists.
            if (!string.IsNullOrEmpty(item.AccountId))
            {
                var accountsContactService = container.Resolve<IAccountsContactService>();
                var accountsContact = MapToAccountContact(item);
                accountsContact.account_id = item.AccountId;
                accountsContactService.Insert(accountsContact);
                await unitOfWorkAsync.SaveChangesAsync();
            }

            var emailSvc = container.Resolve<IEmailAddressService>();
            // Email addresses are stored under the module name "Contacts" with the contact's
            // modified date.
            emailSvc.SaveEmailAddresses("Contacts", item.Id, item.DateModified, item.EmailAddresses);
            await unitOfWorkAsync.SaveChangesAsync();
            return affected;
        }

        /// <summary>
        /// Updates a live contact and returns false for an empty or unknown id. Account-link
        /// changes are then reconciled with raw SQL.
        /// </summary>
        public async Task<bool> UpdateContactItemAsync(ContactItemModel item)
        {
            if (string.IsNullOrEmpty(item.Id))
            {
                return false;
            }

            // MapToContact writes every column, so the stored date_entered and created_by are read
            // back to keep them. Only a live contact can be updated.
            var oldItem = Queryable().Where(x => x.deleted.Value == false && x.id == item.Id).Select(x => new { x.date_entered, x.created_by }).FirstOrDefault();
            if (oldItem == null)
            {
                return false;
            }
            item.DateEntered = oldItem.date_entered;
            item.CreatedBy = oldItem.created_by;
            // Only the modifier and the modified time change on each update.
            item.ModifiedUserId = ServiceHelper.UserId;
            item.DateModified = DateTime.UtcNow;
            var entity = MapToContact(item);
            // Update replaces the whole row from the item, so fields the caller leaves empty
            // overwrite stored values.
            Update(entity);
            var affected = (await unitOfWorkAsync.SaveChangesAsync()) == 1;
            var emailSvc = container.Resolve<IEmailAddressService>();
            emailSvc.SaveEmailAddresses("Contacts", item.Id, item.DateModified, item.EmailAddresses);
            await unitOfWorkAsync.SaveChangesAsync();
            // The account-link step needs a DbContext; without one, the result is returned and the
            // links are left untouched.
            var connection = container.Resolve<IDataContextAsync>();
            if (!(connection is DbContext context))
            {
                return affected;
            }

            // Mark current relations to accounts as deleted
            var sql = "UPDATE accounts_contact SET deleted = 1, date_modified = @date_modified WHERE contact_id = @contact_id;";
            var parameters = new List<SqlParameter>();
            parameters.Add(new SqlParameter("@date_modified", item.DateModified.Value));
            parameters.Add(new SqlParameter("@contact_id", item.Id));
            // An empty AccountId means the contact should belong to no account.
            if (string.IsNullOrEmpty(item.AccountId))
            {
                // Mark current relations to accounts as deleted
                context.Database.ExecuteSqlCommand(sql, parameters.ToArray());
                return affected;
            }

            var accountsContactService = container.Resolve<IAccountsContactService>();
            // Only the first live link is compared with the requested account.
            var existing = await accountsContactService.Queryable()
                .Where(x => x.contact_id == item.Id && x.deleted == false).Select(x => x.account_id).FirstOrDefaultAsync();
            if (string.IsNullOrEmpty(existing))
            {
                // No existing account relationship, add new one
                var accountsContact = MapToAccountContact(item);
                accountsContact.account_id = item.AccountId;
                accountsContactService.Insert(accountsContact);
                await unitOfWorkAsync.SaveChangesAsync();
            }
            else if (existing == item.AccountId)
            {
                // Existing account on contact record has not changed, update date_modified only
                sql = "UPDATE accounts_contact SET date_modified = @date_modified WHERE contact_id = @contact_id AND account_id = @account_id AND deleted = 0;";
                // Only this narrower statement, which touches just the matching live link, needs
                // the extra parameter.
                parameters.Add(new SqlParameter("@account_id", existing));
                context.Database.ExecuteSqlCommand(sql, parameters.ToArray());
            }
            else
            {
                // Existing account on contact record has changed, mark old as deleted
                context.Database.ExecuteSqlCommand(sql, parameters.ToArray());
                // Add new account relationship
                var accountsContact = MapToAccountContact(item);
                accountsContact.account_id = item.AccountId;
                accountsContactService.Insert(accountsContact);
                await unitOfWorkAsync.SaveChangesAsync();
            }

            // The result again reflects only the contact row save, not the email or link steps.
            return affected;
        }

        /// <summary>
        /// Soft-deletes a contact. It returns silently for an empty id or for a data context that
        /// is not a DbContext.
        /// </summary>
        public void DeleteContactItem(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            var connection = container.Resolve<IDataContextAsync>();
            if (!(connection is DbContext context))
            {
                return;
            }

            var userId = ServiceHelper.UserId;
            var now = DateTime.UtcNow;
            var parameters = new List<SqlParameter>();
            // One batch flags as deleted the contact, every email relation whose bean_id is this
            // id, and every account link. It then clears reports_to_id on contacts that reported
            // to it. All four statements share one timestamp.
            var sql = "UPDATE contact SET deleted = 1, date_modified = @date_modified, modified_user_id = @modified_user_id WHERE id = @id; " +
                "UPDATE email_addr_bean_rel SET deleted = 1, date_modified = @date_modified WHERE bean_id = @id; " +
                "UPDATE accounts_contact SET deleted = 1, date_modified = @date_modified WHERE contact_id = @id; " +
                "UPDATE contact SET reports_to_id = NULL, date_modified = @date_modified WHERE reports_to_id = @id;";
            parameters.Add(new SqlParameter("@id", id));
            parameters.Add(new SqlParameter("@modified_user_id", userId));
            parameters.Add(new SqlParameter("@date_modified", now));
            context.Database.ExecuteSqlCommand(sql, parameters.ToArray());
        }

        /// <summary>
        /// Builds a new live link row with a fresh GUID and the item's id and modified date.
        /// Callers set account_id themselves, and item.Id must already be assigned.
        /// </summary>
        private accounts_contact MapToAccountContact(ContactItemModel item)
        {
            return new accounts_contact
            {
                id = Guid.NewGuid().ToString(),
                deleted = false,
                date_modified = item.DateModified,
                contact_id = item.Id
            };
        }

        /// <summary>
        /// Copies every column from the model and always marks the row live. Callers stamp the
        /// audit fields on the item first, because they are read as they stand.
        /// </summary>
        private contact MapToContact(ContactItemModel item)
        {
            return new contact
            {
                id = item.Id,
                deleted = false,
                created_by = item.CreatedBy,
                date_entered = item.DateEntered,
                modified_user_id = item.ModifiedUserId,
                date_modified = item.DateModified,
                salutation = item.Salutation,
                first_name = item.FirstName,
                last_name = item.LastName,
                lead_source = item.LeadSource,
                campaign_id = item.CampaignId,
                title = item.Title,
                department = item.Department,
                reports_to_id = item.ReportsTo,
                do_not_call = item.DoNotCall,
                phone_work = item.PhoneWork,
                phone_mobile = item.PhoneMobile,
                phone_home = item.PhoneHome,
                phone_other = item.PhoneOther,
                phone_fax = item.PhoneFax,
                birthdate = item.Birthdate,
                assistant = item.Assistant,
                assistant_phone = item.AssistantPhone,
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
        /// Copies the contact columns back to the model without the deleted flag. GetContactItem
        /// fills in AccountId, the user names and the email addresses afterwards.
        /// </summary>
        private ContactItemModel MapToContactItemModel(contact entity)
        {
            return new ContactItemModel
            {
                Id = entity.id,
                CreatedBy = entity.created_by,
                DateEntered = entity.date_entered,
                ModifiedUserId = entity.modified_user_id,
                DateModified = entity.date_modified,
                Salutation = entity.salutation,
                FirstName = entity.first_name,
                LastName = entity.last_name,
                LeadSource = entity.lead_source,
                CampaignId = entity.campaign_id,
                Title = entity.title,
                Department = entity.department,
                ReportsTo = entity.reports_to_id,
                DoNotCall = entity.do_not_call,
                PhoneWork = entity.phone_work,
                PhoneMobile = entity.phone_mobile,
                PhoneHome = entity.phone_home,
                PhoneOther = entity.phone_other,
                PhoneFax = entity.phone_fax,
                Birthdate = entity.birthdate,
                Assistant = entity.assistant,
                AssistantPhone = entity.assistant_phone,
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
