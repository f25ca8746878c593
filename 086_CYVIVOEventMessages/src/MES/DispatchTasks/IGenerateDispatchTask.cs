/*
 * Declares the dispatch-task contract, keyed by work order id. It has one generation call and two
 * update calls that also take the changed process id.
 */
using CYVIVO.Services;

namespace CYVIVO.EventMessages.MES.DispatchTasks
{
    [Service(FallbackType = typeof(DefaultGenerateDispatchTask))]
    public interface IGenerateDispatchTask
    {
        /// <summary>
        /// 工单汇报派工自动带出工序能力维护表关联的历史下机上机数据
        /// </summary>
        void GenerateDispatchTask(double workerOrderId);

        /// <summary>
        /// 汇报派工的工序变更，更新工序能力维护表
        /// </summary>
        /// <param name="workerOrderId"></param>
        void UpdateDispatchTask(double workerOrderId, double processId);

        void SilkUpdateDispatchTask(double workerOrderId, double processId);
    }
}
