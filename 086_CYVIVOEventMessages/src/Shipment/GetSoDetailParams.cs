using System;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 发运订单明细查询条件
    /// </summary>
    [Serializable]
    public class GetSoDetailParams
    {
        /// <summary>发运订单号</summary>
        public string SoNo { get; set; }
        /// <summary>相关单号</summary>
        public string OrderNo { get; set; }
        /// <summary>发运日期范围</summary>
        public CYVIVO.ObjectModel.DateRange ShippingDate { get; set; }
        /// <summary>发运订单明细Id，用","分隔</summary>
        public string SoDtlIds { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>物料名称</summary>
        public string ItemName { get; set; }
    }
}
