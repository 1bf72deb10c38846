using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
using GALREVAN.Framework.Models.Enums;
using GALREVAN.ProductTraceability.ExtendEntities;
using GALREVAN.ProductTraceability.ExtendEntities.Model.General;

namespace GALREVAN.ProductTraceability.ExtendBusiness.ETLGeneral
{
    public interface IGeneralService
    {
        Task<ResponseList<ETLGeneralEntity>> RefreshAsync(IEnumerable<Guid> apps);
        Task<ResponseList<ETLGenteralResponse>> GetAllAync(string type, RequestUser user);
    }

    public class GeneralService : IGeneralService
    {
        private const string GeneralType = "general";
        private readonly ExtendDbContext _context;

        public GeneralService(ExtendDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Replaces each application's general rows with its counts of farms, craft villages,
        /// cooperatives, partners and products.
        /// </summary>
        public async Task<ResponseList<ETLGeneralEntity>> RefreshAsync(IEnumerable<Guid> apps)
        {
            var rows = new List<ETLGeneralEntity>();
            foreach (var applicationId in apps)
            {
                await _context.ETLGenerals.Where(x => x.ApplicationId == applicationId && x.Type == GeneralType)
                    .ExecuteDeleteAsync();
                var counts = new Dictionary<string, int>
                {
                    ["farm"] = await _context.Farms.CountAsync(x => x.ApplicationId == applicationId),
                    ["craft-village"] = await _context.CraftVillages.CountAsync(x => x.ApplicationId == applicationId),
                    ["cooperative"] = await _context.Cooperatives.CountAsync(x => x.ApplicationId == applicationId),
                    ["partner"] = await _context.ResPartners.CountAsync(x => x.ApplicationId == applicationId),
                    ["product"] = await _context.Products.CountAsync(x => x.ApplicationId == applicationId)
                };
                rows.AddRange(counts.Select(x => new ETLGeneralEntity
                {
                    ApplicationId = applicationId, Type = GeneralType, Label = x.Key, Value = x.Value
                }));
            }
            _context.ETLGenerals.AddRange(rows);
            await _context.SaveChangesAsync();
            return new ResponseList<ETLGeneralEntity> { Code = Code.Success, Data = rows };
        }

        /// <summary>
        /// Sums the rows of the type per label over the user's applications: the valid ids of
        /// ListApps, else the user's own application.
        /// </summary>
        public async Task<ResponseList<ETLGenteralResponse>> GetAllAync(string type, RequestUser user)
        {
            var apps = new List<Guid>();
            foreach (var app in user.ListApps)
            {
                if (Guid.TryParse(app, out var applicationId))
                {
                    apps.Add(applicationId);
                }
            }
            if (apps.Count == 0)
            {
                apps.Add(user.ApplicationId);
            }
            var data = await _context.ETLGenerals
                .Where(x => x.Type == type && apps.Contains(x.ApplicationId))
                .GroupBy(x => x.Label)
                .Select(x => new ETLGenteralResponse { Type = type, Label = x.Key, Value = x.Sum(y => y.Value) })
                .ToListAsync();
            return new ResponseList<ETLGenteralResponse> { Code = Code.Success, Data = data };
        }
    }
}
