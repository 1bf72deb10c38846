/*
 * Pages through contact partners of one or more applications, ordered by name and optionally
 * filtered by role and district. The single-application overload wraps its id in a list and calls
 * the multi-application one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.ProductTraceability.ExtendEntities;
using GALREVAN.ResContacts.Models;

namespace GALREVAN.BaseContact.Business.ResPartners
{
    public interface IResPartnerService
    {
        Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(List<Guid> apps, ResPartnerQueryModel query);
        Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(Guid applicationId, ResPartnerQueryModel query);
    }

    public class ResPartnerService : IResPartnerService
    {
        private readonly ExtendDbContext _context;

        public ResPartnerService(ExtendDbContext context)
        {
            _context = context;
        }

        public async Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(List<Guid> apps, ResPartnerQueryModel query)
        {
            var partners = _context.ResPartners.Where(x => apps.Contains(x.ApplicationId) && (query.Role == null || x.Role == query.Role));
            // A null or empty district list means no district filter. Each entry must parse as a
            // Guid, or Guid.Parse throws.
            if (query.ListDistrict != null && query.ListDistrict.Count > 0)
            {
                var districts = query.ListDistrict.Select(Guid.Parse).ToList();
                partners = partners.Where(x => districts.Contains(x.DistrictId));
            }
            // Page numbers start at 1, so CurrentPage 2 with PageSize 1 skips one row and takes
            // the next. The total below counts the filtered query without paging, so two matches
            // give TotalRecords 2 even when only one is shown.
            var content = await partners.OrderBy(x => x.Name).Skip((query.CurrentPage - 1) * query.PageSize).Take(query.PageSize)
                .Select(x => new ResPartnerViewModel { Id = x.Id, Name = x.Name, Role = x.Role, DistrictId = x.DistrictId }).ToListAsync();
            var page = new Pagination<ResPartnerViewModel>
            {
                Content = content, TotalRecords = await partners.CountAsync(), CurrentPage = query.CurrentPage, PageSize = query.PageSize
            };
            return new ResponsePagination<ResPartnerViewModel> { Data = page };
        }

        public async Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(Guid applicationId, ResPartnerQueryModel query)
        {
            return await GetAllAsync(new List<Guid> { applicationId }, query);
        }
    }
}
