/*
 * Adds an ItemCusotmerAliasList list of customer aliases to Item as an extension property declared
 * outside the Item class. Static helpers read and write it, taking the item as me and casting the
 * stored value to EntityList<ItemCusotmerAlias>. A nested config marks the list DontMapColumn, so
 * Item's table gets no column for it. This follows the same pattern as
 * ItemAttachmentDetailProperty.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// ItemCusotmerAliasDetailProperty
    /// </summary>
    [CompiledPropertyDeclarer]
    public class ItemCusotmerAliasDetailProperty
    {
        public static readonly ListProperty<EntityList<ItemCusotmerAlias>> ItemCusotmerAliasListProperty = P<Item>.RegisterExtensionList<EntityList<ItemCusotmerAlias>>("ItemCusotmerAliasList", typeof(ItemCusotmerAliasDetailProperty));

        public static EntityList<ItemCusotmerAlias> GetItemCusotmerAliasList(Item me)
        {
            return (EntityList<ItemCusotmerAlias>)me.GetProperty(ItemCusotmerAliasListProperty);
        }
        public static void SetItemCusotmerAliasList(Item me, EntityList<ItemCusotmerAlias> value)
        {
            me.SetProperty(ItemCusotmerAliasListProperty, value);
        }
        internal class ItemCusotmerAliasDetailPropertyConfig : EntityConfig<Item>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(ItemCusotmerAliasDetailProperty.ItemCusotmerAliasListProperty).DontMapColumn();
            }
        }
    }
}
