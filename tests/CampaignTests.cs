using System.Linq;
using Xunit;

namespace NgAspCrm.Tests
{
    public class CampaignTests
    {
        [Fact]
        public void SearchAddOpenEditDeleteAndPickACampaign()
        {
            var site = Site.SignedIn();
            var name = Site.Unique("Promo");
            var id = site.Add("Campaign", new
            {
                CampaignName = name, Status = "Planning", CampaignType = "Email", StartDate = "2027-03-01", EndDate = "2027-04-30"
            }, new { selectedTab = "0", CampaignName1 = name });

            Assert.Equal(id, (string)site.Post("Campaign/GetList", new { selectedTab = "1", CampaignName2 = name, EndDate = "2027-04-30", Status = "Plan" }).Single()["Id"]);
            Assert.Empty(site.Post("Campaign/GetList", new { selectedTab = "1", CampaignName2 = name, CampaignType = "Radio" }));

            var item = site.Post("Campaign/GetItem", new { id });
            Assert.Equal("Email", (string)item["CampaignType"]);
            item["Status"] = "Active";
            Assert.True((bool)site.Post("Campaign/Update", item));
            Assert.Equal("Active", (string)site.Post("Campaign/GetList", new { selectedTab = "0", CampaignName1 = name }).Single()["Status"]);
            Assert.Contains(id, Site.Ids(site.Post("Campaign/GetSelectCampaignInfo")));

            Assert.True((bool)site.Post("Campaign/Delete", new { id }));
            Assert.Empty(site.Post("Campaign/GetList", new { selectedTab = "0", CampaignName1 = name }));
            Assert.Null((string)site.Post("Campaign/GetItem", new { id })["Id"]);
            Assert.False((bool)site.Post("Campaign/Update", item));
            Assert.Empty(site.Post("Campaign/GetList", new { selectedTab = "0", CampaignName1 = name }));
        }
    }
}
