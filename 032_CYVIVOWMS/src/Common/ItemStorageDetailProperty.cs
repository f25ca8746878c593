/*
 * Attaches an ItemStorage to Item as an extension property, with static helpers that get and set
 * it through Item's property store. The nested config marks the property as unmapped, so Item's
 * table gets no column for it, and ItemStorageSubmitted saves the record on its own.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Items;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Common
{
    [CompiledPropertyDeclarer]
    public class ItemStorageDetailProperty
    {
        /// <summary>
        /// 仓储资料
        /// </summary>
        public static readonly Property<ItemStorage> ItemStorageProperty = P<Item>.RegisterExtension<ItemStorage>("ItemStorage", typeof(ItemStorageDetailProperty));

        public static ItemStorage GetItemStorage(Item me)
        {
            return me.GetProperty(ItemStorageProperty);
        }

        public static void SetItemStorage(Item me, ItemStorage value)
        {
            me.SetProperty(ItemStorageProperty, value);
        }

        internal class ItemStorageDetailPropertyConfig : EntityConfig<Item>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(ItemStorageDetailProperty.ItemStorageProperty).DontMapColumn();
            }
        }
    }

}
