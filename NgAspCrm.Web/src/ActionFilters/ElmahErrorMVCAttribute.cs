/*
 * Logs every unhandled MVC action exception to ELMAH by raising it on the current request's error
 * signal.
 */
using System.Web.Mvc;
using Elmah;

namespace NgAspCrm.Web.ActionFilters
{
    public class ElmahErrorMVCAttribute : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            ErrorSignal.FromCurrentContext().Raise(context.Exception);
        }
    }
}
