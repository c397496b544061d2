/*
 * Adds two global exception filters: HandleErrorAttribute for error views and the ELMAH logging
 * filter.
 */
using System.Web.Mvc;
using NgAspCrm.Web.ActionFilters;

namespace NgAspCrm.Web
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
            filters.Add(new ElmahErrorMVCAttribute());
        }
    }
}
