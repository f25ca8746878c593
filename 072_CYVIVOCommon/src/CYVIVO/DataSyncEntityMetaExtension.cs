/*
 * Turns data sync on or off for one entity type. Enabling makes SYNC_ID serializable for that
 * type, sets the "@IsDataSyncEnabled" flag that Module reads before executes, and maps SYNC_ID to
 * a sequence-filled column. Disabling clears the flag and unmaps the column.
 */
using CYVIVO.Common.DataSync;
using CYVIVO.MetaModel;
namespace CYVIVO
{
    public static class DataSyncEntityMetaExtension
    {
        public static void EnableDataSync(this EntityMeta meta)
        {
            DataSyncExtension.SYNC_IDProperty.OverrideMeta(meta.EntityType, new Domain.PropertyMetadata<long>(), m => m.Serializable = true);
            meta.SetExtendedProperty("@IsDataSyncEnabled", true);
            meta.Property(DataSyncExtension.SYNC_IDProperty).MapColumn().UseSequence = true;
        }

        public static void DisableDataSync(this EntityMeta meta)
        {
            meta.SetExtendedProperty("@IsDataSyncEnabled", false);
            meta.Property(DataSyncExtension.SYNC_IDProperty).DontMapColumn();
        }
    }
}
