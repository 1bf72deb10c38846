/*
 * Runs the API in memory against a fresh SQLite file, seeds source rows, and checks answers over
 * HTTP with tokens signed by the app's own key. Most cases send several requests in order and
 * compare chosen fields of the last answer. Refresh and report calls are therefore checked through
 * the rows they write and then read back. xUnit makes a new instance per test, so each test gets
 * its own host, folder and data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Xunit;
using S_ERP.Dictionary.Entities.PD;
using S_ERP.PIM.Models;
using GALREVAN.ProductTraceability.ExtendEntities;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLStatisticFarmWorker;
using GALREVAN.ResContacts.Models;

namespace GALREVAN.ProductTraceability.ExtendApis.Tests
{
    public class ControllerTests : IDisposable
    {
        private readonly Guid _app1 = Guid.NewGuid();
        private readonly Guid _app2 = Guid.NewGuid();
        private readonly Guid _userId = Guid.NewGuid();
        private readonly Guid _north = Guid.NewGuid();
        private readonly Guid _south = Guid.NewGuid();
        private readonly string _directory = Directory.CreateTempSubdirectory().FullName;
        private readonly WebApplicationFactory<Program> _factory;

        public ControllerTests()
        {
            // Points the app at a database file in this test's temporary folder. Program creates
            // the schema at startup.
            _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
                builder.UseSetting("ConnectionStrings:Default", $"Data Source={_directory}/extend.db"));
            // The worker gets an explicit Id because the farms refer to it. The other rows get
            // their keys when they are saved.
            var worker = new ResPartner { Id = Guid.NewGuid(), ApplicationId = _app1, Name = "A", Role = "r", DistrictId = _north };
            // Seed data: app1 has partners A, B and C, two North farms, four villages and two
            // products. app2 has partner D, one farm, one village and one product. There are no
            // cooperatives.
            Seed(new District { Id = _north, Name = "North" }, new District { Id = _south, Name = "South" }, worker,
                new ResPartner { ApplicationId = _app1, Name = "B", Role = "r", DistrictId = _south },
                new ResPartner { ApplicationId = _app1, Name = "C", Role = "s", DistrictId = _north },
                new ResPartner { ApplicationId = _app2, Name = "D", Role = "r", DistrictId = _north },
                new Farm { ApplicationId = _app1, DistrictId = _north, WorkerId = worker.Id, Area = 1.5 },
                new Farm { ApplicationId = _app1, DistrictId = _north, WorkerId = worker.Id, Area = 2 },
                new Farm { ApplicationId = _app2, DistrictId = _north, WorkerId = worker.Id, Area = 4 },
                Village(_app1, "t", "a", _north), Village(_app1, "t", "a", _south), Village(_app1, "t", "b", _north),
                Village(_app1, "u", "b", _north), Village(_app2, "t", "a", _north),
                new Product { ApplicationId = _app1, Category = "fruit" }, new Product { ApplicationId = _app1, Category = "tea" },
                new Product { ApplicationId = _app2, Category = "fruit" });
        }

        private static CraftVillage Village(Guid app, string type, string classify, Guid district)
        {
            return new CraftVillage { ApplicationId = app, Type = type, Classify = classify, DistrictId = district };
        }

        private void Seed(params object[] rows)
        {
            using var scope = _factory.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<ExtendDbContext>();
            context.AddRange(rows);
            context.SaveChanges();
        }

        private HttpClient Client(Guid applicationId, params object[] apps)
        {
            // Signs with the same configured key that the app validates tokens against.
            var key = Encoding.UTF8.GetBytes(_factory.Services.GetRequiredService<IConfiguration>()["Jwt:Key"]);
            var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Claims = new Dictionary<string, object> { ["sub"] = _userId, ["applicationId"] = applicationId, ["apps"] = apps },
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(key), SecurityAlgorithms.HmacSha256)
            });
            var client = _factory.CreateClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            return client;
        }

        // The named fields of the answer's rows, sorted; a page starts with its total.
        private static async Task<string> RowsAsync(Task<HttpResponseMessage> request, params string[] names)
        {
            // EnsureSuccessStatusCode makes a failed answer throw. Property names are camelCase,
            // as the app serializes them.
            var data = (await (await request).EnsureSuccessStatusCode().Content.ReadFromJsonAsync<JsonElement>()).GetProperty("data");
            // A list answer has data as an array. A page answer has an object whose rows sit under
            // content.
            var page = data.ValueKind == JsonValueKind.Array ? "" : data.GetProperty("totalRecords") + ": ";
            var rows = page == "" ? data : data.GetProperty("content");
            // Sorting the rows makes the comparison independent of row order.
            return page + string.Join(" ", rows.EnumerateArray().Select(x => string.Join(":", names.Select(n => x.GetProperty(n)))).Order());
        }

        // Runs the requests ("GET url" or "POST url body") as a user of the first app allowed the others, and compares
        // fields of the last answer's rows; {0} to {4}: app1, app2, user, north, south.
        [Theory]
        [InlineData("{0} {0} {1}", "GET v1/general/refresh-data|GET v1/general/refresh-data|GET v1/general?type=general",
            "label:value", "cooperative:0 craft-village:5 farm:3 partner:4 product:3")]
        [InlineData("{1} {0} bad", "GET v1/general/refresh-data", "value", "0 2 2 3 4")]
        [InlineData("{0}", "GET v1/general/refresh-data?applicationId={1}", "value", "0 1 1 1 1")]
        [InlineData("{0} {0} {1}", "GET v1/traceability-statistic/refresh-data|GET v1/traceability-statistic?type=product-category&filter={{\"Label\":\"fruit\"}}",
            "label:value", "fruit:2")]
        [InlineData("{0}", "POST api/v1/craft-villages/report?type=t|POST api/v1/craft-villages/report?type=t|POST api/v1/craft-villages/report?type=t&applicationId={1}|POST api/v1/craft-villages/by-classify/report?classify=a",
            "type:label:value:createdByUserId", "t:a:2:{2}")]
        [InlineData("{0}", "POST api/v1/craft-villages/report?type=t|POST api/v1/craft-villages/report?type=u|POST api/v1/craft-villages/x/report {{\"Type\":\"t\",\"Classify\":\"b\"}}",
            "type:classify:value", "t:b:1")]
        [InlineData("{0}", "POST api/v1/craft-village-districts/report", "label:value:districtId", "North:3:{3} South:1:{4}")]
        [InlineData("{0}", "POST api/v1/farm-districts-fields/report", "districtName:totalFarm:totalArea:createdByUserId", "North:2:3.5:{2}")]
        [InlineData("{0}", "POST api/v1/farm-workers/report", "workerName:totalFarm:totalArea", "A:2:3.5")]
        [InlineData("{0} {0} {1}", "POST v1/res-partner/by-roles/filter {{\"Role\":\"r\",\"ListDistrict\":[\"{3}\"],\"CurrentPage\":2,\"PageSize\":1}}",
            "name", "2: D")]
        public async Task JobAnswersRowsComputedFromTheSourceRows(string apps, string requests, string names, string expected)
        {
            // The index order of these values is what {0} to {4} in the data rows refer to.
            object[] values = { _app1, _app2, _userId, _north, _south };
            // The first id becomes the applicationId claim and the rest become apps claims. In the
            // "{1} {0} bad" case the answer holds app1's counts alone, 0 2 2 3 4, because bad is
            // not a Guid and app2 appears only in the applicationId claim.
            var ids = string.Format(apps, values).Split(' ');
            var client = Client(Guid.Parse(ids[0]), ids.Skip(1).ToArray());
            Task<HttpResponseMessage> response = null;
            // Each request is split into method, url and optional body on the first two spaces.
            // The requests run one after another, so later ones see earlier writes. In the craft
            // village case, app1's t:a row shows count 2 once even though it was saved twice, and
            // app2's row is absent.
            foreach (var request in string.Format(requests, values).Split('|').Select(x => x.Split(' ', 3)))
            {
                // GET requests ignore the body. Posts without a body send an empty JSON object.
                var body = new StringContent(request.ElementAtOrDefault(2) ?? "{}", Encoding.UTF8, "application/json");
                await (response = request[0] == "GET" ? client.GetAsync(request[1]) : client.PostAsync(request[1], body));
            }
            // Worked cases: fruit:2 sums one fruit product in each app. North:2:3.5 and A:2:3.5
            // come from app1's farms of 1.5 and 2. The partner page finds A and D with role r in
            // North across both apps, so page 2 of size 1 is D, with a total of 2.
            Assert.Equal(string.Format(expected, values), await RowsAsync(response, names.Split(':')));
        }

        [Fact]
        public async Task NoTokenAnswersUnauthorizedAndAFilterThatIsNotJsonServerError()
        {
            // A client with no token must get 401.
            var unauthorized = await _factory.CreateClient().GetAsync("v1/general?type=general");
            Assert.Equal(HttpStatusCode.Unauthorized, unauthorized.StatusCode);
            // A filter value that is not JSON must fail with 500 and the exception message inside
            // the response envelope.
            var failed = await Client(_app1).GetAsync("v1/traceability-statistic?type=product-category&filter=nope");
            Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
            Assert.StartsWith("{\"code\":500,\"message\":\"'nope' is", await failed.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task ByIdsReturnsOnlyThePostedRowsOfTheApplication()
        {
            // Ids are assigned when Seed saves the rows. rows[1] belongs to app2, so of the two
            // posted ids only rows[0] comes back.
            ETLStatisticFarmWorkerEntity[] rows = { new() { ApplicationId = _app1 }, new() { ApplicationId = _app2 }, new() { ApplicationId = _app1 } };
            Seed(rows);
            var answer = Client(_app1).PostAsJsonAsync("api/v1/farm-workers/by-ids/report", rows.Take(2).Select(x => x.Id));
            Assert.Equal($"{rows[0].Id}", await RowsAsync(answer, "id"));
        }

        [Fact]
        public async Task CooperativeUserGetsOnlyItsDistrictsWhateverTheBodySent()
        {
            // The only cooperative puts this user in North, while the body asks for South. The
            // expected answer, 2: A C, is the two app1 partners in North of any role, so the
            // body's district list does not decide the result.
            Seed(new Cooperative { ApplicationId = _app1, DistrictId = _north, UserId = _userId });
            var rows = Client(_app1).PostAsJsonAsync("v1/res-partner/by-roles/filter", new { ListDistrict = new[] { _south } });
            Assert.Equal("2: A C", await RowsAsync(rows, "name"));
        }

        public void Dispose()
        {
            _factory.Dispose();
            Directory.Delete(_directory, true);
        }
    }
}
