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
        public void AuthorizedActionRefusesAnAnonymousCaller()
        {
            var response = new Site().Send("Currency/GetList", null);
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            Assert.Contains("/login?ReturnUrl=", response.Headers.Location.OriginalString);
        }

        [Fact]
        public void ActionErrorIsLoggedAndShowsTheErrorView()
        {
            var response = Site.SignedIn().Get("Account/Report?id=not-base64!");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Contains("An error occurred while processing your request.", response.Content.ReadAsStringAsync().Result);
            var log = Path.Combine(Site.Root, "002_NgAspCrmWeb", "App_Data", "errors.log");
            Assert.Contains("/Account/Report?id=not-base64!", File.ReadAllText(log));
        }
    }
}
