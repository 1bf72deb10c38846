using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.ResContacts.Models;

namespace GALREVAN.BaseContact.Business.ResPartners
{
    public interface IResPartnerService
    {
        Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(List<Guid> apps, ResPartnerQueryModel query);
        Task<ResponsePagination<ResPartnerViewModel>> GetAllAsync(Guid applicationId, ResPartnerQueryModel query);
    }
}
