namespace CYVIVO.EventMessages.MES.Inspection
{
    /// <summary>
    /// 生产端的任务单报工（由任务管理模块实现）
    /// </summary>
    public interface ITaskReport
    {
        /// <summary>
        /// 开工：工单该工序已派工的任务单转为执行中
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <param name="processId">工序Id</param>
        void StartWork(double workOrderId, double processId);
    }
}
