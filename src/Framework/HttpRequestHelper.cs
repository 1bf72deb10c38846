/*
 * Reads the caller from the validated token claims and the target application from the query
 * string.
 */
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

    public class HttpRequestHelper : IHttpRequestHelper
    {
        public RequestUser GetRequestUser(HttpContext context)
        {
            var user = context.User;
            if (!user.Identity.IsAuthenticated)
            {
                return null;
            }
            // A token may carry several apps claims. All their values are kept as unparsed
            // strings.
            var apps = user.FindAll("apps").Select(x => x.Value).ToList();
            // Guid.Parse throws if the sub or applicationId claim is missing or is not a Guid.
            return new RequestUser
            {
                UserId = Guid.Parse(user.FindFirstValue("sub")), ApplicationId = Guid.Parse(user.FindFirstValue("applicationId")), ListApps = apps
            };
        }

        public Guid? GetApplicationId(HttpContext context)
        {
            // A missing or non-Guid value gives null.
            return Guid.TryParse(context.Request.Query["applicationId"], out var id) ? id : null;
        }
    }
}
