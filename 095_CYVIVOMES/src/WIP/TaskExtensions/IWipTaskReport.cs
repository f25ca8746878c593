using System.Collections.Generic;
using CYVIVO.MES.ProcessEquipParams;

namespace CYVIVO.MES.WIP.TaskExtensions
{
    /// <summary>
    /// 过站报工接口：按条码（或工单）报工，防伪信息报工
    /// </summary>
    public interface IWipTaskReport
    {
        /// <summary>
        /// 条码报工；条码为空时按工单报工
        /// </summary>
        /// <param name="barcode">条码</param>
        /// <param name="workOrderNo">工单号</param>
        /// <param name="processId">工序Id</param>
        /// <param name="employeeId">员工Id</param>
        /// <param name="stationId">工位Id</param>
        /// <param name="IsCalculateWorkTime">是否计算工时</param>
        /// <param name="defectQty">不良数</param>
        /// <param name="models">工艺设备参数</param>
        /// <param name="okQty">合格数</param>
        void BarocdeTaskReport(string barcode, string workOrderNo, double processId, double employeeId, double stationId,
            bool IsCalculateWorkTime, decimal defectQty = 0, List<ProcessEquipParamViewModel> models = null, decimal okQty = 1);

        /// <summary>
        /// 防伪信息报工
        /// </summary>
        /// <param name="woSecurityIds">防伪信息Id</param>
        /// <param name="putCodeNum">投放码数量</param>
        /// <param name="processId">工序Id</param>
        /// <param name="employeeId">员工Id</param>
        /// <param name="stationId">工位Id</param>
        void WOSecurityTaskReport(List<double> woSecurityIds, string putCodeNum, double processId, double employeeId, double stationId);

        /// <summary>
        /// 开始工单该工序待开工的任务单
        /// </summary>
        /// <param name="workOrderNo">工单号</param>
        /// <param name="processId">工序Id</param>
        /// <param name="employeeId">员工Id</param>
        void StartDispatchTask(string workOrderNo, double processId, double employeeId);

        /// <summary>
        /// 工单该工序任务单的报工数
        /// </summary>
        /// <param name="workOrderNo">工单号</param>
        /// <param name="processId">工序Id</param>
        decimal GetDispatchTaskReportQty(string workOrderNo, double processId);
    }
}
