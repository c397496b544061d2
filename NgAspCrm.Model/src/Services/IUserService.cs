/*
 * Declares user operations on top of IService for the user entity; it offers no delete, and
 * instead adds a password change taking the old and new password.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services
{
    public interface IUserService : IService<user>
    {
        IEnumerable<UserInfoModel> GetUserInfo(UserRequestModel request);

        UserItemModel GetUserItem(string id);

        Task<IEnumerable<SelectUserInfoModel>> GetSelectUserInfo();

        Task<bool> AddUserItemAsync(UserItemModel item);

        Task<bool> UpdateUserItemAsync(UserItemModel item);

        void ChangePassword(string id, string oldPsw, string newPsw);
    }
}
