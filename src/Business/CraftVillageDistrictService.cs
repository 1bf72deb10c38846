/*
 * Rebuilds the per-district craft village report for one application. It deletes the old rows,
 * counts the application's villages of every type per district and stores one row per district.
 * These rows share a table with the classification counts and are marked with the type "district".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendEntities;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLCraftVillage;

namespace GALREVAN.ProductTraceability.ExtendBusiness.ETLCraftVillage
{
    public interface ICraftVillageDistrictService
    {
        Task<ResponseList<ETLCraftVillageEntity>> SaveAsync(Guid applicationId, RequestUser user);
    }

    public class CraftVillageDistrictService : ICraftVillageDistrictService
    {
        private readonly ExtendDbContext _context;

        public CraftVillageDistrictService(ExtendDbContext context)
        {
            _context = context;
        }

        public async Task<ResponseList<ETLCraftVillageEntity>> SaveAsync(Guid applicationId, RequestUser user)
        {
            // ExecuteDeleteAsync runs at once in the database, so a repeated save replaces rows
            // rather than adding to them. Only this application's district rows are removed.
            await _context.ETLCraftVillages.Where(x => x.ApplicationId == applicationId && x.Type == "district").ExecuteDeleteAsync();
            // Grouping on both Id and Name keeps two districts with the same name apart. Villages
            // whose district is not found drop out of the inner join. With the seeded test data,
            // app1 has three villages in North and one in South.
            var rows = await (from village in _context.CraftVillages
                join district in _context.Districts on village.DistrictId equals district.Id
                where village.ApplicationId == applicationId
                group village by new { district.Id, district.Name } into x
                select new ETLCraftVillageEntity
                {
                    ApplicationId = applicationId, Type = "district", DistrictId = x.Key.Id,
                    Label = x.Key.Name, Value = x.Count(), CreatedByUserId = user.UserId
                }).ToListAsync();
            _context.ETLCraftVillages.AddRange(rows);
            await _context.SaveChangesAsync();
            return new ResponseList<ETLCraftVillageEntity> { Data = rows };
        }
    }
}
