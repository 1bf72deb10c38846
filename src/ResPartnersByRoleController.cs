/*
 * Returns a paged, filtered list of partners scoped by the caller's roles. The handler first asks
 * the cooperative service for the districts the user may see. If there are any, it writes their
 * ids into the query model, replacing any district list the client sent. It then queries the
 * partner service, either across the user's app list or for a single application.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading.Tasks;
using GALREVAN.BaseContact.Business.ResPartners;
using GALREVAN.Framework.ApiUtils.Controllers;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendBusiness.Cooperatives;
using GALREVAN.ResContacts.Models;

namespace GALREVAN.ProductTraceability.ExtendApis.Controllers
{
    [ApiVersion("1.0")]
    [Route("v{v:apiVersion}/res-partner/by-roles")]
    [ApiController]
    public class ResPartnersByRoleController : ApiControllerBase
    {
        private readonly ICooperativeService _cooperativeService;
        private readonly IResPartnerService _resPartnerService;
        public ResPartnersByRoleController(ICooperativeService cooperativeService, IHttpRequestHelper httpRequestHelper, IResPartnerService resPartnerService, ILogger<ResPartnersByRoleController> logger) : base(httpRequestHelper, logger)
        {
            _cooperativeService = cooperativeService;
            _resPartnerService = resPartnerService;
        }

        [HttpPost("filter")]
        [ProducesResponseType(typeof(ResponsePagination<ResPartnerViewModel>), StatusCodes.Status200OK)]
        public async Task<IActionResult> GetAll([FromBody] ResPartnerQueryModel queryModel)
        {
            return await ExecuteFunction(async (RequestUser user, Guid? applicationId) =>
            {
                var districts = await _cooperativeService.GetDistrictsByRoleAsync(user);
                if (districts != null && districts.Any())
                {
                    // Ids are stored as strings, so a district with Id 5 becomes "5". When the
                    // lookup returns null or empty, the client's ListDistrict is left as sent.
                    queryModel.ListDistrict = districts.Select(x => x.Id.ToString()).ToList();
                }
                if (user.ListApps != null && user.ListApps.Count > 0)
                {
                    // Invalid Guid strings are skipped silently. If none parse, the partner
                    // service receives an empty list and the single-application path is not taken.
                    var listApp = user.ListApps
                                        .Select(str => Guid.TryParse(str, out var guid) ? (Guid?)guid : null)
                                        .Where(guid => guid.HasValue)
                                        .Select(guid => guid.Value)
                                        .ToList();
                    return await _resPartnerService.GetAllAsync(listApp, queryModel);
                }
                // Without an app list, the request's application id is used, falling back to the
                // user's own.
                return await _resPartnerService.GetAllAsync(applicationId ?? user.ApplicationId, queryModel);
            });

        }
    }
}
