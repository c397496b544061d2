using System.Web.Mvc;
using System.Threading.Tasks;
using NgAspCrm.Model.Services;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Web.Controllers
{
    [Authorize()]
    public class OpportunityController : Controller
    {
        private readonly IOpportunityService opportunityService;

        public OpportunityController(IOpportunityService opportunityService)
        {
            this.opportunityService = opportunityService;
        }

        public ActionResult List()
        {
            return View();
        }

        public JsonResult GetList(OpportunityRequestModel vm)
        {
            return Json(opportunityService.GetOpportunityInfo(vm));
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
            return Json(opportunityService.GetOpportunityItem(id));
        }

        [HttpPost]
        public async Task<ActionResult> Update(OpportunityItemModel vm)
        {
            var result = false;
            if (ModelState.IsValid)
            {
                // An empty Id adds a new opportunity, and any other Id updates the existing one.
                if (string.IsNullOrEmpty(vm.Id))
                {
                    result = await opportunityService.AddOpportunityItemAsync(vm);
                }
                else
                {
                    result = await opportunityService.UpdateOpportunityItemAsync(vm);
                }
            }

            return Json(result);
        }

        [HttpPost]
        public ActionResult Delete(string id)
        {
            var result = false;
            if (!string.IsNullOrEmpty(id))
            {
                opportunityService.DeleteOpportunityItem(id);
                result = true;
            }

            return Json(result);
        }
    }
}
