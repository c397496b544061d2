/*
 * Serves campaign pages and JSON data to signed-in users, passing listing, loading, saving and
 * deleting to the campaign service that Unity injects. Create and Item both render the Update
 * view, which saves through Update and Delete.
 */
using System.Web.Mvc;
using System.Threading.Tasks;
using NgAspCrm.Model.Services;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Web.Controllers
{
    [Authorize()]
    public class CampaignController : Controller 
    {
        private readonly ICampaignService campaignService;

        public CampaignController(ICampaignService campaignService)
        {
            this.campaignService = campaignService;
        }

        public ActionResult List()
        {
            return View();
        }

        /// <summary>
        /// Json() without AllowGet rejects GET requests here and in GetItem, so callers must POST.
        /// </summary>
        public JsonResult GetList(CampaignRequestModel vm)
        {
            return Json(campaignService.GetCampaignInfo(vm));
        }

        /// <summary>
        /// Awaits the service for the select list; id is not used.
        /// </summary>
        public async Task<JsonResult> GetSelectCampaignInfo(string id)
        {
            return Json(await campaignService.GetSelectCampaignInfo());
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
            return Json(campaignService.GetCampaignItem(id));
        }

        [HttpPost]
        public async Task<ActionResult> Update(CampaignItemModel vm)
        {
            var result = false;
            if (ModelState.IsValid)
            {
                // An empty Id adds a new campaign, and any other Id updates the existing one;
                // invalid model state returns false without saving.
                if (string.IsNullOrEmpty(vm.Id))
                {
                    result = await campaignService.AddCampaignItemAsync(vm);
                }
                else
                {
                    result = await campaignService.UpdateCampaignItemAsync(vm);
                }
            }

            return Json(result);
        }

        [HttpPost]
        public ActionResult Delete(string id)
        {
            var result = false;
            // The delete runs synchronously, and true only reports that an id was supplied.
            if (!string.IsNullOrEmpty(id))
            {
                campaignService.DeleteCampaignItem(id);
                result = true;
            }

            return Json(result);
        }

    }
}
