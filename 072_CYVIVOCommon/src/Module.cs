/*
 * Sets up the common domain layer when the app initializes. It subscribes handlers to
 * RepositoryDataProvider events that stamp audit fields, add a default order to paged queries and
 * fill update columns on data-sync executes. It also starts the shared interceptors, registers
 * singleton services and installs process-wide Json.NET and domain JSON defaults. Work that needs
 * later app stages waits for events: after metadata compiles, the print service is registered if
 * absent, and after startup completes, a non-UI process migrates the "master" database when
 * "dev.generateDbOnStartup" is true.
 */
using CYVIVO.Modules;
using CYVIVO.Services;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.Data.DbMigration;
using CYVIVO.Setting;
using CYVIVO.Common.Setting;
using CYVIVO.Common.TimeStamp;
using CYVIVO.Common.Discriminator;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.Phantom;
using System;
using System.ComponentModel;
using CYVIVO.Common.Domain;
using CYVIVO.Common.DataSync;
using CYVIVO.Common.Version;
using CYVIVO.Common.Sort;
using CYVIVO.Common.WorkFlow;
using CYVIVO.Common.Organizations;
using System.Linq;
using CYVIVO.ManagedProperty;
using Newtonsoft.Json;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Common.Prints;
using CYVIVO.Prints;
using CYVIVO.Domain.ORM.DbMigration;
using CYVIVO.Security;
using CYVIVO.Common.Signature;

namespace CYVIVO.Common
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<OrgCriteriaProvider>(ServiceLifeStyle.Singleton);
            RepositoryDataProvider.Inserting += RepositoryDataProvider_Inserting;
            RepositoryDataProvider.Updating += RepositoryDataProvider_Updating;
            RepositoryDataProvider.Querying += RepositoryDataProvider_Querying;
            // Deleting reuses the update handler, so a delete also stamps UpdateBy and UpdateDate
            // on IManipulator entities.
            RepositoryDataProvider.Deleting += RepositoryDataProvider_Updating;
            RepositoryDataProvider.Executing += RepositoryDataProvider_Executing;
            // Each Intercept call hooks its own interceptor; they are set up here once, during
            // module initialization.
            DiscriminatorInterceptor.Intercept();
            InvOrgIdInterceptor.Intercept();
            TimeStampInterceptor.Intercept();
            PhantomDataInterceptor.Intercept();
            SortInterceptor.Intercept();
            VersionInterceptor.Intercept();
            DataSyncInterceptor.Intercept();
            EntityLogInterceptor.Intercept();

            AppRuntime.Service.Register<IUserSettingService, UserSettingService_DB>(ServiceLifeStyle.Singleton);
            AppRuntime.Service.Register<IEntitySlot, EntitySlot>(ServiceLifeStyle.Singleton);
            AppRuntime.Service.Register<ISignatureService, SignatureServiceController>(ServiceLifeStyle.Singleton);
            // JsonConvert.DefaultSettings is process-wide, so every Json.NET call without explicit
            // settings writes no type names, skips reference loops, uses DomainJsonConverter and
            // converts times to local.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.None,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Converters = { new DomainJsonConverter() },
                DateTimeZoneHandling = DateTimeZoneHandling.Local
            };
            // Domain serializer defaults are built from the same settings factory, adding
            // ReferenceListHandling.Single.
            DomainJsonSerializerSettings.Default = new DomainJsonSerializerSettings(JsonConvert.DefaultSettings)
            {
                ReferenceListHandling = ReferenceListHandling.Single
            };
            // Print service registration and database generation are deferred to these app events
            // instead of running during Initialize.
            app.MetaCompiled += App_MetaCompiled;
            app.StartupCompleted += App_StartupCompleted;
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            // Migration is skipped on UI locations and runs only when the dev flag is set; the
            // flag defaults to false.
            if (!AppRuntime.Location.IsUI)
            {
                var generateDbOnStartup = AppRuntime.Config.Get<bool>("dev.generateDbOnStartup", false);
                if (generateDbOnStartup)
                {
                    try
                    {
                        var testMigratingService = AppRuntime.Service.Resolve<MigrateService>();
                        // Only the master connection is migrated, with metadata initialization on
                        // and RunDataLossOperation set to DataLossOperation.Unknown.
                        var migratingOptions = new MigratingOptions { Databases = new string[] { CommonEntityDataProvider.ConnectionStringName }, InitMetadata = true, RunDataLossOperation = DataLossOperation.Unknown };
                        testMigratingService.Execute(migratingOptions);
                    }
                    catch (Exception ex)
                    {
                        // Any migration failure is rethrown wrapped in DbMigrationException,
                        // keeping the original exception as InnerException.
                        throw new DbMigrationException("数据库升级时出错，请查看 InnerException。", ex);
                    }
                    finally
                    {
                        // DbMigration.IsRuning is reset whether migration succeeded or failed.
                        DbMigration.IsRuning = false;
                    }
                }
            }
        }

        private void RepositoryDataProvider_Executing(object sender, ExecutingEventArgs e)
        {
            // The sender is the provider raising the event; its repository's metadata carries the
            // flag set by EnableDataSync.
            var repo = (sender as RepositoryDataProvider).Repository;
            var dataSync = repo.EntityMeta.GetPropertyOrDefault<bool>("@IsDataSyncEnabled", false);
            // Applies only to sync-enabled entities whose main table has an UpdateBy column; the
            // presence check looks at UpdateBy alone.
            if (dataSync && e.Args.MainTable.FindColumn(DataEntity.UpdateByProperty) != null)
            {
                // Columns the statement already sets are left alone; missing ones get the current
                // identity and local time, so executes keep audit fields current like per-entity
                // updates.
                if (!e.Args.Columns.Any(c => c.Property == DataEntity.UpdateByProperty))
                {
                    e.Args.Columns.Add(new ColumnValue { Property = DataEntity.UpdateByProperty, Value = AppRuntime.IdentityId });
                }
                if (!e.Args.Columns.Any(c => c.Property == DataEntity.UpdateDateProperty))
                {
                    e.Args.Columns.Add(new ColumnValue { Property = DataEntity.UpdateDateProperty, Value = DateTime.Now });
                }
            }
        }

        private void App_MetaCompiled(object sender, EventArgs e)
        {
            RegisterService();
        }

        private void RepositoryDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            // Unpaged queries keep their order as is; only paged queries can get a default order.
            if (e.Args.PagingInfo == PagingInfo.Empty) return;
            var query = e.Args.Query;
            // IsSubclassOf is false for DataEntity itself, so only derived entity types qualify.
            if (query.MainTable.EntityRepository.EntityType.IsSubclassOf(typeof(DataEntity)))
            {
                if (e.Args.FetchType == FetchType.Load || e.Args.FetchType == FetchType.Query)
                {
                    // Applied only when the query has no custom selection and no order: newest
                    // UpdateDate first, then Id ascending to break ties between equal dates.
                    if (query.Selection == null && query.OrderBy.Count == 0)
                    {
                        query.OrderBy.Add(QueryFactory.Instance.OrderBy(query.From.FindTable(e.Args.Query.MainTable.EntityRepository).FindColumn(DataEntity.UpdateDateProperty), ListSortDirection.Descending));
                        query.OrderBy.Add(QueryFactory.Instance.OrderBy(query.From.FindTable(e.Args.Query.MainTable.EntityRepository).FindColumn(Entity.IdProperty), ListSortDirection.Ascending));
                    }
                }
            }
        }

        private static void RepositoryDataProvider_Updating(object sender, EntityCUDEventArgs e)
        {
            // Entities that do not implement IManipulator pass through unchanged.
            var item = e.Entity as IManipulator;
            if (item != null)
            {
                item.UpdateBy = AppRuntime.IdentityId;
                item.UpdateDate = DateTime.Now;
            }
        }

        private static void RepositoryDataProvider_Inserting(object sender, EntityCUDEventArgs e)
        {
            var item = e.Entity as IManipulator;
            if (item != null)
            {
                // The clock is read once, so on insert CreateDate equals UpdateDate.
                var now = DateTime.Now;
                item.CreateBy = AppRuntime.IdentityId;
                item.CreateDate = now;
                item.UpdateBy = AppRuntime.IdentityId;
                item.UpdateDate = now;
            }
            // Entities keyed by double get an id generated at insert when they have none, and
            // existing ids are kept.
            var doubleId = e.Entity as Entity<double>;
            if (doubleId != null)
            {
                if (!doubleId.HasId)
                {
                    doubleId.GenerateId();
                }
            }
        }
        private void RegisterService()
        {
            // An IPrintsSerivce registered earlier takes precedence; PrintsController is only the
            // fallback.
            if (!AppRuntime.Service.IsRegistered<IPrintsSerivce>())
            {
                AppRuntime.Service.Register<IPrintsSerivce, PrintsController>(ServiceLifeStyle.Singleton);
            }
        }
    }
}
