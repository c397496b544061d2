/*
 * Entity Framework context that maps the CRM tables and brings the schema up to date on first use.
 * The static constructor registers a migrate-to-latest initializer once per application domain,
 * before any instance exists, and EF runs it when a context first touches the database, applying
 * pending migrations described by Configuration. Each instance then connects through the
 * DefaultConnection connection string.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using NgAspCrm.Infrastructure.Utility;
using NgAspCrm.Model.Migrations;

namespace NgAspCrm.Model.Context
{
    public class CrmContext : NgAspCrm.Infrastructure.DataContext
    {
        static CrmContext()
        {
            Database.SetInitializer(new MigrateDatabaseToLatestVersion<CrmContext, Configuration>());
        }           
            
        public CrmContext()
            : base("Name=DefaultConnection")
        {
            // With lazy loading and proxy creation off, entities are plain instances and reading a
            // property never triggers a query; related rows must be fetched with explicit queries
            // or Include.
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this convention EF would pluralise table names; with it removed each table
            // takes its class name as is, so contact maps to table contact and accounts_contact to
            // accounts_contact.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }



        public DbSet<account> accounts { get; set; }
        public DbSet<accounts_contact> accounts_contacts { get; set; }
        public DbSet<accounts_opportunity> accounts_opportunities { get; set; }
        public DbSet<campaign> campaigns { get; set; }
        public DbSet<contact> contacts { get; set; }
        public DbSet<currency> currencies { get; set; }
        public DbSet<email_addr_bean_rel> email_addr_bean_rel { get; set; }
        public DbSet<email_address> email_addresses { get; set; }
        public DbSet<lead> leads { get; set; }
        public DbSet<opportunity> opportunities { get; set; }
        public DbSet<user> users { get; set; }
    }
}
