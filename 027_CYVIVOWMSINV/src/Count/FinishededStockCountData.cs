/*
 * A plain serializable carrier for one finished count detail: its ID, handling result, difference
 * quantity, lot reference and serial-number anomaly flag. It holds values only and contains no
 * logic.
 */
using System;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// The nullable members may stay null. Id and SnAbnormity always hold a value and default to 0
    /// and false.
    /// </summary>
    [Serializable]
    public class FinishededStockCountData
    {
        /// <summary>
        /// 明细ID
        /// </summary>
        public double Id
        {
            get;
            set;
        }

        /// <summary>
        /// 盘点处理结果
        /// </summary>
        public StockCountDetailResult? StockCountDetailResult
        {
            get;
            set;
        }

        /// <summary>
        /// 差异数
        /// </summary>
        public decimal? DiffCountQty
        {
            get;
            set;
        }

        /// <summary>
        /// 批属性
        /// </summary>
        public double? LotId
        {
            get;
            set;
        }

        /// <summary>
        /// 序列号异常
        /// </summary>
        public bool SnAbnormity
        {
            get;
            set;
        }
    }
}
