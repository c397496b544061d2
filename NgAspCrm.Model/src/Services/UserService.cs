/*
 * Reads and writes CRM user records for search, pick lists, detail views, creation, profile
 * updates and password changes. Search and password changes run hand-written SQL through the
 * DbContext resolved from the Unity container. The other operations go through the base service's
 * queryable and the unit of work. On create and update, the user row is saved first and then the
 * email addresses are saved through the email address service and a second SaveChangesAsync. Two
 * private mappers convert between the user entity and UserItemModel.
 */
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Practices.Unity;

namespace NgAspCrm.Model.Services
{
    public class UserService : Service<user>, IUserService
    {
        /// <summary>
        /// Commits the changes staged by Insert and Update; each write method calls
        /// SaveChangesAsync twice, once for the user row and once for its email addresses.
        /// </summary>
        private readonly IUnitOfWorkAsync unitOfWorkAsync;
        /// <summary>
        /// Resolves the data context, the email address service and, through ServiceHelper, the
        /// names of the creator and last modifier.
        /// </summary>
        private readonly IUnityContainer container;
        public UserService(IRepositoryAsync<user> repository, IUnitOfWorkAsync unitOfWorkAsync, IUnityContainer container)
            : base(repository)
        {
            this.unitOfWorkAsync = unitOfWorkAsync;
            this.container = container;
        }

        /// <summary>
        /// Builds one SELECT from the request's filters and runs it as raw SQL; the result is fully
        /// read into a list before returning, so the caller never holds the deferred query.
        /// </summary>
        public IEnumerable<UserInfoModel> GetUserInfo(UserRequestModel request)
        {
            var items = new List<UserInfoModel>();
            // A context that is not a DbContext cannot run raw SQL, so the method then returns an
            // empty list instead of throwing.
            var tmpContext = container.Resolve<IDataContextAsync>();//容器找 IDataContextAsync 映射的DataContext 实现类 
            var db = tmpContext as DbContext;
            if (db == null) return items;
            string kAnd = " AND ";
            string firstName, lastName, department, userStatus; // 查询条件对象
            List<SqlParameter> @params = new List<SqlParameter>();
            // The two LEFT JOINs keep users without a primary, non-deleted email, and ISNULL turns
            // their missing columns into empty strings; U.[deleted] = 0 leaves out deleted users.
            string sql = @"SELECT U.[id] AS Id, ISNULL(U.[first_name], '') + ' ' + ISNULL(U.[last_name], '') AS FullName, ISNULL(U.[department], '') AS Department, ISNULL(E.[email_address], '') AS EmailAddress, ISNULL(U.[phone_work], '') AS PhoneWork, ISNULL(U.[status], '') AS UserStatus, ISNULL(U.[user_name], '') AS [User], ISNULL(U.[is_admin], 0) AS IsAdmin FROM [user] AS U LEFT OUTER JOIN [email_addr_bean_rel] AS B ON U.[id] = B.[bean_id] AND B.[bean_module] = 'Users' AND ISNULL(B.[deleted], 0) = 0 AND B.[primary_address] = 1 LEFT OUTER JOIN [email_address] AS E ON B.[email_address_id] = E.[id] AND ISNULL(E.[deleted], 0) = 0 WHERE U.[deleted] = 0";
            // Tab "0" takes the four filters ending in 1; any other value, including null, takes
            // the fields ending in 2 and also allows the extra filters below.
            if (request.selectedTab == "0")
            {
                firstName = request.FirstName1;
                lastName = request.LastName1;
                department = request.Department1;
                userStatus = request.UserStatus1;
            }
            else // 高级 
            {
                firstName = request.FirstName2;
                lastName = request.LastName2;
                department = request.Department2;
                userStatus = request.UserStatus2;
                // Every filter below is skipped when null or whitespace. Each one appends kAnd and
                // a condition and binds its value as a parameter, so user text never becomes part
                // of the SQL string.
                if (!string.IsNullOrWhiteSpace(request.AnyPhone))
                {
                    sql += $"{kAnd}(U.[phone_home] LIKE @anyphone OR U.[phone_mobile] LIKE @anyphone OR U.[phone_work] LIKE @anyphone OR U.[phone_other] LIKE @anyphone OR U.[phone_fax] LIKE @anyphone)";
                    // One parameter serves all five phone columns; "555" becomes "555%", a prefix
                    // match on any of them.
                    @params.Add(new SqlParameter("@anyphone", $"{request.AnyPhone}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.AnyEmail))
                {
                    // Unlike the other prefix matches, email is a contains match on the caps
                    // column: "smith" is bound as "%SMITH%".
                    sql += $"{kAnd}E.[email_address_caps] LIKE @email_address_caps";
                    @params.Add(new SqlParameter("@email_address_caps", $"%{request.AnyEmail.ToUpper()}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.Address))
                {
                    sql += $"{kAnd}U.[address_street] LIKE @anyaddress";
                    @params.Add(new SqlParameter("@anyaddress", $"{request.Address}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.City))
                {
                    sql += $"{kAnd}U.[address_city] LIKE @city";
                    @params.Add(new SqlParameter("@city", $"{request.City}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.State))
                {
                    sql += $"{kAnd}U.[address_state] LIKE @state";
                    @params.Add(new SqlParameter("@state", $"{request.State}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.PostalCode))
                {
                    sql += $"{kAnd}U.[address_postalcode] LIKE @postalcode";
                    @params.Add(new SqlParameter("@postalcode", $"{request.PostalCode}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.Country))
                {
                    sql += $"{kAnd}U.[address_country] LIKE @country";
                    @params.Add(new SqlParameter("@country", $"{request.Country}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.Title))
                {
                    sql += $"{kAnd}U.[title] LIKE @title";
                    @params.Add(new SqlParameter("@title", $"{request.Title}%"));
                }
                if (!string.IsNullOrWhiteSpace(request.UserName))
                {
                    sql += $"{kAnd}U.[user_name] LIKE @user_name";
                    @params.Add(new SqlParameter("@user_name", $"{request.UserName}%"));
                }
                // Only the exact string "True" adds the admin filter; any other value, "true"
                // included, leaves admins and non-admins in the result.
                if (request.IsAdmin == "True")
                {
                    sql += $"{kAnd}U.[is_admin] = 1";
                }
            }
            // Both tabs share these four filters; for example, FirstName1 "Jo" on tab "0" adds
            // U.[first_name] LIKE @firstName bound to "Jo%".
            if (!string.IsNullOrWhiteSpace(firstName))
            {
                sql += $"{kAnd}U.[first_name] LIKE @firstName";
                @params.Add(new SqlParameter("@firstName", $"{firstName}%"));
            }
            if (!string.IsNullOrWhiteSpace(lastName))
            {
                sql += $"{kAnd}U.[last_name] LIKE @lastName";
                @params.Add(new SqlParameter("@lastName", $"{lastName}%"));
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += $"{kAnd}U.[department] LIKE @department";
                @params.Add(new SqlParameter("@department", $"{department}%"));
            }
            if (!string.IsNullOrWhiteSpace(userStatus))
            {
                sql += $"{kAnd}U.[status] LIKE @status";
                @params.Add(new SqlParameter("@status", $"{userStatus}%"));
            }
            // FullName is the SELECT alias, which SQL Server allows in ORDER BY.
            sql += " ORDER BY FullName;";
            var result = db.Database.SqlQuery<UserInfoModel>(sql, @params.ToArray());// 执行 sql
            foreach (UserInfoModel item in result)
            {
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Lists non-deleted users for pickers, showing each as first name, last name and user name
        /// in brackets, e.g. "Ann Lee [alee]", sorted by that text.
        /// </summary>
        public async Task<IEnumerable<SelectUserInfoModel>> GetSelectUserInfo()
        {
            return await this.Queryable()
                .Where(x => x.deleted == false)
                .Select(x => new SelectUserInfoModel()
                {
                    Id = x.id,
                    FullName = x.first_name + " " + x.last_name + " [" + x.user_name + "]"
                })
                .OrderBy(x => x.FullName)
                .ToListAsync();
        }

        public UserItemModel GetUserItem(string id)
        {
            // An unknown or deleted id gives an empty model.
            var item = Queryable().FirstOrDefault(x => x.deleted == false && x.id == id);
            if (item == null)
            {
                return new UserItemModel();
            }

            var result = MapToUserItemModel(item);
            // Turns the creator and last-modifier ids into user names for display.
            result.CreatedByUser = ServiceHelper.GetUserName(container, item.created_by);
            result.ModifiedByUser = ServiceHelper.GetUserName(container, item.modified_user_id);
            // Emails live in a separate table keyed by module name "Users" and the user id.
            result.EmailAddresses = container.Resolve<IEmailAddressService>().GetEmailAddresses("Users", id);
            return result;
        }

        /// <summary>
        /// Fills the new id and audit fields on the caller's model, then inserts the user and saves
        /// its emails. The result is true only when the first save changed exactly one row. The
        /// second save's count is ignored.
        /// </summary>
        public async Task<bool> AddUserItemAsync(UserItemModel item)
        {
            //初始化Id和审计字段
            item.Id = Guid.NewGuid().ToString();
            // The creator is also recorded as the first modifier, and both dates share one UTC
            // timestamp.
            item.CreatedBy = ServiceHelper.UserId;
            item.DateEntered = DateTime.UtcNow;
            item.ModifiedUserId = item.CreatedBy;
            item.DateModified = item.DateEntered;
            // 加密
            item.UserHash = ServiceHelper.GetPasswordHash(item.UserHash);

            // MapToUser sets no employee status, so new users are set to "Active" here.
            user entity = MapToUser(item);
            entity.employee_status = "Active";
            this.Insert(entity);

            // 保存
            int changes = await this.unitOfWorkAsync.SaveChangesAsync();
            bool success = changes == 1;
            // - - - - -  邮箱地址 - - - - - - - - -
            var es = container.Resolve<IEmailAddressService>();
            // The emails get the user's new id and the same modification time as the user row.
            es.SaveEmailAddresses("Users", item.Id, item.DateModified, item.EmailAddresses);

            await this.unitOfWorkAsync.SaveChangesAsync();

            return success;
        }

        /// <summary>
        /// Returns false for an empty id or a user that is missing or deleted; otherwise, like
        /// AddUserItemAsync, the result reflects only whether the user row save changed exactly one
        /// row.
        /// </summary>
        public async Task<bool> UpdateUserItemAsync(UserItemModel item)
        {
            if (string.IsNullOrEmpty(item.Id))
            {
                return false;
            }
            var oldItem = this.Queryable().Where(x => x.deleted == false && x.id == item.Id).Select(x => new
            {
                x.date_entered,
                x.user_hash,
                x.created_by,
                x.employee_status
            }).FirstOrDefault();
            // Only a live user is updated.
            if (oldItem != null)
            {
                // Keeps the original creation time and creator; MapToUser builds a whole new
                // entity, so any field not set here is written with the caller's value.
                item.DateEntered = oldItem.date_entered; // 原日期
                item.CreatedBy = oldItem.created_by;
                // Keeps the stored password hash, so a profile update never touches the password;
                // ChangePassword is the only path that writes a new hash.
                item.UserHash = oldItem.user_hash; // 原密码 
            }
            else
            {
                return false;
            }
            // The modifier and modification time always come from the current user and clock, not
            // from the caller.
            item.ModifiedUserId = ServiceHelper.UserId;
            item.DateModified = DateTime.UtcNow;

            user entity = MapToUser(item);
            // MapToUser has no employee status, so the stored one is kept.
            entity.employee_status = oldItem.employee_status;
            this.Update(entity);
            int changes = await this.unitOfWorkAsync.SaveChangesAsync();
            bool success = changes == 1;
            // - - - - -  邮箱地址 - - - - - - -
            var es = container.Resolve<IEmailAddressService>();
            es.SaveEmailAddresses("Users", item.Id, item.DateModified, item.EmailAddresses);
            await this.unitOfWorkAsync.SaveChangesAsync();

            return success;
        }

        /// <summary>
        /// Fails silently: an empty new password, a wrong old password or a context that is not a
        /// DbContext ends the method without an exception or return value. An admin may set the
        /// password without the old one.
        /// </summary>
        public void ChangePassword(string id, string oldPsw, string newPsw)
        {
            if (string.IsNullOrEmpty(newPsw)) return;

            // 是否管理员
            bool isAdmin = ServiceHelper.IsAdmin;
            // 摘要
            oldPsw = ServiceHelper.GetPasswordHash(oldPsw);
            // 查询密码
            string passwordInDB = this.Queryable()
                .Where(x => x.id == id)
                .Select(x => x.user_hash)
                .FirstOrDefault();

            // 校验密码
            if (!isAdmin)
            {
                // For non-admins, a user with no stored hash cannot change the password, and the
                // hashed old password must equal the stored hash exactly.
                if (string.IsNullOrWhiteSpace(passwordInDB) || passwordInDB != oldPsw) return;
            }

            var tmpDataContext = container.Resolve<IDataContextAsync>();//使用ORM DbContext类
            var db = tmpDataContext as DbContext;
            if (db == null) return;
            // 加密
            newPsw = ServiceHelper.GetPasswordHash(newPsw);
            // This UPDATE runs at once through the DbContext, outside the unit of work. No deleted
            // check is made, and an unknown id updates zero rows without error.
            string sql = @"UPDATE [user] SET user_hash = @user_hash WHERE id = @id;";
            List<SqlParameter> @params = new List<SqlParameter>();
            @params.Add(new SqlParameter("@user_hash", newPsw));
            @params.Add(new SqlParameter("@id", id));
            db.Database.ExecuteSqlCommand(sql, @params.ToArray());
        }

        /// <summary>
        /// Builds a new entity from every editable model field, with deleted false and fixed
        /// defaults for the portal, group, login and notification flags; callers must set
        /// employee_status themselves.
        /// </summary>
        private user MapToUser(UserItemModel item)
        {
            return new user()
            {
                id = item.Id,
                deleted = false,
                created_by = item.CreatedBy,
                date_entered = item.DateEntered,
                modified_user_id = item.ModifiedUserId,
                date_modified = item.DateModified,
                status = item.UserStatus,
                first_name = item.FirstName,
                last_name = item.LastName,
                title = item.Title,
                department = item.Department,
                reports_to_id = item.ReportsTo,
                user_name = item.UserName,
                user_hash = item.UserHash,
                is_admin = item.IsAdmin,
                phone_work = item.PhoneWork,
                phone_mobile = item.PhoneMobile,
                phone_home = item.PhoneHome,
                phone_other = item.PhoneOther,
                phone_fax = item.PhoneFax,
                address_street = item.AddressStreet,
                address_city = item.AddressCity,
                address_state = item.AddressState,
                address_postalcode = item.AddressPostalCode,
                address_country = item.AddressCountry,
                description = item.Description,
                // - - - - - - - 默认值 - - - - - - -
                portal_only = false,
                is_group = false,
                sugar_login = true,
                receive_notifications = true
            };
        }

        /// <summary>
        /// Copies the entity's fields to the model except the password hash, so models read through
        /// GetUserItem carry no UserHash.
        /// </summary>
        private UserItemModel MapToUserItemModel(user entity)
        {
            return new UserItemModel()
            {
                Id = entity.id,
                CreatedBy = entity.created_by,
                DateEntered = entity.date_entered,
                ModifiedUserId = entity.modified_user_id,
                DateModified = entity.date_modified,
                UserStatus = entity.status,
                FirstName = entity.first_name,
                LastName = entity.last_name,
                Title = entity.title,
                Department = entity.department,
                ReportsTo = entity.reports_to_id,
                UserName = entity.user_name,
                IsAdmin = entity.is_admin,
                PhoneWork = entity.phone_work,
                PhoneMobile = entity.phone_mobile,
                PhoneHome = entity.phone_home,
                PhoneOther = entity.phone_other,
                PhoneFax = entity.phone_fax,
                AddressStreet = entity.address_street,
                AddressCity = entity.address_city,
                AddressState = entity.address_state,
                AddressPostalCode = entity.address_postalcode,
                AddressCountry = entity.address_country,
                Description = entity.description
            };
        }
    }
}
