/*
 * Authenticated MVC endpoints for contacts. Page actions return bare Razor views, which the page
 * fills through JSON actions that pass bound request models or ids straight to IContactService and
 * serialize its results. Create and Item both render the shared Update view, and the posted Update
 * chooses between add and edit by whether Id is empty. Report asks IReportService for PDF bytes
 * and streams them back.
 */
using NgAspCrm.Model.Context;
using NgAspCrm.Model.Services;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace NgAspCrm.Web.Controllers
{
    [Authorize]
    public class ContactController : Controller
    {
        private readonly IContactService contactService;
        private readonly IReportService reportService;
        /// <summary>
        /// Both services are supplied by the caller and kept for the controller's lifetime, one for
        /// contact data and one for report bytes.
        /// </summary>
        public ContactController(
            IContactService contactService,
            IReportService reportService
            )
        {
            this.contactService = contactService;
            this.reportService = reportService;
        }
        public ActionResult List()
        {
            return View();
        }
        /// <summary>
        /// Json without JsonRequestBehavior.AllowGet makes MVC refuse GET requests, so this and the
        /// other data actions answer only non-GET calls such as POST.
        /// </summary>
        public JsonResult GetList(ContactRequestModel vm)
        {
            return Json(contactService.GetContactInfo(vm));
        }
        public async Task<JsonResult> GetSelectContactInfo(string id)
        {
            return Json(await contactService.GetSelectContactInfo());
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
            return Json(contactService.GetContactItem(id));
        }

        [HttpPost]
        public async Task<ActionResult> Update(ContactItemModel vm)
        {
            bool result = false;
            // An invalid model skips the service and returns false. With valid input, a null or
            // empty Id adds a new contact, and any other Id, say "42", updates that contact.
            if (ModelState.IsValid)
            {
                if (string.IsNullOrEmpty(vm.Id))
                {
                    result = await contactService.AddContactItemAsync(vm);
                }
                else
                {
                    result = await contactService.UpdateContactItemAsync(vm);
                }
            }

            return Json(result);
        }

        [HttpPost]
        public ActionResult Delete(string id)
        {
            var result = false;
            // Returns true whenever id is non-empty and DeleteContactItem returns without
            // throwing. A null or empty id returns false with no service call.
            if (!string.IsNullOrEmpty(id))
            {
                contactService.DeleteContactItem(id);
                result = true;
            }

            return Json(result);
        }

        [HttpGet]
        public FileResult Report(string id)
        {
            byte[] report;
            // A missing search returns a zero-byte PDF response and does not call the report
            // service.
            if (string.IsNullOrEmpty(id))
            {
                report = new byte[0];
            }
            else
            {
                // The first argument selects the contact report; id is the search, as Base64
                // JSON.
                report = reportService.GetReport("2", id);
            }
            // Served inline with a PDF content type; no download file name is set.
            // Sent as a stream: Mono's response stream refuses to write an empty byte array.
            return File(new System.IO.MemoryStream(report), "application/pdf");
        }
    }
}
