using CYVIVO.Inventory.Onhands;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Frozen stock row; FreezingQty is the amount that can still be released.
    /// </summary>
    public class FrozenDatas:InventoryData
    {
        /// <summary>
        /// 可解冻数量
        /// </summary>
        public decimal FreezingQty { get; set; }
        /// <summary>
        /// 冻结状态
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ExtensionProperty { get; set; }
    }
}
