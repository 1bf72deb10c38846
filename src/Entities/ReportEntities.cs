/*
 * Defines the four report tables that the ETL services rewrite from the source tables. Each row
 * belongs to one application and holds precomputed counts or sums for a label, district or worker.
 */
using System;

namespace GALREVAN.ProductTraceability.ExtendEntities.Model.ETLCraftVillage
{
    public class ETLCraftVillageEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Type { get; set; }
        public string Classify { get; set; }
        /// <summary>
        /// Set only on rows of type district. Classification rows leave it null.
        /// </summary>
        public Guid? DistrictId { get; set; }
        public string Label { get; set; }
        public int Value { get; set; }
        public Guid CreatedByUserId { get; set; }
    }
}

namespace GALREVAN.ProductTraceability.ExtendEntities
{
    public class EtlFarmDistrictFieldEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid DistrictId { get; set; }
        public string DistrictName { get; set; }
        public int TotalFarm { get; set; }
        /// <summary>
        /// The sum of the Area of the counted farms.
        /// </summary>
        public double TotalArea { get; set; }
        public Guid CreatedByUserId { get; set; }
    }
}

namespace GALREVAN.ProductTraceability.ExtendEntities.Model.ETLStatisticFarmWorker
{
    public class ETLStatisticFarmWorkerEntity
    {
        /// <summary>
        /// Generated when the row is added. These are the ids that ListAllAsync filters on.
        /// </summary>
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public Guid WorkerId { get; set; }
        public string WorkerName { get; set; }
        public int TotalFarm { get; set; }
        public double TotalArea { get; set; }
    }
}

namespace GALREVAN.ProductTraceability.ExtendEntities.Model.General
{
    public class ETLGeneralEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Holds either a count name such as farm or a product category, depending on Type.
        /// </summary>
        public string Label { get; set; }
        public int Value { get; set; }
    }
}
