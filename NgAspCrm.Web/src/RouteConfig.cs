/*
 * Sends the listed page paths to Home/Index and everything else to the conventional
 * controller/action route; routes are tried in the order they are registered.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace NgAspCrm.Web
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            routes.LowercaseUrls = true;
            // One-segment paths such as /account or /login render Home/Index, so a bare /account
            // never reaches AccountController.
            routes.MapRoute(
                name: "Refresh",
                url: "{link}",
                defaults: new { controller = "Home", action = "Index" },
                constraints: new { link = "^(about|login|logout|account|contact|lead|opportunity|campaign|currency|user|error|unavailable)" }
            );
            // Paths like /campaign/edit/5 or /campaign/add also render Home/Index; without this
            // route, Default would read /campaign/add as action add on CampaignController.
            routes.MapRoute(
                name: "Link",
                url: "{link}/{mode}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional },
                constraints: new { link = "^(account|contact|lead|opportunity|campaign|currency|user)", mode = "^(add|edit|view|psw)" }
            );
            // Everything else, such as /account/getlist or /campaign/update, reaches the
            // controller actions.
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
