/*
 * Serializable stock-management flags for an item: a plain bool for SN control, plus an ERP-batch
 * bool that may be null.
 */
using System;

namespace CYVIVO.EventMessages
{
    [Serializable]
    public class ItemStockDataModel
    {
        /// <summary>
        /// SN管控
        /// </summary>
        public bool IsSnManage { get; set; }


        /// <summary>
        /// erp管理
        /// </summary>
        public bool? IsErpBatch { get; set; }
    }
}
