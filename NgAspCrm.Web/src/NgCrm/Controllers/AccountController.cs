/*
 * Serves account pages and JSON data to signed-in users, passing all reads and writes to the
 * account and report services that Unity injects. List, Create and Item only return views, and
 * Create and Item both render the Update view. The data comes from the JSON actions GetList,
 * GetItem and GetSelectAccountInfo, and edits go to Update and Delete. Report returns an account
 * report as a PDF file.
 */
using System;
using System.Web.Mvc;
using System.Threading.Tasks;
using NgAspCrm.Model.Services;
using NgAspCrm.Model.Context;

namespace NgCrm.Controllers
{
    [Authorize()]
    public class AccountController : Controller 
    {
        private readonly IAccountService accountService;
        private readonly IReportService reportService;

        public AccountController(IAccountService accountService, IReportService reportService)
        {
            this.accountService = accountService;
            this.reportService = reportService;
        }

        public ActionResult List()
        {
            return View();
        }

        /// <summary>
        /// Json() without JsonRequestBehavior.AllowGet makes MVC reject GET requests, so this
        /// action and the other JSON readers below must be called by POST.
        /// </summary>
        public JsonResult GetList(AccountRequestModel vm)
        {
            return Json(accountService.GetAccountInfo(vm));
        }

        /// <summary>
        /// id is not used; the same select list is returned for every call.
        /// </summary>
        public JsonResult GetSelectAccountInfo(string id)
        {
            return Json(accountService.GetSelectAccountInfo());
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
            return Json(accountService.GetAccountItem(id));
        }

        [HttpPost]
        public async Task<ActionResult> Update(AccountItemModel vm)
        {
            var result = false;
            if (ModelState.IsValid)
            {
                // An empty or missing Id adds a new account, and any other Id updates that
                // account; an invalid model state skips both and returns false.
                if (string.IsNullOrEmpty(vm.Id))
                {
                    result = await accountService.AddAccountItemAsync(vm);
                }
                else
                {
                    result = await accountService.UpdateAccountItemAsync(vm);
                }
            }

            return Json(result);
        }

        [HttpPost]
        public ActionResult Delete(string id)
        {
            var result = false;
            // A true result means only that an id was supplied and the delete was called.
            if (!string.IsNullOrEmpty(id))
            {
                accountService.DeleteAccountItem(id);
                result = true;
            }

            return Json(result);
        }

        [HttpGet]
        public FileResult Report(string id)
        {
            byte[] reportBytes;

            // With no id, the response is an empty PDF body rather than an error.
            if (string.IsNullOrEmpty(id))
            {
                reportBytes = new byte[0];
            }
            else
            {
                reportBytes = reportService.GetReport("1", id);
            }

            // Sent as a stream: Mono's response stream refuses to write an empty byte array.
            return File(new System.IO.MemoryStream(reportBytes), "application/pdf");
        }

    }

}
