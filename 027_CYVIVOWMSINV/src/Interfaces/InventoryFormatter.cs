/*
 * Composes item, lot and attribute display text, appending each part only when it has a value.
 */
using CYVIVO.Items;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 库存信息的显示格式
    /// </summary>
    public static class InventoryFormatter
    {
        /// <summary>
        /// 物料/批次/属性的显示文本，如 "A001(物料A) 批次:L01 属性:红"
        /// </summary>
        public static string GetInventoryItemLot(ItemController items, Item item, string lot, string itemExtPropName)
        {
            // With a null item the text starts empty, so lot L01 alone gives " 批次:L01" with a
            // leading space.
            var text = item == null ? string.Empty : item.Code + "(" + item.Name + ")";
            if (!string.IsNullOrEmpty(lot)) text += " 批次:" + lot;
            if (!string.IsNullOrEmpty(itemExtPropName)) text += " 属性:" + itemExtPropName;
            return text;
        }
    }
}
