using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.ProductInWarehouse
{
    /// <summary>
    /// 成品入库的推送消息
    /// </summary>
    [Serializable]
    public class ProductInWarehouseMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 入库单Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 入库条码Id列表
        /// </summary>
        public List<double> ToStorageBarcodeIds { get; set; } = new List<double>();
    }
}
