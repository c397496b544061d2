using System.Linq;
using Xunit;

namespace NgAspCrm.Tests
{
    public class OpportunityTests
    {
        [Fact]
        public void SearchAddOpenEditAndDeleteAnOpportunity()
        {
            var site = Site.SignedIn();
            var account = Site.Unique("Buyer");
            var other = Site.Unique("Buyer");
            var accountId = site.Add("Account", new { AccountName = account, Industry = "Tech", AccountType = "Customer" }, new { selectedTab = "0", AccountName1 = account });
            var otherId = site.Add("Account", new { AccountName = other, Industry = "Tech", AccountType = "Customer" }, new { selectedTab = "0", AccountName1 = other });
            var name = Site.Unique("Deal");
            var id = site.Add("Opportunity", new
            {
                OpportunityName = name, AccountId = accountId, CurrencyId = "-99", Amount = 1000, AmountUSD = 1000,
                CloseDate = "2027-03-01", SalesStage = "Prospecting", AssignedTo = "1"
            }, new { selectedTab = "0", OpportunityName1 = name });

            var row = site.Post("Opportunity/GetList", new { selectedTab = "1", OpportunityName2 = name, AccountName2 = account, CloseDate = "2027-03-01", AssignedTo = "1" }).Single();
            Assert.Equal(account, (string)row["AccountName"]);
            Assert.Empty(site.Post("Opportunity/GetList", new { selectedTab = "1", OpportunityName2 = name, CloseDate = "2027-03-02" }));

            var item = site.Post("Opportunity/GetItem", new { id });
            Assert.Equal(accountId, (string)item["AccountId"]);
            Assert.Equal(1000, (double)item["Amount"]);

            item["AccountId"] = otherId;
            item["Amount"] = 2500;
            Assert.True((bool)site.Post("Opportunity/Update", item));
            item = site.Post("Opportunity/GetItem", new { id });
            Assert.Equal(otherId, (string)item["AccountId"]);
            Assert.Equal(2500, (double)item["Amount"]);

            Assert.True((bool)site.Post("Opportunity/Delete", new { id }));
            Assert.Empty(site.Post("Opportunity/GetList", new { selectedTab = "0", OpportunityName1 = name }));
            Assert.Null((string)site.Post("Opportunity/GetItem", new { id })["Id"]);
            Assert.False((bool)site.Post("Opportunity/Update", item));
            Assert.Empty(site.Post("Opportunity/GetList", new { selectedTab = "0", OpportunityName1 = name }));
        }
    }
}
