/*
 * Registers one combined CSS bundle at ~/Content/css; font-awesome goes through a URL-rewriting
 * transform so its relative font paths still resolve from the bundle's address.
 */
using System.Web;
using System.Web.Optimization;

namespace NgAspCrm.Web
{
    public class BundleConfig
    {
        // For more information on bundling, visit https://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
            // Forces bundling and minification on even when the site is compiled in debug mode, so
            // the combined bundle is always served.
            BundleTable.EnableOptimizations = true;

            //css
            bundles.Add(new StyleBundle("~/Content/css")
                .Include("~/Content/bootstrap.min.css",
                        "~/Content/bootstrap-theme.min.css",
                        "~/Content/angular-toastr.min.css",
                        "~/Content/angular-ui-switch.min.css",
                        "~/Content/ng-table.min.css",
                        "~/css/app.css"
                        )
                .Include("~/Content/font-awesome.min.css", new CssRewriteUrlTransformWrapper()));
        }

        public class CssRewriteUrlTransformWrapper : IItemTransform
        {
            public string Process(string includedVirtualPath, string input)
            {
                // Turns the virtual path into an app-absolute path prefixed with ~, so
                // CssRewriteUrlTransform rewrites relative URLs correctly when the site runs under
                // a virtual directory.
                return new CssRewriteUrlTransform()
                    .Process("~" + VirtualPathUtility.ToAbsolute(includedVirtualPath), input);
            }
        }
    }
}
