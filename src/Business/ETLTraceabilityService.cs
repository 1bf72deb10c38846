using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLTraceability;
using GALREVAN.ProductTraceability.ExtendEntities.Model.General;

namespace GALREVAN.ProductTraceability.ExtendBusiness.ETLTraceability
{
    public interface IETLTraceabilityService
    {
        Task<ResponseList<ETLGeneralEntity>> RefreshAsync(IEnumerable<Guid> apps);
        Task<ResponseList<ETLGenteralResponse>> GetAllAync(ETLTraceabilityQueryModel query, RequestUser user);
    }
}
