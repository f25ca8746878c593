using System;
using System.Collections.Generic;
using CYVIVO.DataSync;

namespace CYVIVO.EventMessages.DataTrace.PushMsg.ProdFlowCards
{
    /// <summary>
    /// 生产流转卡型号的推送消息
    /// </summary>
    [Serializable]
    public class ProdFlowCardModelMsg : DataSyncMsgBase
    {
        /// <summary>
        /// 工单Id
        /// </summary>
        public double WorkOrderId { get; set; }

        /// <summary>
        /// 型号列表
        /// </summary>
        public List<ProdFlowCardModelItem> ModelList { get; set; } = new List<ProdFlowCardModelItem>();
    }

    /// <summary>
    /// 流转卡型号
    /// </summary>
    [Serializable]
    public class ProdFlowCardModelItem
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
