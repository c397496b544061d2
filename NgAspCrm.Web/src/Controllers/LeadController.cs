/*
 * Authenticated MVC endpoints for leads. Page actions return views, and JSON actions pass bound
 * models or ids to ILeadService and serialize its replies. Create and Item share the Update view,
 * whose post adds or edits depending on whether Id is empty.
 */
using NgAspCrm.Model.Context;
using NgAspCrm.Model.Services;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace NgAspCrm.Web.Controllers
{
    [Authorize]
    public class LeadController : Controller
    {
        private readonly ILeadService leadService;
        public LeadController(
            ILeadService leadService
            )
        {
            this.leadService = leadService;
        }
        public ActionResult List()
        {
            return View();
        }
        /// <summary>
        /// The bound LeadRequestModel goes to the service unchanged. MVC's Json helper without
        /// AllowGet rejects GET requests here.
        /// </summary>
        public JsonResult GetList(LeadRequestModel vm)
        {
            return Json(leadService.GetLeadInfo(vm));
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
            return Json(leadService.GetLeadItem(id));
        }
        [HttpPost]
        public async Task<ActionResult> Update(LeadItemModel vm)
        {
            bool result = false;
            // Invalid input returns false. Valid input with no Id adds a lead, and valid input
            // with an Id updates it.
            if (ModelState.IsValid)
            {
                if (string.IsNullOrEmpty(vm.Id))
                {
                    result = await leadService.AddLeadItemAsync(vm);
                }
                else
                {
                    result = await leadService.UpdateLeadItemAsync(vm);
                }
            }

            return Json(result);
        }
        [HttpPost]
        public ActionResult Delete(string id)
        {
            var result = false;
            // An empty id returns false without a service call.
            if (!string.IsNullOrEmpty(id))
            {
                leadService.DeleteLeadItem(id);
                result = true;
            }

            return Json(result);
        }
    }
}
