/*
 * Holds the request filters and response shapes that the report and partner services take and
 * return.
 */
using System;
using System.Collections.Generic;

namespace GALREVAN.ProductTraceability.ExtendEntities.Model.ETLCraftVillage
{
    public class ETLCraftVillageQueryModel
    {
        public string Type { get; set; }
        public string Classify { get; set; }
    }
}

namespace GALREVAN.ProductTraceability.ExtendEntities.Model.General
{
    /// <summary>
    /// Holds one label's Value summed over all of the caller's applications.
    /// </summary>
    public class ETLGenteralResponse
    {
        public string Type { get; set; }
        public string Label { get; set; }
        public int Value { get; set; }
    }
}

namespace GALREVAN.ProductTraceability.ExtendEntities.Model.ETLTraceability
{
    public class ETLTraceabilityQueryModel
    {
        public string Type { get; set; }
        public string Label { get; set; }
    }
}

namespace GALREVAN.ResContacts.Models
{
    public class ResPartnerViewModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
        public Guid DistrictId { get; set; }
    }

    /// <summary>
    /// Every filter is optional: a null Role or ListDistrict means no filter. ListDistrict holds
    /// Guid strings, and paging defaults to page 1 of 20 rows.
    /// </summary>
    public class ResPartnerQueryModel
    {
        public string Role { get; set; }
        public List<string> ListDistrict { get; set; }
        public int CurrentPage { get; set; } = 1;
        public int PageSize { get; set; } = 20;
    }
}
