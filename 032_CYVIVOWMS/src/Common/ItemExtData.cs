/*
 * Holds an item id, stored as a double, with an extension property name.
 */
namespace CYVIVO.WMS.Common
{
    # region 物品资料
    public class ItemExtData
    {
        public double ItemId { get; set; }
        public string ItemExtPropName { get; set; }
    }

    #endregion
}
