using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 批次LPN库存查询返回的简单数据
    /// </summary>
    public class LotLpnOnhandSimpleData
    {
        /// <summary>
        /// 商品
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 可用库存数量
        /// </summary>
        public decimal AvailableQty { get; set; }
    }
}
