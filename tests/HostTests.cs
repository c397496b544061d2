using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace NgAspCrm.Tests
{
    public class HostTests
    {
        [Fact]
        public void LandingPageAndClientRoutesRenderTheShellWithItsStyles()
        {
            var site = new Site();
            foreach (var path in new[] { "", "account", "lead/edit/5", "user/psw/1" })
            {
                var response = site.Get(path);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var page = response.Content.ReadAsStringAsync().Result;
                Assert.Contains("ng-app=\"crm\"", page);
                var css = Regex.Match(page, "href=\"(/Content/css[^\"]*)\"").Groups[1].Value;
                Assert.Equal(HttpStatusCode.OK, site.Get(css.Replace("&amp;", "&")).StatusCode);
            }
        }

        [Fact]
        public void ActionErrorIsLoggedAndShowsTheErrorView()
        {
            var url = "/Account/Report?id=" + Site.Unique("not-base64!");
            var response = Site.SignedIn().Get(url.Substring(1));
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Contains("An error occurred while processing your request.", response.Content.ReadAsStringAsync().Result);
            var log = Path.Combine(Site.Root, "NgAspCrm.Web", "App_Data", "errors.log");
            Assert.Contains(url, File.ReadAllText(log));
        }
    }
}
