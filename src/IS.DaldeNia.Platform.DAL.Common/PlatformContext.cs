/*
 * Builds one EF6 code-first model for the platform entities in a static constructor and shares the
 * compiled result with every PlatformContext. PlatformDbConfiguration has to be registered before
 * EF is first used, so it is set at the start of that constructor. It also turns off database
 * initialization, so EF never creates or checks the schema.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using IS.DaldeNia.Platform.Core.Data;
using IS.DaldeNia.Platform.Core.Data.Domain;

namespace IS.DaldeNia.Platform.DAL.Common
{
    /// <summary>
    /// Контекст EF платформы. Модель строится без подключения к серверу, строки хранит UnitOfWorkBase
    /// </summary>
    public class PlatformContext : DbContext
    {
        private static readonly DbCompiledModel Model;

        static PlatformContext()
        {
            DbConfiguration.SetConfiguration(new PlatformDbConfiguration());

            var builder = new DbModelBuilder();
            // Table names follow the class names without pluralizing: Inspector maps to table
            // Inspector, not Inspectors.
            builder.Conventions.Remove<PluralizingTableNameConvention>();
            builder.Entity<Inspectorate>();
            builder.Entity<Inspector>();
            builder.Entity<InspectorRole>();
            builder.Entity<PasswordHistory>();
            builder.Entity<KBK>();
            builder.Entity<PaidActionType>();
            builder.Entity<RegionOption>();
            builder.Entity<TableSavedParamColums>();
            builder.Entity<Supplier>();
            builder.Entity<SpecialDocumentBlock>();
            builder.Entity<SpecialDocumentState>();
            builder.Entity<OperationSpecialDocument>();
            builder.Entity<Photocopy>();
            // WithMany() with no inverse property gives each relation a many-to-many join table:
            // Role to its parent roles, and Operation to its spoiled special documents.
            builder.Entity<Role>().HasMany(x => x.ParentRole).WithMany();
            builder.Entity<Operation>().HasMany(x => x.SpoiledSpecialDocumentList).WithMany();
            // Compiling once here avoids rebuilding the model for each new context.
            Model = builder.Build(new DbProviderInfo(SqlProviderServices.ProviderInvariantName, "2008")).Compile();
        }

        public PlatformContext()
            : base(new SqlConnection("Data Source=.;Initial Catalog=DaldeNia"), Model, true)
        {
            // With proxies and lazy loading off, navigation properties are filled only for
            // entities already loaded into the context.
            Configuration.ProxyCreationEnabled = false;
            Configuration.LazyLoadingEnabled = false;
        }
    }

    public class PlatformDbConfiguration : DbConfiguration
    {
        public PlatformDbConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);
            SetProviderFactory(SqlProviderServices.ProviderInvariantName, SqlClientFactory.Instance);
            SetDatabaseInitializer<PlatformContext>(null);
        }
    }
}
