using System;

namespace CYVIVO.Inventory.Piles.Data
{
    /// <summary>
    /// 垛日志的单据与位置信息
    /// </summary>
    [Serializable]
    public class PileData
    {
        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 当前位置
        /// </summary>
        public string CurLocation { get; set; }
    }
}
