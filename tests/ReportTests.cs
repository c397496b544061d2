/*
 * Checks that the Account and Contact report endpoints return a PDF listing only the rows a search
 * matches. Each test signs in, adds rows whose names share a unique prefix plus a decoy under
 * another unique name, and requests the report with a criteria object. It then searches the raw
 * PDF text for the names wrapped in parentheses, the form that PDF text strings take.
 */
using System;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Xunit;

namespace NgAspCrm.Tests
{
    public class ReportTests
    {
        private static string Report(Site site, string module, object search)
        {
            // The search goes out as JSON, then UTF-8 bytes, Base64 and URL escaping in the id
            // query value; a null search sends an empty id.
            var id = search == null ? "" : Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(search))));
            var response = site.Get(module + "/Report?id=" + id);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
            // Code page 28591 maps each byte to one character, so decoding the binary PDF never
            // fails and its text strings stay searchable.
            return Encoding.GetEncoding(28591).GetString(response.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void AccountReportListsTheAccountsOfTheSearch()
        {
            var site = Site.SignedIn();
            var prefix = Site.Unique("Rpt");
            site.Post("Account/Update", new { AccountName = prefix + "One", Industry = "Tech", AccountType = "Customer", BillingCity = "Rome" });
            site.Post("Account/Update", new { AccountName = prefix + "Two", Industry = "Tech", AccountType = "Customer" });
            site.Post("Account/Update", new { AccountName = Site.Unique("Rpt"), Industry = "Tech", AccountType = "Customer" });

            var pdf = Report(site, "Account", new { selectedTab = "0", AccountName1 = prefix });
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("(" + prefix + "One)", pdf);
            Assert.Contains("(Rome)", pdf);
            Assert.Contains("(" + prefix + "Two)", pdf);
            // Splitting on "(" plus the prefix gives one more piece than there are matches, so
            // exactly 2 matches means the decoy, named by a separate Unique call, was left out.
            Assert.Equal(2, pdf.Split(new[] { "(" + prefix }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ContactReportListsTheContactsOfTheSearch()
        {
            var site = Site.SignedIn();
            var prefix = Site.Unique("Rpt");
            site.Post("Contact/Update", new { FirstName = "Ann", LastName = prefix + "A", Title = "CEO" });
            site.Post("Contact/Update", new { FirstName = "Ben", LastName = Site.Unique("Rpt") });

            var pdf = Report(site, "Contact", new { selectedTab = "0", LastName1 = prefix });
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("(Ann " + prefix + "A)", pdf);
            Assert.Contains("(CEO)", pdf);
            // Ben's last name comes from its own Unique call, so the LastName1 prefix filter must
            // exclude him.
            Assert.DoesNotContain("(Ben ", pdf);
        }

        [Fact]
        public void EmptySearchResultOrMissingCriteriaGiveAnEmptyBody()
        {
            var site = Site.SignedIn();
            // An unmatched search and a null search both still pass Report's 200 and PDF media
            // type checks, yet return an empty body.
            Assert.Equal("", Report(site, "Contact", new { selectedTab = "0", LastName1 = Site.Unique("None") }));
            Assert.Equal("", Report(site, "Account", null));
        }
    }
}
