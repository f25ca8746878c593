using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 工单投料生成发运单的请求消息（一次可含多张发运单）
    /// </summary>
    [Serializable]
    public class RemoteWorkFeedSOEvent
    {
        /// <summary>发运单列表</summary>
        public List<RemoteSOEvent> RemoteSOEventList { get; set; } = new List<RemoteSOEvent>();
    }
}
