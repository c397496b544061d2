using System.Linq;
using Xunit;

namespace NgAspCrm.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SearchAddOpenEditDeleteAndPickAnAccount()
        {
            var site = Site.SignedIn();
            var name = Site.Unique("Acme");
            var id = site.Add("Account", new
            {
                AccountName = name, Industry = "Tech", AccountType = "Customer", BillingCity = "London", Website = "acme.example",
                EmailAddresses = new[] { new { EmailAddress = name + "@acme.example", Primary = true } }
            }, new { selectedTab = "0", AccountName1 = name });

            var advanced = site.Post("Account/GetList", new { selectedTab = "1", AccountName2 = name, City = "Lon", AnyEmail = name.ToLower() + "@" });
            Assert.Equal(id, (string)advanced.Single()["Id"]);
            Assert.Empty(site.Post("Account/GetList", new { selectedTab = "1", AccountName2 = name, Website = "other" }));

            var item = site.Post("Account/GetItem", new { id });
            Assert.Equal("London", (string)item["BillingCity"]);
            Assert.Equal("admin", (string)item["CreatedByUser"]);
            Assert.Equal(name + "@acme.example", (string)item["EmailAddresses"].Single()["EmailAddress"]);

            item["BillingCity"] = "Leeds";
            Assert.True((bool)site.Post("Account/Update", item));
            Assert.Equal("Leeds", (string)site.Post("Account/GetItem", new { id })["BillingCity"]);
            Assert.Contains(id, Site.Ids(site.Post("Account/GetSelectAccountInfo")));

            Assert.True((bool)site.Post("Account/Delete", new { id }));
            Assert.Empty(site.Post("Account/GetList", new { selectedTab = "0", AccountName1 = name }));
            Assert.Null((string)site.Post("Account/GetItem", new { id })["Id"]);
            Assert.DoesNotContain(id, Site.Ids(site.Post("Account/GetSelectAccountInfo")));
        }

        [Fact]
        public void EmailAddressesAreAddedKeptAndDroppedOnEdit()
        {
            var site = Site.SignedIn();
            var name = Site.Unique("Mail");
            var id = site.Add("Account", new
            {
                AccountName = name, Industry = "Tech", AccountType = "Customer",
                EmailAddresses = new[] { new { EmailAddress = "keep-" + name + "@x.example", Primary = true }, new { EmailAddress = "drop-" + name + "@x.example", Primary = false } }
            }, new { selectedTab = "0", AccountName1 = name });

            var item = site.Post("Account/GetItem", new { id });
            item["EmailAddresses"] = JArrayOf(new { EmailAddress = "keep-" + name + "@x.example", Primary = false, OptedOut = true }, new { EmailAddress = "add-" + name + "@x.example", Primary = true, OptedOut = false });
            Assert.True((bool)site.Post("Account/Update", item));

            var addresses = site.Post("Account/GetItem", new { id })["EmailAddresses"].OrderBy(x => (string)x["EmailAddress"]).ToList();
            Assert.Equal(new[] { "add-" + name + "@x.example", "keep-" + name + "@x.example" }, addresses.Select(x => (string)x["EmailAddress"]));
            Assert.True((bool)addresses[0]["Primary"]);
            Assert.True((bool)addresses[1]["OptedOut"]);
            Assert.False((bool)addresses[1]["Primary"]);
        }

        [Fact]
        public void MissingRequiredFieldReturnsFalseWithoutSaving()
        {
            var site = Site.SignedIn();
            var name = Site.Unique("NoIndustry");
            Assert.False((bool)site.Post("Account/Update", new { AccountName = name, AccountType = "Customer" }));
            Assert.Empty(site.Post("Account/GetList", new { selectedTab = "0", AccountName1 = name }));
        }

        [Fact]
        public void PostedNamesAreTrimmed()
        {
            var site = Site.SignedIn();
            var name = Site.Unique("Trim");
            var id = site.Add("Account", new { AccountName = "  " + name + "  ", Industry = "Tech", AccountType = "Customer" }, new { selectedTab = "0", AccountName1 = " " + name });
            Assert.Equal(name, (string)site.Post("Account/GetItem", new { id })["AccountName"]);
        }

        private static Newtonsoft.Json.Linq.JArray JArrayOf(params object[] items)
        {
            return Newtonsoft.Json.Linq.JArray.FromObject(items);
        }
    }
}
