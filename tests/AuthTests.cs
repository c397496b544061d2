using System.Net;
using Xunit;

namespace NgAspCrm.Tests
{
    public class AuthTests
    {
        [Fact]
        public void AdminSignsInReadsTheSeededCurrencyAndSignsOut()
        {
            var site = new Site();
            var user = site.Post("User/Login", new { UserName = "admin", Password = "admin" });
            Assert.Equal("1", (string)user["UserId"]);
            Assert.True((bool)user["IsAdmin"]);
            Assert.Equal("Will Hunting", (string)user["FullName"]);
            Assert.Contains("US Dollar", site.Post("Currency/GetList").ToString());

            site.Post("User/Logout");
            Assert.Equal(HttpStatusCode.Found, site.Send("Currency/GetList", null).StatusCode);
        }

        [Theory]
        [InlineData("admin", "wrong")]
        [InlineData("", "admin")]
        public void BadCredentialsReturnFalseAndSignNobodyIn(string userName, string password)
        {
            var site = new Site();
            Assert.False((bool)site.Post("User/Login", new { UserName = userName, Password = password }));
            Assert.Equal(HttpStatusCode.Found, site.Send("Currency/GetList", null).StatusCode);
        }
    }
}
