/*
 * Attaches ItemElectronics to Item as an extension property named "ItemElectronics" and gives
 * static helpers to read and write it on a given item. The nested config keeps the extension out
 * of Item's table columns.
 */
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Electronics;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Electronics
{
    #region ObjectExtension
    [CompiledPropertyDeclarer]
    public class ItemElectronicsDetailProperty
    {
        /// <summary>
        /// 物料电子信息
        /// </summary>

        public static readonly Property<ItemElectronics> ItemElectronicsProperty = P<CYVIVO.Items.Item>.RegisterExtension<ItemElectronics>("ItemElectronics",typeof(ItemElectronicsDetailProperty));


        /// <summary>
        /// 读取 物料电子信息
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public static ItemElectronics GetItemElectronics(CYVIVO.Items.Item me)
        {
            // This is an instance call on me, so a null item throws NullReferenceException before
            // the store is reached.
            return me.GetProperty(ItemElectronicsProperty);
        }

        /// <summary>
        /// 设置 物料电子信息
        /// </summary>
        /// <param name="me"></param>
        /// <param name="value"></param>
        public static  void SetItemElectronics(CYVIVO.Items.Item me, ItemElectronics value)
        {
            // The value is stored on the item under the extension property. The helper does not
            // itself check that the value's ItemId matches this item.
            me.SetProperty(ItemElectronicsProperty,value);
        }

        #region Configuration
        /// <summary>
        /// ObjectExtension: ItemElectronicsDetailProperty Meta Info Configuration
        /// </summary>
        internal class ItemElectronicsDetailPropertyConfig : EntityConfig<CYVIVO.Items.Item>
        {
             protected override void ConfigMeta()
            {
                // The item's table gets no column for this extension; ItemElectronics is stored in
                // its own ITEM_ELECTRONICS table, linked through ItemId.
                Meta.Property(ItemElectronicsDetailProperty.ItemElectronicsProperty).DontMapColumn();
            }
        }
        #endregion 

    }
    #endregion 

}
