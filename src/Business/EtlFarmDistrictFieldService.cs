using System;
using System.Threading.Tasks;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendEntities;

namespace GALREVAN.ProductTraceability.ExtendBusiness.EtlFarm
{
    public interface IEtlFarmDistrictFieldService
    {
        Task<ResponseList<EtlFarmDistrictFieldEntity>> SaveAsync(Guid applicationId, RequestUser user);
    }
}
