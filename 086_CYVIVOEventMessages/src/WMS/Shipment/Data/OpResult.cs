using System;

namespace CYVIVO.EventMessages.WMS.Shipment.Data
{
    /// <summary>
    /// 接收操作结果
    /// </summary>
    [Serializable]
    public enum OpResult
    {
        /// <summary>
        /// 无需处理（正常）
        /// </summary>
        NoOp = 0,
    }
}
