/*
 * Exercises the User endpoints end to end through Site sessions: adding, searching, editing,
 * changing passwords and the OnlyMyItems filter. AddUser creates a non-admin user through the
 * admin session and returns its Id, found by last name. CanSignIn opens a fresh Site for each
 * attempt, so no login reuses another session's cookies. A login counts as successful only when
 * the response is a JSON object.
 */
using System.Linq;
using Xunit;

namespace NgAspCrm.Tests
{
    public class UserTests
    {
        private static string AddUser(Site admin, string userName, string password)
        {
            // The password travels in UserHash. The LastName1 search must match exactly one row,
            // or the Single call inside Add fails.
            return admin.Add("User", new
            {
                UserName = userName, UserHash = password, FirstName = "Bob", LastName = userName, Department = "Sales", UserStatus = "Active", IsAdmin = false,
                EmailAddresses = new[] { new { EmailAddress = userName + "@crm.example", Primary = true } }
            }, new { selectedTab = "0", LastName1 = userName });
        }

        private static bool CanSignIn(string userName, string password)
        {
            return new Site().Post("User/Login", new { UserName = userName, Password = password }).Type == Newtonsoft.Json.Linq.JTokenType.Object;
        }

        [Fact]
        public void SearchAddOpenEditAndPickAUser()
        {
            var admin = Site.SignedIn();
            var name = Site.Unique("bob");
            var id = AddUser(admin, name, "secret");

            // Tab 1 combines the user name, a partial email and a partial department, and all must
            // match the single new row, which also carries the primary email.
            var row = admin.Post("User/GetList", new { selectedTab = "1", UserName = name, AnyEmail = name + "@", Department2 = "Sal" }).Single();
            Assert.Equal(name + "@crm.example", (string)row["EmailAddress"]);
            Assert.DoesNotContain(id, Site.Ids(admin.Post("User/GetList", new { selectedTab = "1", IsAdmin = "True" })));

            var item = admin.Post("User/GetItem", new { id });
            Assert.Equal("Sales", (string)item["Department"]);
            // No hash comes back here, yet posting this item to Update below leaves the password
            // working, as the CanSignIn check confirms.
            Assert.Null((string)item["UserHash"]);
            item["Title"] = "Manager";
            Assert.True((bool)admin.Post("User/Update", item));
            Assert.Equal("Manager", (string)admin.Post("User/GetItem", new { id })["Title"]);
            Assert.True(CanSignIn(name, "secret"));
            Assert.Contains(id, Site.Ids(admin.Post("User/GetSelectUserInfo")));
            // An Id that matches no row makes Update return false.
            item["Id"] = Site.Unique("nobody");
            Assert.False((bool)admin.Post("User/Update", item));
        }

        [Fact]
        public void PasswordChangesNeedTheOldPasswordUnlessAnAdminAsks()
        {
            var admin = Site.SignedIn();
            var name = Site.Unique("pat");
            var id = AddUser(admin, name, "first");

            var user = Site.SignedIn(name, "first");
            // The response is not checked; only the later failed sign-in shows that a wrong old
            // password left the password unchanged.
            user.Post("User/ChangePassword", new { id, oldPsw = "wrong", newPsw = "never" });
            Assert.False(CanSignIn(name, "never"));
            user.Post("User/ChangePassword", new { id, oldPsw = "first", newPsw = "second" });
            Assert.False(CanSignIn(name, "first"));
            Assert.True(CanSignIn(name, "second"));

            // The admin's request leaves out oldPsw and the change still takes effect.
            admin.Post("User/ChangePassword", new { id, newPsw = "third" });
            Assert.True(CanSignIn(name, "third"));
        }

        [Fact]
        public void OnlyMyItemsKeepsTheSignedInUsersRows()
        {
            var admin = Site.SignedIn();
            var name = Site.Unique("own");
            var id = AddUser(admin, name, "pw");
            var mine = Site.Unique("Mine");
            // Both leads share the unique prefix, so only these two match; one is assigned to Id 1
            // and one to the new user.
            admin.Post("Lead/Update", new { LastName = mine + "Admin", AssignedTo = "1" });
            admin.Post("Lead/Update", new { LastName = mine + "User", AssignedTo = id });

            var leads = Site.SignedIn(name, "pw").Post("Lead/GetList", new { selectedTab = "0", LastName1 = mine, OnlyMyItems = "True" });
            // With OnlyMyItems on, the new user sees only its own lead; with it off, the admin's
            // search returns both.
            Assert.Equal(mine + "User", ((string)leads.Single()["FullName"]).Trim());
            Assert.Equal(2, admin.Post("Lead/GetList", new { selectedTab = "0", LastName1 = mine, OnlyMyItems = "False" }).Count());
        }
    }
}
