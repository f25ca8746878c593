using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单工艺路线工序的起止标记（可同时为开始与结束）
    /// </summary>
    [Flags]
    public enum RoutingProcessSign
    {
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")]
        None = 0,
        /// <summary>
        /// 开始
        /// </summary>
        [Label("开始")]
        Start = 1,
        /// <summary>
        /// 结束
        /// </summary>
        [Label("结束")]
        End = 2,
    }
}
