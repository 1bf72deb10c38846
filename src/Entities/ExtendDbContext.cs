/*
 * Gives the services one database session over the source tables and the report tables that the
 * ETL services rebuild from them.
 */
using Microsoft.EntityFrameworkCore;
using S_ERP.Dictionary.Entities.PD;
using S_ERP.PIM.Models;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLCraftVillage;
using GALREVAN.ProductTraceability.ExtendEntities.Model.ETLStatisticFarmWorker;
using GALREVAN.ProductTraceability.ExtendEntities.Model.General;
using GALREVAN.ResContacts.Models;

namespace GALREVAN.ProductTraceability.ExtendEntities
{
    public class ExtendDbContext : DbContext
    {
        /// <summary>
        /// Program registers this context with SQLite and builds the schema from these sets with
        /// EnsureCreated. That call does nothing on an existing database, so a new set becomes a
        /// table only in a newly created one.
        /// </summary>
        public ExtendDbContext(DbContextOptions<ExtendDbContext> options) : base(options)
        {
        }

        public DbSet<District> Districts { get; set; }
        public DbSet<Product> Products { get; set; }
        public DbSet<Farm> Farms { get; set; }
        public DbSet<CraftVillage> CraftVillages { get; set; }
        public DbSet<Cooperative> Cooperatives { get; set; }
        public DbSet<ResPartner> ResPartners { get; set; }
        public DbSet<ETLCraftVillageEntity> ETLCraftVillages { get; set; }
        public DbSet<EtlFarmDistrictFieldEntity> EtlFarmDistrictFields { get; set; }
        public DbSet<ETLStatisticFarmWorkerEntity> ETLStatisticFarmWorkers { get; set; }
        public DbSet<ETLGeneralEntity> ETLGenerals { get; set; }
    }
}
