using System.Linq;
using Xunit;

namespace NgAspCrm.Tests
{
    public class LeadTests
    {
        [Fact]
        public void SearchAddOpenEditAndDeleteALead()
        {
            var site = Site.SignedIn();
            var last = Site.Unique("Lead");
            var id = site.Add("Lead", new
            {
                FirstName = "Leo", LastName = last, AccountName = "Prospect Co", Status = "New", PrimaryCity = "Berlin",
                EmailAddresses = new[] { new { EmailAddress = last + "@lead.example", Primary = true } }
            }, new { selectedTab = "0", LastName1 = last });

            var row = site.Post("Lead/GetList", new { selectedTab = "1", LastName2 = last, City = "Ber", Status = "Ne", AnyEmail = last.ToLower() }).Single();
            Assert.Equal("Prospect Co", (string)row["AccountName"]);
            Assert.Empty(site.Post("Lead/GetList", new { selectedTab = "1", LastName2 = last, City = "Paris" }));

            var item = site.Post("Lead/GetItem", new { id });
            Assert.Equal("Berlin", (string)item["PrimaryCity"]);
            Assert.Equal(last + "@lead.example", (string)item["EmailAddresses"].Single()["EmailAddress"]);

            item["Status"] = "Assigned";
            Assert.True((bool)site.Post("Lead/Update", item));
            Assert.Equal("Assigned", (string)site.Post("Lead/GetItem", new { id })["Status"]);

            Assert.True((bool)site.Post("Lead/Delete", new { id }));
            Assert.Empty(site.Post("Lead/GetList", new { selectedTab = "0", LastName1 = last }));
            Assert.Null((string)site.Post("Lead/GetItem", new { id })["Id"]);
        }
    }
}
