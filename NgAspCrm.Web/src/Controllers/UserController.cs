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

        public ActionResult List()
        {
            return View();
        }

        public JsonResult GetList(UserRequestModel vm)
        {
            return Json(userService.GetUserInfo(vm));
        }

        public async Task<JsonResult> GetSelectUserInfo(string id)
        {
            return Json(await userService.GetSelectUserInfo());
        }

        public ActionResult Create()
        {
            return View("Update");
        }
        [HttpGet]
        public ActionResult Item(string id)
        {
            return View("Update");
        }
        public JsonResult GetItem(string id)
        {
            return Json(userService.GetUserItem(id));
        }

        [HttpPost]
        public async Task<ActionResult> Update(UserItemModel vm)
        {
            var result = false;
            if (ModelState.IsValid)
            {
                // An empty Id adds a new user, and any other Id updates the existing one.
                if (string.IsNullOrEmpty(vm.Id))
                {
                    result = await userService.AddUserItemAsync(vm);
                }
                else
                {
                    result = await userService.UpdateUserItemAsync(vm);
                }
            }

            return Json(result);
        }

        /// <summary>
        /// The service changes nothing when the old password is wrong (unless an admin asks), so
        /// true only reports that the call was made.
        /// </summary>
        [HttpPost]
        public JsonResult ChangePassword(string id, string oldPsw, string newPsw)
        {
            userService.ChangePassword(id, oldPsw, newPsw);
            return Json(true);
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
