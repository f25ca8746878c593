/*
 * Switches sorting for one entity type: enabling makes the double INDEX_ property serializable for
 * that type, sets "@IsSortEnabled" and maps its column, and disabling clears the flag and unmaps
 * it.
 */
using CYVIVO.Common.Sort;
using CYVIVO.MetaModel;

namespace CYVIVO
{
    public static class SortEntityMetaExtension
    {
        public static void EnableSort(this EntityMeta meta)
        {
            SortExtension.INDEX_Property.OverrideMeta(meta.EntityType, new Domain.PropertyMetadata<double>(), m => m.Serializable = true);
            meta.SetExtendedProperty("@IsSortEnabled", true);
            meta.Property(SortExtension.INDEX_Property).MapColumn();
        }

        public static void DisableSort(this EntityMeta meta)
        {
            meta.SetExtendedProperty("@IsSortEnabled", false);
            meta.Property(SortExtension.INDEX_Property).DontMapColumn();
        }
    }
}
