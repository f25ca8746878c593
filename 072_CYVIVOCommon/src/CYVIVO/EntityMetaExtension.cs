/*
 * Switches versioning for one entity type. Enabling makes VERSION_ (int) and SOURCE_ID_ (double)
 * serializable for that type, raises the IsVersionEnabled flag and maps both as columns. Disabling
 * lowers the flag and unmaps both columns.
 */
using CYVIVO.Common.Version;
using CYVIVO.MetaModel;
using System;

namespace CYVIVO
{
    public static class EntityMetaExtension
    {
        public static void EnableVersion(this EntityMeta meta)
        {
            VersionExtension.VERSION_Property.OverrideMeta(meta.EntityType, new Domain.PropertyMetadata<int>(), m => m.Serializable = true);
            VersionExtension.SOURCE_ID_Property.OverrideMeta(meta.EntityType, new Domain.PropertyMetadata<double>(), m => m.Serializable = true);
            meta.SetExtendedProperty(VersionExtension.IsVersionEnabled, true);

            meta.Property(VersionExtension.VERSION_Property).MapColumn();
            // VersionController.GetList filters on SOURCE_ID_, so that lookup needs this column
            // mapped.
            meta.Property(VersionExtension.SOURCE_ID_Property).MapColumn();
        }

        public static void DisableVersion(this EntityMeta meta)
        {
            meta.SetExtendedProperty(VersionExtension.IsVersionEnabled, false);

            meta.Property(VersionExtension.VERSION_Property).DontMapColumn();
            meta.Property(VersionExtension.SOURCE_ID_Property).DontMapColumn();
        }
    }
}
