/*
 * Base for API controllers that wraps each action. It resolves the caller and answers 401 when
 * there is none. Otherwise it runs the action with the user and the optional applicationId query
 * value. Any exception from the action becomes a logged 500 answer that carries the exception
 * message.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.ApiUtils.Utils;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Models.Enums;

namespace GALREVAN.Framework.ApiUtils.Controllers
{
    public abstract class ApiControllerBase : ControllerBase
    {
        private readonly IHttpRequestHelper _httpRequestHelper;
        private readonly ILogger _logger;

        protected ApiControllerBase(IHttpRequestHelper httpRequestHelper, ILogger logger)
        {
            _httpRequestHelper = httpRequestHelper;
            _logger = logger;
        }

        protected async Task<IActionResult> ExecuteFunction<T>(Func<RequestUser, Guid?, Task<T>> function)
        {
            var user = _httpRequestHelper.GetRequestUser(HttpContext);
            if (user == null)
            {
                return StatusCode(StatusCodes.Status401Unauthorized, new Response { Code = Code.Unauthorized });
            }
            try
            {
                // The action's result is returned as is with status 200, so the action's own
                // response object is the body.
                return Ok(await function(user, _httpRequestHelper.GetApplicationId(HttpContext)));
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.Message);
                return StatusCode(StatusCodes.Status500InternalServerError, new Response { Code = Code.ServerError, Message = ex.Message });
            }
        }
    }
}
