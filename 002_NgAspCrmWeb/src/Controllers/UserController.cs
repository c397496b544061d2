using NgAspCrm.Model.Context;
using NgAspCrm.Model.Services;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Security;

namespace NgAspCrm.Web.Controllers
{
    /// <summary>
    /// Every action but Login requires a signed-in user. Users have no delete.
    /// </summary>
    [Authorize]
    public class UserController : Controller
    {
        private readonly IUserService userService;
        public UserController(
            IUserService userService)
        {
            this.userService = userService;
        }

        /// <summary>
        /// Signs in a live user whose stored hash matches the password; returns the user, or false.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public JsonResult Login(UserLoginModel vm)
        {
            if (ModelState.IsValid)
            {
                var hash = ServiceHelper.GetPasswordHash(vm.Password);
                var user = userService.Queryable().FirstOrDefault(x => x.deleted == false && x.user_name == vm.UserName && x.user_hash == hash);
                if (user != null)
                {
                    ServiceHelper.UserId = user.id;
                    ServiceHelper.IsAdmin = user.is_admin == true;
                    FormsAuthentication.SetAuthCookie(user.user_name, false);
                    return Json(new WebUserModel { UserId = user.id, IsAdmin = ServiceHelper.IsAdmin, FullName = user.first_name + " " + user.last_name });
                }
            }

            return Json(false);
        }

        [HttpPost]
        public JsonResult Logout()
        {
            FormsAuthentication.SignOut();
            Session.Abandon();
            return Json(true);
        }
    }
}
