using System.Collections.Generic;

namespace CYVIVO.EventMessages.Shipment
{
    /// <summary>
    /// 需求取消对外接口（其他模块通过服务解析调用）
    /// </summary>
    public interface IRequireCancelEvent
    {
        /// <summary>按需求单号把对应的发运单标记为需求已取消</summary>
        void UpdateSoRequireCancelInfos(List<string> reqNos);
    }
}
