/*
 * Attaches a list of ItemIOLimit records to Item as an extension property named ItemIOLimitList.
 * Static helpers read and write that list on a given Item. The nested configuration marks the
 * property as not mapped to a column, so the list is not stored in Item's own table.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Common
{
    [CompiledPropertyDeclarer]
    public class ItemIOLimitDetailProperty
    {
        public static readonly ListProperty<EntityList<ItemIOLimit>> ItemIOLimitListProperty =
            P<Item>.RegisterExtensionList<EntityList<ItemIOLimit>>("ItemIOLimitList", typeof(ItemIOLimitDetailProperty));

        public static EntityList<ItemIOLimit> GetItemIOLimitList(Item me)
        {
            return me.GetProperty(ItemIOLimitListProperty);
        }

        public static void SetItemIOLimitList(Item me, EntityList<ItemIOLimit> value)
        {
            me.SetProperty(ItemIOLimitListProperty, value);
        }

        #region Config

        internal class ItemIOLimitDetailPropertyConfig : EntityConfig<Item>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(ItemIOLimitDetailProperty.ItemIOLimitListProperty).DontMapColumn();
            }
        }

        #endregion Config
    }
}
