using System;
using System.Linq;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using GALREVAN.Framework.Business;

namespace GALREVAN.Framework.ApiUtils.Utils
{
    public interface IHttpRequestHelper
    {
        RequestUser GetRequestUser(HttpContext context);
        Guid? GetApplicationId(HttpContext context);
    }

    /// <summary>
    /// Reads the caller from the bearer token that authentication validated, and the application
    /// id from the query string.
    /// </summary>
    public class HttpRequestHelper : IHttpRequestHelper
    {
        public RequestUser GetRequestUser(HttpContext context)
        {
            var principal = context.User;
            if (principal.Identity == null || !principal.Identity.IsAuthenticated)
            {
                return null;
            }
            Guid.TryParse(principal.FindFirstValue("sub"), out var userId);
            Guid.TryParse(principal.FindFirstValue("applicationId"), out var applicationId);
            return new RequestUser
            {
                UserId = userId,
                ApplicationId = applicationId,
                ListApps = principal.FindAll("apps").Select(x => x.Value).ToList()
            };
        }

        public Guid? GetApplicationId(HttpContext context)
        {
            return Guid.TryParse(context.Request.Query["applicationId"], out var applicationId) ? applicationId : null;
        }
    }
}
