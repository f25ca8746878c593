using System.Collections.Generic;

namespace CYVIVO.EventMessages.Release
{
    /// <summary>
    /// 派工任务单接口：报工数量、流转卡评审、返修数
    /// </summary>
    public interface IDispatch
    {
        /// <summary>
        /// 获取派工任务单允许报工数量
        /// </summary>
        decimal GetDispatchTaskCanReportQty(string workOrderNo, double? processId);

        /// <summary>
        /// 获取任务单并在作业准备状态时开始作业
        /// </summary>
        void GetAndSendProdFlowCardReviewSync(double processId, string woNo, double employeeId);

        /// <summary>
        /// 查询工单维护的返修数和总装调试数，稳定性测试数
        /// </summary>
        Dictionary<double, List<double>> GetRepairCount(List<double> woIds, bool loadCount);
    }
}
