using System;
using System.Threading.Tasks;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLStatisticFarmWorker;

namespace GALREVAN.ProductTraceability.ExtendBusiness.ETLStatisticFarm
{
    public interface IETLStatisticFarmWorkerServices
    {
        Task<ResponseList<ETLStatisticFarmWorkerEntity>> SaveAsync(Guid applicationId);
        Task<ResponseList<ETLStatisticFarmWorkerEntity>> ListAllAsync(Guid applicationId, Guid[] ids);
    }
}
