using System.Collections.Generic;

namespace CYVIVO.EventMessages.PatrolInspBills
{
    /// <summary>
    /// 巡检单取工单工序（由MES模块实现并登记）
    /// </summary>
    public interface IPatrolInspBillEvent
    {
        /// <summary>
        /// 工单的工序Id列表
        /// </summary>
        List<double> GetProcessList(List<double> woIds);
    }
}
