using System;

namespace CYVIVO.EventMessages.APS.CombinedItems
{
    /// <summary>
    /// 组合物料的一行子产品用量
    /// </summary>
    [Serializable]
    public class CombinedItemRateInfo
    {
        /// <summary>
        /// 组合物料ID
        /// </summary>
        public double CombinedItemID { get; set; }

        /// <summary>
        /// 子产品ID
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 单位用量
        /// </summary>
        public int UnitQty { get; set; }
    }
}
