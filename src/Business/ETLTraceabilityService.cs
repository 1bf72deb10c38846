/*
 * Produces the product-category statistics. RefreshAsync recounts products per category for each
 * given application into the shared general report table. GetAllAync reads them back through the
 * general service, summed over the caller's applications and optionally narrowed to one label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendBusiness.ETLGeneral;
using GALREVAN.ProductTraceability.ExtendEntities;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLTraceability;
using GALREVAN.ProductTraceability.ExtendEntities.Model.General;

namespace GALREVAN.ProductTraceability.ExtendBusiness.ETLTraceability
{
    public interface IETLTraceabilityService
    {
        Task<ResponseList<ETLGeneralEntity>> RefreshAsync(IEnumerable<Guid> apps);
        Task<ResponseList<ETLGenteralResponse>> GetAllAync(ETLTraceabilityQueryModel query, RequestUser user);
    }

    public class ETLTraceabilityService : IETLTraceabilityService
    {
        private readonly ExtendDbContext _context;
        private readonly IGeneralService _generalService;

        public ETLTraceabilityService(ExtendDbContext context, IGeneralService generalService)
        {
            _context = context;
            _generalService = generalService;
        }

        public async Task<ResponseList<ETLGeneralEntity>> RefreshAsync(IEnumerable<Guid> apps)
        {
            var rows = new List<ETLGeneralEntity>();
            // Each application's old category rows are deleted inside the loop, but all new rows
            // are inserted together by the single SaveChangesAsync after it.
            foreach (var id in apps)
            {
                await _context.ETLGenerals.Where(x => x.ApplicationId == id && x.Type == "product-category").ExecuteDeleteAsync();
                rows.AddRange(await _context.Products.Where(x => x.ApplicationId == id).GroupBy(x => x.Category)
                    .Select(x => new ETLGeneralEntity { ApplicationId = id, Type = "product-category", Label = x.Key, Value = x.Count() }).ToListAsync());
            }
            _context.ETLGenerals.AddRange(rows);
            await _context.SaveChangesAsync();
            return new ResponseList<ETLGeneralEntity> { Data = rows };
        }

        public async Task<ResponseList<ETLGenteralResponse>> GetAllAync(ETLTraceabilityQueryModel query, RequestUser user)
        {
            var response = await _generalService.GetAllAync(query.Type, user);
            // The label filter runs in memory after the sums are made, and a null Label keeps
            // every row. Example: fruit counts 1 in app1 and 1 in app2, so a user of both gets
            // fruit:2.
            response.Data = response.Data.Where(x => query.Label == null || x.Label == query.Label).ToList();
            return response;
        }
    }
}
