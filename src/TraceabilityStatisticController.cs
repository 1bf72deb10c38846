/*
 * Serves traceability statistics through two endpoints that delegate to the injected ETL
 * traceability service. The read endpoint builds a query model from a JSON filter string plus a
 * separate type parameter, both taken from the query string, and passes it with the calling user
 * to the service. The refresh endpoint targets the user's app list when present, and otherwise one
 * application id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendBusiness.ETLTraceability;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLTraceability;
using GALREVAN.ProductTraceability.ExtendEntities.Model.General;

namespace GALREVAN.ProductTraceability.ExtendApis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{v:apiVersion}/traceability-statistic")]
    [ApiController]
    public class TraceabilityStatisticController : ApiControllerBase
    {
        private readonly IETLTraceabilityService _eTLTraceabilityService;

        public TraceabilityStatisticController(IETLTraceabilityService eTLTraceabilityService, IHttpRequestHelper httpRequestHelper, ILogger<TraceabilityStatisticController> logger) : base(httpRequestHelper, logger)
        {
            _eTLTraceabilityService = eTLTraceabilityService;
        }

        [HttpGet]
        [ProducesResponseType(typeof(ResponseObject<ETLGenteralResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsync([FromQuery] string type, [FromQuery] string filter = "{ }")
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                // Default serializer options are used, so JSON property names must match the
                // model's property names exactly in case. Malformed JSON makes Deserialize throw a
                // JsonException.
                var queryModel = JsonSerializer.Deserialize<ETLTraceabilityQueryModel>(filter);
                // The type query parameter overwrites any Type given inside the filter JSON.
                queryModel.Type = type;
                return await _eTLTraceabilityService.GetAllAync(queryModel,user);
            });
        }
        [HttpGet("refresh-data")]
        [ProducesResponseType(typeof(ResponseObject<ETLGenteralResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> RefreshAsync()
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                if (user.ListApps != null && user.ListApps.Any())
                {
                    // Non-Guid entries are dropped. If none parse, an empty list is refreshed
                    // instead of falling back to a single id.
                    var listApp = user.ListApps
                                        .Select(str => Guid.TryParse(str, out var guid) ? (Guid?)guid : null)
                                        .Where(guid => guid.HasValue)
                                        .Select(guid => guid.Value)
                                        .ToList();
                    return await _eTLTraceabilityService.RefreshAsync(listApp);
                }
                // The request's application id takes precedence over the user's own.
                return await _eTLTraceabilityService.RefreshAsync(new[] { applicationId ?? user.ApplicationId });
            });
        }

    }
}
