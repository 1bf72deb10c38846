using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;
using S_ERP.PIM.Models;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.ProductTraceability.ExtendEntities;
using GALREVAN.ProductTraceability.ExtendEntities.Model.General;

namespace GALREVAN.ProductTraceability.ExtendApis.Tests
{
    public class GeneralStatisticTests : IClassFixture<ApiFixture>
    {
        private readonly ApiFixture _api;
        private readonly Guid _app1 = Guid.NewGuid();
        private readonly Guid _app2 = Guid.NewGuid();

        public GeneralStatisticTests(ApiFixture api)
        {
            _api = api;
            _api.Seed(new Farm { ApplicationId = _app1 }, new Farm { ApplicationId = _app1 },
                new Farm { ApplicationId = _app2 }, new Product { ApplicationId = _app2 });
        }

        [Fact]
        public async Task RefreshThenGetSumsCountsOfTheUsersApplications()
        {
            var client = _api.Client(Guid.NewGuid(), _app1, _app1.ToString(), _app2.ToString());
            var refreshed = await ApiFixture.ReadAsync<ResponseList<ETLGeneralEntity>>(
                client.GetAsync("v1/general/refresh-data"));
            Assert.Equal(10, refreshed.Data.Count);
            await client.GetAsync("v1/general/refresh-data");

            var general = await ApiFixture.ReadAsync<ResponseList<ETLGenteralResponse>>(
                client.GetAsync("v1/general?type=general"));
            var values = general.Data.ToDictionary(x => x.Label, x => x.Value);
            Assert.Equal(3, values["farm"]);
            Assert.Equal(1, values["product"]);
            Assert.Equal(0, values["partner"]);
            Assert.Equal(5, values.Count);
        }

        [Fact]
        public async Task RefreshDropsBadAppsAndOtherwisePrefersTheRequestsApplication()
        {
            var withBadEntry = await ApiFixture.ReadAsync<ResponseList<ETLGeneralEntity>>(
                _api.Client(Guid.NewGuid(), _app2, _app1.ToString(), "not-a-guid").GetAsync("v1/general/refresh-data"));
            Assert.All(withBadEntry.Data, x => Assert.Equal(_app1, x.ApplicationId));
            Assert.Equal(2, withBadEntry.Data.Single(x => x.Label == "farm").Value);

            var withoutApps = await ApiFixture.ReadAsync<ResponseList<ETLGeneralEntity>>(
                _api.Client(Guid.NewGuid(), _app1).GetAsync($"v1/general/refresh-data?applicationId={_app2}"));
            Assert.All(withoutApps.Data, x => Assert.Equal(_app2, x.ApplicationId));
            Assert.Equal(1, withoutApps.Data.Single(x => x.Label == "farm").Value);
        }

        [Fact]
        public async Task RequestWithoutTokenIsUnauthorized()
        {
            var client = _api.Client(Guid.NewGuid(), _app1);
            client.DefaultRequestHeaders.Authorization = null;
            var response = await client.GetAsync("v1/general?type=general");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }
    }
}
