/*
 * Looks up the districts where the calling user is linked to a cooperative, in a single joined
 * database query.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using S_ERP.Dictionary.Entities.PD;
using GALREVAN.Framework.Business;
using GALREVAN.ProductTraceability.ExtendEntities;

namespace GALREVAN.ProductTraceability.ExtendBusiness.Cooperatives
{
    public interface ICooperativeService
    {
        Task<List<District>> GetDistrictsByRoleAsync(RequestUser user);
    }

    public class CooperativeService : ICooperativeService
    {
        private readonly ExtendDbContext _context;

        public CooperativeService(ExtendDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Distinct returns each district once, even when the user has several cooperatives in it.
        /// No application filter is applied, so cooperatives of every application count. A user
        /// with no cooperative gets an empty list.
        /// </summary>
        public async Task<List<District>> GetDistrictsByRoleAsync(RequestUser user)
        {
            return await (from cooperative in _context.Cooperatives
                join district in _context.Districts on cooperative.DistrictId equals district.Id
                where cooperative.UserId == user.UserId
                select district).Distinct().ToListAsync();
        }
    }
}
