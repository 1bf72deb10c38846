/*
 * Exposes three POST endpoints under the versioned craft-villages route, and each one hands its
 * input to an injected craft village ETL service. Every action passes its work as a lambda to the
 * base class's ExecuteFunction, which supplies the current user and an application id. When that
 * id is null, the user's own ApplicationId is used instead. One action passes a classify filter,
 * one passes a type plus the user, and one passes a body query plus the user.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.ProductTraceability.ExtendBusiness.ETLCraftVillage;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLCraftVillage;

namespace GALREVAN.ProductTraceability.ExtendApis.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{v:apiVersion}/craft-villages")]
    [ApiController]
    public class CraftVillageController : ApiControllerBase
    {
        /// <summary>
        /// Set once by the constructor and shared by all three actions; the controller holds no
        /// other state.
        /// </summary>
        private readonly IETLCraftVillageService _etlCraftVillageService;

        public CraftVillageController(
            IHttpRequestHelper httpRequestHelper, ILogger<CraftVillageController> logger,
            IETLCraftVillageService etlCraftVillageService) : base(httpRequestHelper, logger)
        {
            _etlCraftVillageService = etlCraftVillageService;
        }

        [HttpPost("by-classify/report")]
        [ProducesResponseType(typeof(ResponseList<ETLCraftVillageEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ListAllAsync([FromQuery] string classify)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Reads through ListAllAsync with only the resolved application and the classify
                // string; unlike the other two calls, no user is passed.
                return await _etlCraftVillageService.ListAllAsync(applicationId ?? user.ApplicationId,
                    classify);
            });
        }

        [HttpPost("report")]
        [ProducesResponseType(typeof(ResponseList<ETLCraftVillageEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> SaveAsync([FromQuery] string type)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // The type comes from the query string, and the user is forwarded along with the
                // resolved application id.
                return await _etlCraftVillageService.SaveAsync(applicationId ?? user.ApplicationId, type,
                    user);
            });
        }

        [HttpPost("{type}/report")]
        [ProducesResponseType(typeof(ResponseList<ETLCraftVillageEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ListAllAsync([FromBody] ETLCraftVillageQueryModel query)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                return await _etlCraftVillageService.GetAllAsync(applicationId ?? user.ApplicationId,
                    query,
                    user);
            });
        }
    }
}
