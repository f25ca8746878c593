/*
 * Adds an ItemAttachmentList list property to Item from outside the Item class. Static get and set
 * helpers take the item as me; the getter casts the stored value to EntityList<ItemAttachment>. A
 * nested config on Item marks the property DontMapColumn, so Item's table gets no column for it.
 * Callers reach the list only through these helpers or the registered property.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// ItemAttachmentDetailProperty
    /// </summary>
    [CompiledPropertyDeclarer]
    public class ItemAttachmentDetailProperty
    {
        public static readonly ListProperty<EntityList<ItemAttachment>> ItemAttachmentListProperty = P<Item>.RegisterExtensionList<EntityList<ItemAttachment>>("ItemAttachmentList", typeof(ItemAttachmentDetailProperty));

        public static EntityList<ItemAttachment> GetItemAttachmentList(Item me)
        {
            return (EntityList<ItemAttachment>)me.GetProperty(ItemAttachmentListProperty);
        }
        public static void SetItemAttachmentList(Item me, EntityList<ItemAttachment> value)
        {
            me.SetProperty(ItemAttachmentListProperty, value);
        }
        internal class ItemAttachmentDetailPropertyConfig : EntityConfig<Item>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(ItemAttachmentDetailProperty.ItemAttachmentListProperty).DontMapColumn();
            }
        }
    }
}
