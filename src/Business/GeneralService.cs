/*
 * Keeps the general overview counts. RefreshAsync stores, per application, how many farms, craft
 * villages, cooperatives, partners and products it has. GetAllAync adds up the stored rows of one
 * type across the caller's applications. The general report table also holds other kinds of row,
 * told apart by Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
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
        private readonly ExtendDbContext _context;

        public GeneralService(ExtendDbContext context)
        {
            _context = context;
        }

        public async Task<ResponseList<ETLGeneralEntity>> RefreshAsync(IEnumerable<Guid> apps)
        {
            var rows = new List<ETLGeneralEntity>();
            foreach (var id in apps)
            {
                // Only this application's general rows are deleted, so product-category rows in
                // the same table survive.
                await _context.ETLGenerals.Where(x => x.ApplicationId == id && x.Type == "general").ExecuteDeleteAsync();
                // Gives one row per label, five per application. With the test data, app1 gives
                // farm 2, craft-village 4, cooperative 0, partner 3 and product 2.
                var counts = new Dictionary<string, int>
                {
                    ["farm"] = await _context.Farms.CountAsync(x => x.ApplicationId == id),
                    ["craft-village"] = await _context.CraftVillages.CountAsync(x => x.ApplicationId == id),
                    ["cooperative"] = await _context.Cooperatives.CountAsync(x => x.ApplicationId == id),
                    ["partner"] = await _context.ResPartners.CountAsync(x => x.ApplicationId == id),
                    ["product"] = await _context.Products.CountAsync(x => x.ApplicationId == id)
                };
                rows.AddRange(counts.Select(x =>
                    new ETLGeneralEntity { ApplicationId = id, Type = "general", Label = x.Key, Value = x.Value }));
            }
            _context.ETLGenerals.AddRange(rows);
            await _context.SaveChangesAsync();
            return new ResponseList<ETLGeneralEntity> { Data = rows };
        }

        public async Task<ResponseList<ETLGenteralResponse>> GetAllAync(string type, RequestUser user)
        {
            // Entries of ListApps that are not Guids are dropped. Only when none are left is the
            // token's own application id used instead.
            var apps = user.ListApps.Where(x => Guid.TryParse(x, out _)).Select(Guid.Parse).ToList();
            if (apps.Count == 0)
            {
                apps.Add(user.ApplicationId);
            }
            // Sums each label across the chosen applications. Example: farm 2 in app1 and 1 in
            // app2 gives farm:3.
            var data = _context.ETLGenerals.Where(x => x.Type == type && apps.Contains(x.ApplicationId)).GroupBy(x => x.Label)
                .Select(x => new ETLGenteralResponse { Type = type, Label = x.Key, Value = x.Sum(y => y.Value) });
            return new ResponseList<ETLGenteralResponse> { Data = await data.ToListAsync() };
        }
    }
}
