/*
 * Fetches the list, create and item pages of each module and checks that each page renders the
 * expected AngularJS field bindings. Page demands a 200 status before returning the HTML.
 */
using System.Net;
using Xunit;

namespace NgAspCrm.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// The list field is matched as plain text because list pages bind through search or row,
        /// while the edit pages are matched on the full ng-model attribute.
        /// </summary>
        [Theory]
        [InlineData("Account", "search.AccountName2", "item.AccountName")]
        [InlineData("Contact", "search.LastName1", "item.AccountId")]
        [InlineData("Lead", "search.LeadSource2", "item.LastName")]
        [InlineData("Opportunity", "search.CloseDate", "item.AmountUSD")]
        [InlineData("Campaign", "search.EndDate", "item.CampaignType")]
        [InlineData("Currency", "row.ConversionRate", "item.ISO4217")]
        [InlineData("User", "search.IsAdmin", "item.UserName")]
        public void ListAndUpdateTemplatesRenderTheirForms(string module, string listField, string itemField)
        {
            var site = Site.SignedIn();
            Assert.Contains(listField, Page(site, module + "/List"));
            // Create and Item/1 are checked for the same ng-model attribute, so the new and
            // existing item forms must bind the same field.
            Assert.Contains("ng-model=\"" + itemField + "\"", Page(site, module + "/Create"));
            Assert.Contains("ng-model=\"" + itemField + "\"", Page(site, module + "/Item/1"));
        }

        private static string Page(Site site, string path)
        {
            var response = site.Get(path);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return response.Content.ReadAsStringAsync().Result;
        }
    }
}
