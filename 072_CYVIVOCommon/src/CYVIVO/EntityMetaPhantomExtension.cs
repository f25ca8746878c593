/*
 * Turns phantom (pseudo-delete) handling on or off for an entity type, setting IsPhantomEnabled
 * and mapping or unmapping the IS_PHANTOM column together.
 */
using CYVIVO.MetaModel;

namespace CYVIVO
{
    public static class EntityMetaPhantomExtension
    {
        public static EntityMeta EnablePhantoms(this EntityMeta meta)
        {
            meta.IsPhantomEnabled = true;
            meta.Property(PhantomEntityExtension.IS_PHANTOMProperty).MapColumn();
            // Enabling also makes child deletion run in memory, and disabling resets that to false
            // even if it was set elsewhere.
            meta.DeletingChildrenInMemory = true;
            return meta;
        }
        /// <summary>
        /// 链式配置的列（.Property(A).DefaultValue(x).EnablePhantoms()）所属实体启用伪删除
        /// </summary>
        public static EntityMeta EnablePhantoms(this ColumnMeta column) => column.PropertyMeta.Owner.EnablePhantoms();
        /// <summary>
        /// Unlike EnablePhantoms this returns nothing, so it cannot be chained.
        /// </summary>
        public static void DisablePhantoms(this EntityMeta meta)
        {
            meta.IsPhantomEnabled = false;
            meta.Property(PhantomEntityExtension.IS_PHANTOMProperty).DontMapColumn();
            meta.DeletingChildrenInMemory = false;
        }
    }
}
