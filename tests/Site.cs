using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NgAspCrm.Tests
{
    /// <summary>
    /// A browser's view of the site that ./run.sh test started: one cookie jar per instance.
    /// </summary>
    public class Site
    {
        public const string Url = "http://127.0.0.1:8123/";

        /// <summary>
        /// The checkout, found upwards from the test assembly.
        /// </summary>
        public static readonly string Root = FindRoot();
        private readonly HttpClient client;

        public Site()
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
            client = new HttpClient(handler) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };
        }

        public static Site SignedIn(string userName = "admin", string password = "admin")
        {
            var site = new Site();
            Assert.Equal(JTokenType.Object, site.Post("User/Login", new { UserName = userName, Password = password }).Type);
            return site;
        }

        /// <summary>
        /// A name no other test or run uses, so searches find only this test's rows.
        /// </summary>
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public HttpResponseMessage Get(string path)
        {
            return client.GetAsync(path).Result;
        }

        public HttpResponseMessage Send(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body ?? new { }), Encoding.UTF8, "application/json");
            return client.PostAsync(path, content).Result;
        }

        public JToken Post(string path, object body = null)
        {
            var response = Send(path, body);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Adds through Update with no Id, then finds the new row's Id with a basic search.
        /// </summary>
        public string Add(string module, object item, object search)
        {
            Assert.True((bool)Post(module + "/Update", item));
            return (string)Post(module + "/GetList", search).Single()["Id"];
        }

        private static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "run.sh")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        public static string[] Ids(JToken list)
        {
            return list.Select(x => (string)x["Id"]).ToArray();
        }
    }
}
