using System.Linq;
using Xunit;

namespace NgAspCrm.Tests
{
    public class ContactTests
    {
        [Fact]
        public void SearchAddOpenEditDeleteAndPickAContact()
        {
            var site = Site.SignedIn();
            var account = Site.Unique("Employer");
            var accountId = site.Add("Account", new { AccountName = account, Industry = "Tech", AccountType = "Customer" }, new { selectedTab = "0", AccountName1 = account });
            var last = Site.Unique("Smith");
            var id = site.Add("Contact", new
            {
                FirstName = "Ann", LastName = last, Title = "CEO", PrimaryCity = "Oslo", AccountId = accountId,
                EmailAddresses = new[] { new { EmailAddress = last + "@ann.example", Primary = true } }
            }, new { selectedTab = "0", LastName1 = last });

            var row = site.Post("Contact/GetList", new { selectedTab = "1", LastName2 = last, AccountName2 = account, City = "Os", AnyEmail = last.ToLower() }).Single();
            Assert.Equal("Ann " + last, (string)row["FullName"]);
            Assert.Equal(account, (string)row["AccountName"]);

            var item = site.Post("Contact/GetItem", new { id });
            Assert.Equal(accountId, (string)item["AccountId"]);
            Assert.Equal(last + "@ann.example", (string)item["EmailAddresses"].Single()["EmailAddress"]);

            item["Title"] = "CFO";
            Assert.True((bool)site.Post("Contact/Update", item));
            Assert.Equal("CFO", (string)site.Post("Contact/GetItem", new { id })["Title"]);
            Assert.Contains(id, Site.Ids(site.Post("Contact/GetSelectContactInfo")));

            Assert.True((bool)site.Post("Contact/Delete", new { id }));
            Assert.Empty(site.Post("Contact/GetList", new { selectedTab = "0", LastName1 = last }));
            Assert.Null((string)site.Post("Contact/GetItem", new { id })["Id"]);
        }

        [Fact]
        public void AccountLinkIsKeptChangedAndCleared()
        {
            var site = Site.SignedIn();
            var first = Site.Unique("First");
            var second = Site.Unique("Second");
            var firstId = site.Add("Account", new { AccountName = first, Industry = "Tech", AccountType = "Customer" }, new { selectedTab = "0", AccountName1 = first });
            var secondId = site.Add("Account", new { AccountName = second, Industry = "Tech", AccountType = "Customer" }, new { selectedTab = "0", AccountName1 = second });
            var last = Site.Unique("Link");
            var id = site.Add("Contact", new { LastName = last, AccountId = firstId }, new { selectedTab = "0", LastName1 = last });

            foreach (var accountId in new[] { firstId, secondId, null })
            {
                var item = site.Post("Contact/GetItem", new { id });
                item["AccountId"] = accountId;
                Assert.True((bool)site.Post("Contact/Update", item));
                Assert.Equal(accountId, (string)site.Post("Contact/GetItem", new { id })["AccountId"]);
                var listed = (string)site.Post("Contact/GetList", new { selectedTab = "0", LastName1 = last }).Single()["AccountName"];
                Assert.Equal(accountId == null ? "" : accountId == firstId ? first : second, listed);
            }
        }
    }
}
