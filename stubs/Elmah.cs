/*
 * Stand-in for ELMAH (not served here): ErrorSignal.FromCurrentContext().Raise(e) appends the
 * error, with the request URL and stack trace, to App_Data/errors.log of the site.
 */
using System;
using System.IO;
using System.Web;

namespace Elmah
{
    public class ErrorSignal
    {
        private readonly HttpContext context;

        private ErrorSignal(HttpContext context)
        {
            this.context = context;
        }

        public static ErrorSignal FromCurrentContext()
        {
            return new ErrorSignal(HttpContext.Current);
        }

        public void Raise(Exception e)
        {
            var folder = context.Server.MapPath("~/App_Data");
            Directory.CreateDirectory(folder);
            var entry = string.Format("{0:u} {1}{2}{3}{2}{2}", DateTime.UtcNow, context.Request.RawUrl, Environment.NewLine, e);
            lock (typeof(ErrorSignal))
            {
                File.AppendAllText(Path.Combine(folder, "errors.log"), entry);
            }
        }
    }
}
