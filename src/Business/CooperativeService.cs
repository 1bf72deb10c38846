using System.Collections.Generic;
using System.Threading.Tasks;
using S_ERP.Dictionary.Entities.PD;
using GALREVAN.Framework.Business;

namespace GALREVAN.ProductTraceability.ExtendBusiness.Cooperatives
{
    public interface ICooperativeService
    {
        Task<List<District>> GetDistrictsByRoleAsync(RequestUser user);
    }
}
