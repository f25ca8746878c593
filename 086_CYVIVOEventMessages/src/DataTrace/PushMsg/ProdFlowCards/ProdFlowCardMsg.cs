using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards
{
    /// <summary>
    /// 生产流转卡报工的推送消息
    /// </summary>
    [Serializable]
    public class ProdFlowCardMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 派工任务Id
        /// </summary>
        public double DispatchTaskId { get; set; }

        /// <summary>
        /// 报工记录Id
        /// </summary>
        public double ReportRecordId { get; set; }

        /// <summary>
        /// 报工负责人Id
        /// </summary>
        public double PrincipalId { get; set; }

        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// 报工数量
        /// </summary>
        public decimal ReportQty { get; set; }

        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal OkQty { get; set; }

        /// <summary>
        /// 不合格数量
        /// </summary>
        public decimal NgQty { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 是否按单条报工记录生成明细
        /// </summary>
        public bool IsSingleReport { get; set; }

        /// <summary>
        /// 是否入库
        /// </summary>
        public bool InStock { get; set; }
    }
}
