/*
 * Exposes a single POST report endpoint under the versioned craft-village-districts route, which
 * forwards to an injected district service. The action runs inside the base class's
 * ExecuteFunction, which hands the lambda the current user and an optional application id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Models.Enums;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLCraftVillage;
using System;
using System.Threading.Tasks;
using GALREVAN.ProductTraceability.ExtendBusiness.ETLCraftVillage;

namespace GALREVAN.ProductTraceability.ExtendApis.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{v:apiVersion}/craft-village-districts")]
    [ApiController]
    public class CraftVillageDistrictController : ApiControllerBase
    {
        /// <summary>
        /// Injected once in the constructor and the only dependency the action uses.
        /// </summary>
        private readonly ICraftVillageDistrictService _craftVillageDistrictService;
        public CraftVillageDistrictController(IHttpRequestHelper httpRequestHelper, ILogger<CraftVillageController> logger, 
            ICraftVillageDistrictService craftVillageDistrictService) : base(httpRequestHelper, logger)
        {
            _craftVillageDistrictService = craftVillageDistrictService;
        }

        [HttpPost("report")]
        [ProducesResponseType(typeof(ResponseList<ETLCraftVillageEntity>), StatusCodes.Status200OK)]
        public async Task<IActionResult> SaveAsync()
        {
            return await ExecuteFunction(async (user, applicationId) =>
            {
                // Takes no request input: the service gets the application id, or the user's
                // ApplicationId when that id is null, plus the user itself.
                return await _craftVillageDistrictService.SaveAsync(applicationId ?? user.ApplicationId, user);
            });
        }
    }
}
