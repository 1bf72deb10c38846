/*
 * Builds and reads a per-worker farm report. SaveAsync replaces an application's rows with the
 * farm count and summed area of each worker. ListAllAsync returns chosen rows of that report by
 * id.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.ProductTraceability.ExtendEntities;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLStatisticFarmWorker;

namespace GALREVAN.ProductTraceability.ExtendBusiness.ETLStatisticFarm
{
    public interface IETLStatisticFarmWorkerServices
    {
        Task<ResponseList<ETLStatisticFarmWorkerEntity>> SaveAsync(Guid applicationId);
        Task<ResponseList<ETLStatisticFarmWorkerEntity>> ListAllAsync(Guid applicationId, Guid[] ids);
    }

    public class ETLStatisticFarmWorkerServices : IETLStatisticFarmWorkerServices
    {
        private readonly ExtendDbContext _context;

        public ETLStatisticFarmWorkerServices(ExtendDbContext context)
        {
            _context = context;
        }

        public async Task<ResponseList<ETLStatisticFarmWorkerEntity>> SaveAsync(Guid applicationId)
        {
            // Deletes every report row of the application, because this report has no type column
            // to narrow the delete.
            await _context.ETLStatisticFarmWorkers.Where(x => x.ApplicationId == applicationId).ExecuteDeleteAsync();
            // Farms join partners through WorkerId, so a farm whose worker is not a known partner
            // is left out. Example: worker A has two app1 farms with areas 1.5 and 2, giving
            // TotalFarm 2 and TotalArea 3.5.
            var rows = await (from farm in _context.Farms
                join worker in _context.ResPartners on farm.WorkerId equals worker.Id
                where farm.ApplicationId == applicationId
                group farm by new { worker.Id, worker.Name } into x
                select new ETLStatisticFarmWorkerEntity
                {
                    ApplicationId = applicationId, WorkerId = x.Key.Id, WorkerName = x.Key.Name,
                    TotalFarm = x.Count(), TotalArea = x.Sum(y => y.Area)
                }).ToListAsync();
            _context.ETLStatisticFarmWorkers.AddRange(rows);
            await _context.SaveChangesAsync();
            return new ResponseList<ETLStatisticFarmWorkerEntity> { Data = rows };
        }

        public async Task<ResponseList<ETLStatisticFarmWorkerEntity>> ListAllAsync(Guid applicationId, Guid[] ids)
        {
            // Ids that belong to another application are ignored, and an empty id array yields an
            // empty list.
            var rows = _context.ETLStatisticFarmWorkers.Where(x => x.ApplicationId == applicationId && ids.Contains(x.Id));
            return new ResponseList<ETLStatisticFarmWorkerEntity> { Data = await rows.ToListAsync() };
        }
    }
}
