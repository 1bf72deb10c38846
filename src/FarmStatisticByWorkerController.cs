/*
 * Exposes two POST endpoints under the versioned farm-workers route, and both forward to an
 * injected farm worker statistic service through the base class's ExecuteFunction. Each lambda
 * resolves the application as the supplied id or, if that is null, as the user's ApplicationId.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendBusiness.ETLStatisticFarm;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLStatisticFarmWorker;

namespace GALREVAN.ProductTraceability.ExtendApis.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{v:apiVersion}/farm-workers")]
    [ApiController]
    public class FarmStatisticByWorkerController : ApiControllerBase
    {
        /// <summary>
        /// Injected once in the constructor and shared by both actions.
        /// </summary>
        private readonly IETLStatisticFarmWorkerServices _etlStatisticFarmWorkerServices;

        public FarmStatisticByWorkerController(
            IHttpRequestHelper httpRequestHelper, ILogger<FarmStatisticByWorkerController> logger,
            IETLStatisticFarmWorkerServices etlStatisticFarmWorkerServices) : base(httpRequestHelper, logger)
        {
            _etlStatisticFarmWorkerServices = etlStatisticFarmWorkerServices;
        }

        [HttpPost("by-ids/report")]
        [ProducesResponseType(typeof(ResponseList<ETLStatisticFarmWorkerEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> ListAllAsync([FromBody] Guid[] ids)
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Passes the body's Guid array unchanged to the service along with the application
                // id; the user is not passed here.
                return await _etlStatisticFarmWorkerServices.ListAllAsync(applicationId ?? user.ApplicationId, ids);
            });
        }

        [HttpPost("report")]
        [ProducesResponseType(typeof(ResponseList<ETLStatisticFarmWorkerEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> SaveAsync()
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // This save passes only the application id to SaveAsync, not the user, unlike the
                // report actions in the other controllers.
                return await _etlStatisticFarmWorkerServices.SaveAsync(applicationId ?? user.ApplicationId);
            });
        }
    }
}
