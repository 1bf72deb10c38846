/*
 * Defines the source rows that the reports are computed from. Every row except District carries
 * the application it belongs to, and the services match on that id.
 */
using System;

namespace S_ERP.Dictionary.Entities.PD
{
    public class District
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}

namespace S_ERP.PIM.Models
{
    public class Product
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
    }
}

namespace GALREVAN.ProductTraceability.ExtendEntities
{
    public class Farm
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Name { get; set; }
        public Guid DistrictId { get; set; }
        /// <summary>
        /// Holds the Id of a ResPartner, which the farm worker report joins on.
        /// </summary>
        public Guid WorkerId { get; set; }
        /// <summary>
        /// Summed per district and per worker in the reports.
        /// </summary>
        public double Area { get; set; }
    }

    public class CraftVillage
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// The craft village report groups on this value within one Type.
        /// </summary>
        public string Classify { get; set; }
        public Guid DistrictId { get; set; }
    }

    public class Cooperative
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Name { get; set; }
        public Guid DistrictId { get; set; }
        /// <summary>
        /// Compared with the caller's user id to find the user's cooperative districts.
        /// </summary>
        public Guid UserId { get; set; }
    }
}

namespace GALREVAN.ResContacts.Models
{
    public class ResPartner
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
        public Guid DistrictId { get; set; }
    }
}
