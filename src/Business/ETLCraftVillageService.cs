/*
 * Keeps and reads the per-classification craft village report. SaveAsync rebuilds the counts for
 * one application and one village type. ListAllAsync and GetAllAsync only read stored rows, so
 * they show what the last save wrote. The rows share a table with the per-district report and are
 * told apart by the Type column.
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
    public interface IETLCraftVillageService
    {
        Task<ResponseList<ETLCraftVillageEntity>> SaveAsync(Guid applicationId, string type, RequestUser user);
        Task<ResponseList<ETLCraftVillageEntity>> ListAllAsync(Guid applicationId, string classify);
        Task<ResponseList<ETLCraftVillageEntity>> GetAllAsync(Guid applicationId, ETLCraftVillageQueryModel query, RequestUser user);
    }

    public class ETLCraftVillageService : IETLCraftVillageService
    {
        private readonly ExtendDbContext _context;

        public ETLCraftVillageService(ExtendDbContext context)
        {
            _context = context;
        }

        public async Task<ResponseList<ETLCraftVillageEntity>> SaveAsync(Guid applicationId, string type, RequestUser user)
        {
            // Only this application's rows of the same type are deleted first. Saving type t twice
            // therefore leaves one row per classification, and rows of other types stay.
            await _context.ETLCraftVillages.Where(x => x.ApplicationId == applicationId && x.Type == type).ExecuteDeleteAsync();
            // Counts villages per classification. Label repeats the classification and DistrictId
            // stays null. Example: app1 has two t villages classified a and one classified b,
            // which gives a:2 and b:1.
            var rows = await _context.CraftVillages.Where(x => x.ApplicationId == applicationId && x.Type == type).GroupBy(x => x.Classify)
                .Select(x => new ETLCraftVillageEntity
                {
                    ApplicationId = applicationId, Type = type, Classify = x.Key, Label = x.Key, Value = x.Count(), CreatedByUserId = user.UserId
                }).ToListAsync();
            _context.ETLCraftVillages.AddRange(rows);
            await _context.SaveChangesAsync();
            return new ResponseList<ETLCraftVillageEntity> { Data = rows };
        }

        public async Task<ResponseList<ETLCraftVillageEntity>> ListAllAsync(Guid applicationId, string classify)
        {
            // Matches on classification only, so rows of every type with that classification come
            // back.
            var rows = await _context.ETLCraftVillages.Where(x => x.ApplicationId == applicationId && x.Classify == classify).ToListAsync();
            return new ResponseList<ETLCraftVillageEntity> { Data = rows };
        }

        public async Task<ResponseList<ETLCraftVillageEntity>> GetAllAsync(Guid applicationId, ETLCraftVillageQueryModel query, RequestUser user)
        {
            // A null Type or Classify in the query drops that condition, so an empty query returns
            // all of the application's rows.
            var rows = await _context.ETLCraftVillages.Where(x => x.ApplicationId == applicationId
                && (query.Type == null || x.Type == query.Type) && (query.Classify == null || x.Classify == query.Classify)).ToListAsync();
            return new ResponseList<ETLCraftVillageEntity> { Data = rows };
        }
    }
}
