/*
 * Serves the Index view; unlike the other controllers, it has no Authorize attribute.
 */
using System.Web.Mvc;

namespace NgAspCrm.Web.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
