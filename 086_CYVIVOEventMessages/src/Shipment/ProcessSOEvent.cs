using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 发运单处理进度推送给工作令（事件总线）：一次推送含多张发运单
    /// </summary>
    [Serializable]
    public class ProcessSOToWorkFeedEvent
    {
        /// <summary>发运单处理结果</summary>
        public List<ProcessSOEvent> ProcessSOEventList { get; set; } = new List<ProcessSOEvent>();
    }

    /// <summary>
    /// 发运单处理结果（表头）
    /// </summary>
    [Serializable]
    public class ProcessSOEvent
    {
        /// <summary>单据类型（OrderType 的值）</summary>
        public int OrderType { get; set; }
        /// <summary>处理结果</summary>
        public int Result { get; set; }
        /// <summary>需求单号</summary>
        public string RequireNo { get; set; }
        /// <summary>备注（失败原因或取消原因）</summary>
        public string Remark { get; set; }
        /// <summary>发运日期</summary>
        public DateTime ShippingDate { get; set; }
        /// <summary>明细</summary>
        public List<ProcessSODTLEvent> DetailList { get; set; } = new List<ProcessSODTLEvent>();
    }

    /// <summary>
    /// 发运单处理结果（明细）
    /// </summary>
    [Serializable]
    public class ProcessSODTLEvent
    {
        /// <summary>行号</summary>
        public string LineNo { get; set; }
        /// <summary>物料Id</summary>
        public double ItemId { get; set; }
        /// <summary>发运数量</summary>
        public decimal ShippingQty { get; set; }
        /// <summary>明细发运日期</summary>
        public DateTime ShippingDTLDate { get; set; }
        /// <summary>本次出货的序列号</summary>
        public List<string> SnList { get; set; } = new List<string>();
    }
}
