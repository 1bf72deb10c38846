/*
 * Exposes one POST report endpoint under the versioned farm-districts-fields route, which
 * delegates to an injected farm district field service and wraps the call in the base class's
 * ExecuteFunction.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using S_ERP.Dictionary.Entities.PD;
using S_ERP.PIM.Models;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.ProductTraceability.ExtendBusiness.EtlFarm;
using GALREVAN.ProductTraceability.ExtendEntities;
using System;
using System.Threading.Tasks;

namespace GALREVAN.ProductTraceability.ExtendApis.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{v:apiVersion}/farm-districts-fields")]
    [ApiController]
    public class FarmDistrictFieldReportController : ApiControllerBase
    {
        /// <summary>
        /// Assigned once in the constructor and read by the single action.
        /// </summary>
        private readonly IEtlFarmDistrictFieldService _etlFarmDistrictFieldService;
        public FarmDistrictFieldReportController(
            IHttpRequestHelper httpRequestHelper, ILogger<GeneralStatisticController> logger, IEtlFarmDistrictFieldService etlFarmDistrictFieldService) : base(httpRequestHelper, logger)
        {
            _etlFarmDistrictFieldService = etlFarmDistrictFieldService;
        }


        [HttpPost("report")]
        [ProducesResponseType(typeof(ResponseList<EtlFarmDistrictFieldEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> SaveAsync()
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // No body or query is bound; the service receives the user and the application id
                // supplied by ExecuteFunction, which falls back to the user's ApplicationId when
                // it is null.
                return await _etlFarmDistrictFieldService.SaveAsync(applicationId ?? user.ApplicationId, user);
            });
        }
    }
}
