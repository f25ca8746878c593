/*
 * Turns on data sync for mapped entities through framework events. Intercept must run before
 * entity metadata is configured, because only metas configured after subscription get the
 * automatic flag. SYNC_ID is kept out of normal column mapping. It is written only in the
 * Executing handler, which appends it as a SQL literal produced by the repository's next-sequence
 * SQL. Deleting reuses the empty Updating handler.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.DataSync
{
    public class DataSyncInterceptor
    {
        public static void Intercept()
        {
            EntityMetaRepository.EntityMetaConfigured += EntityMetaRepository_EntityMetaConfigured;

            EntityConvention.ExceptMapColumnProperties.Add(DataSyncExtension.SYNC_IDProperty);
            RepositoryDataProvider.Inserting += RepositoryDataProvider_Inserting;
            RepositoryDataProvider.Updating += RepositoryDataProvider_Updating;
            RepositoryDataProvider.Executing += RepositoryDataProvider_Executing;
            RepositoryDataProvider.Deleting += RepositoryDataProvider_Updating;
        }

        private static void RepositoryDataProvider_Executing(object sender, ExecutingEventArgs e)
        {
            var provider = sender as RepositoryDataProvider;
            // Entity types whose meta lacks the flag are treated as disabled.
            var isDataSyncEnabled = provider.Repository.EntityMeta.GetPropertyOrDefault<bool>(DataSyncExtension.IsDataSyncEnabled, false);
            if (isDataSyncEnabled)
            {
                e.Args.Columns.Add(new ColumnValue()
                {
                    Property = DataSyncExtension.SYNC_IDProperty,
                    Value = QueryFactory.Instance.Literal(provider.Repository.GetNextSeqSql(DataSyncExtension.SYNC_IDProperty.Name))
                });
            }

        }

        static void RepositoryDataProvider_Updating(object sender, EntityCUDEventArgs e)
        {
        }

        static void RepositoryDataProvider_Inserting(object sender, EntityCUDEventArgs e)
        {
        }

        /// <summary>
        /// Skips entities with no physical table and entities from the "CYVIVO" assembly. Otherwise
        /// sync is enabled unless the flag is explicitly false; an unset (null) flag counts as
        /// enabled.
        /// </summary>
        static void EntityMetaRepository_EntityMetaConfigured(object sender, EntityMetaEventArgs e)
        {
            // 检查是否绑定物理表
            if (e.Meta.TableMeta == null || !e.Meta.TableMeta.IsMappingTabel) { return; }
            // 检查当前实体是否是底层框架中的实体
            if (e.Meta.EntityType.Assembly.GetName().Name == "CYVIVO") { return; }
            // 检查当前实体是否已经明确禁用，那么跳过
            if (e.Meta.GetPropertyOrDefault<bool?>(DataSyncExtension.IsDataSyncEnabled, null) == false) { return; }
            e.Meta.EnableDataSync();
        }
    }
}
