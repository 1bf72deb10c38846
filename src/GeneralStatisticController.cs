/*
 * Serves general statistics through two endpoints that only delegate to the injected general
 * service: one reads data for a requested type, and the other refreshes it. Each runs inside the
 * base ExecuteFunction, which passes the lambda the calling user and an optional application id.
 * The refresh endpoint uses these to pick which applications to update.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendBusiness.ETLGeneral;
using GALREVAN.ProductTraceability.ExtendEntities.Model.General;

namespace GALREVAN.ProductTraceability.ExtendApis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{v:apiVersion}/general")]
    [ApiController]
    public class GeneralStatisticController : ApiControllerBase
    {
        private readonly IGeneralService _generalService;

        public GeneralStatisticController(IHttpRequestHelper httpRequestHelper, IGeneralService generalService, ILogger<GeneralStatisticController> logger) : base(httpRequestHelper, logger)
        {
            _generalService = generalService;
        }

        [HttpGet]
        [ProducesResponseType(typeof(ResponseObject<ETLGeneralEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAllAsync([FromQuery] string type)
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                // The type string goes to the service unchecked, together with the user, so any
                // filtering by type or by access happens there.
                return await _generalService.GetAllAync(type, user);
            });
        }

        [HttpGet("refresh-data")]
        [ProducesResponseType(typeof(ResponseObject<ETLGenteralResponse>), StatusCodes.Status200OK)]
        public async Task<IActionResult> RefreshAsync()
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                // With an app list, every listed app is refreshed. Otherwise one id is used, and
                // the request's application id wins over the user's own.
                if (user.ListApps != null && user.ListApps.Any())
                {
                    // Entries that fail Guid parsing are dropped, so a list holding only "abc"
                    // yields an empty list and never reaches the single-id fallback.
                    var listApp = user.ListApps
                                        .Select(str => Guid.TryParse(str, out var guid) ? (Guid?)guid : null)
                                        .Where(guid => guid.HasValue)
                                        .Select(guid => guid.Value)
                                        .ToList();
                    return await _generalService.RefreshAsync(listApp);
                }
                return await _generalService.RefreshAsync(new[] { applicationId ?? user.ApplicationId });
            });
        }
    }
}
