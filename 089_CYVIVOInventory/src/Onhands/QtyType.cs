using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存查询的数量类型（KeywordDatas.QtyType 的值）
    /// </summary>
    public enum QtyType
    {
        /// <summary>
        /// 可用量
        /// </summary>
        [Label("可用量")]
        AvailableQty = 0,

        /// <summary>
        /// 现有量
        /// </summary>
        [Label("现有量")]
        OnhandQty = 1,
    }
}
