/*
 * The caller's identity from token claims; ListApps keeps raw strings that are parsed later.
 */
using System;
using System.Collections.Generic;

namespace GALREVAN.Framework.Business
{
    public class RequestUser
    {
        public Guid UserId { get; set; }
        public Guid ApplicationId { get; set; }
        public List<string> ListApps { get; set; }
    }
}
