/*
 * Rebuilds one application's per-district farm report. Old rows are deleted, and farms are joined
 * to their districts and grouped. One row per district, with farm count, summed area and the
 * creating user, is then stored and returned.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendEntities;

namespace GALREVAN.ProductTraceability.ExtendBusiness.EtlFarm
{
    public interface IEtlFarmDistrictFieldService
    {
        Task<ResponseList<EtlFarmDistrictFieldEntity>> SaveAsync(Guid applicationId, RequestUser user);
    }

    public class EtlFarmDistrictFieldService : IEtlFarmDistrictFieldService
    {
        private readonly ExtendDbContext _context;

        public EtlFarmDistrictFieldService(ExtendDbContext context)
        {
            _context = context;
        }

        public async Task<ResponseList<EtlFarmDistrictFieldEntity>> SaveAsync(Guid applicationId, RequestUser user)
        {
            // Removes all earlier rows of the application, so a repeated save does not add to
            // them.
            await _context.EtlFarmDistrictFields.Where(x => x.ApplicationId == applicationId).ExecuteDeleteAsync();
            // Farms whose district is unknown drop out of the inner join. Example: app1's two
            // North farms of 1.5 and 2 give North with 2 farms and area 3.5, and app2's farm is
            // not counted.
            var rows = await (from farm in _context.Farms
                join district in _context.Districts on farm.DistrictId equals district.Id
                where farm.ApplicationId == applicationId
                group farm by new { district.Id, district.Name } into x
                select new EtlFarmDistrictFieldEntity
                {
                    ApplicationId = applicationId, DistrictId = x.Key.Id, DistrictName = x.Key.Name,
                    TotalFarm = x.Count(), TotalArea = x.Sum(y => y.Area), CreatedByUserId = user.UserId
                }).ToListAsync();
            _context.EtlFarmDistrictFields.AddRange(rows);
            await _context.SaveChangesAsync();
            return new ResponseList<EtlFarmDistrictFieldEntity> { Data = rows };
        }
    }
}
