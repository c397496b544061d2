using System.Linq;
using Xunit;

namespace NgAspCrm.Tests
{
    public class CurrencyTests
    {
        [Fact]
        public void ListAddOpenEditDeleteAndPickACurrency()
        {
            var site = Site.SignedIn();
            var name = Site.Unique("Euro");
            Assert.True((bool)site.Post("Currency/Update", new { CurrencyName = name, ISO4217 = "EUR", Symbol = "E", ConversionRate = 0.9, Status = "Active" }));
            var id = (string)site.Post("Currency/GetList").Single(x => (string)x["CurrencyName"] == name)["Id"];

            var item = site.Post("Currency/GetItem", new { id });
            Assert.Equal(0.9, (double)item["ConversionRate"]);
            item["ConversionRate"] = 0.95;
            item["CreatedBy"] = null;
            Assert.True((bool)site.Post("Currency/Update", item));
            item = site.Post("Currency/GetItem", new { id });
            Assert.Equal(0.95, (double)item["ConversionRate"]);
            Assert.Equal("admin", (string)item["CreatedByUser"]);
            var pick = site.Post("Currency/GetSelectCurrencyInfo").Single(x => (string)x["Id"] == id);
            Assert.Equal("0.95", (string)pick["ConversionRate"]);

            Assert.True((bool)site.Post("Currency/Delete", new { id }));
            Assert.DoesNotContain(id, Site.Ids(site.Post("Currency/GetList")));
            Assert.Null((string)site.Post("Currency/GetItem", new { id })["Id"]);
        }
    }
}
