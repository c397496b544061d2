/*
 * Authenticated MVC endpoints for currencies, laid out like the contact controller but with no
 * report. Views are returned bare, and the page fills them through JSON actions that forward to
 * ICurrencyService. Create and Item share the Update view; Update adds a currency when Id is empty
 * and edits one otherwise, and Delete reports true for any non-empty id.
 */
using NgAspCrm.Model.Context;
using NgAspCrm.Model.Services;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace NgAspCrm.Web.Controllers
{
    [Authorize]
    public class CurrencyController : Controller
    {
        private readonly ICurrencyService currencyService;
        public CurrencyController(
            ICurrencyService currencyService)
        {
            this.currencyService = currencyService;
        }
        public ActionResult List()
        {
            return View();
        }
        public JsonResult GetList(string id)
        {
            return Json(currencyService.GetCurrencyInfo());
        }
        public async Task<JsonResult> GetSelectCurrencyInfo(string id)
        {
            return Json(await currencyService.GetSelectCurrencyInfo());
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
            return Json(currencyService.GetCurrencyItem(id));
        }
        [HttpPost]
        public async Task<ActionResult> Update(CurrencyItemModel vm)
        {
            bool result = false;
            // Invalid input returns false without touching the service. Otherwise an empty Id,
            // like "", adds a currency and a set Id edits that one.
            if (ModelState.IsValid)
            {
                if (string.IsNullOrEmpty(vm.Id))
                {
                    result = await currencyService.AddCurrencyItemAsync(vm);
                }
                else
                {
                    result = await currencyService.UpdateCurrencyItemAsync(vm);
                }
            }

            return Json(result);
        }
        [HttpPost]
        public ActionResult Delete(string id)
        {
            var result = false;
            // A null or empty id gives false and skips the service; any other id gives true once
            // DeleteCurrencyItem returns.
            if (!string.IsNullOrEmpty(id))
            {
                currencyService.DeleteCurrencyItem(id);
                result = true;
            }

            return Json(result);
        }
    }
}
