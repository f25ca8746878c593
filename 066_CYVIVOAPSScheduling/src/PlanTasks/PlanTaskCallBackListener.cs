/*
 * Subscribes a single shared listener to DemandCallBackEvent. Each event then writes the demand
 * results back through a freshly resolved PlanTaskController. Nothing is received until Start is
 * called.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates;
using CYVIVO.APS.Kitting.AlgorithmTemplates.CallBackEvents;
using CYVIVO.EventMessages;
using CYVIVO.Services;

namespace CYVIVO.APS.Scheduling.PlanTasks
{
    /// <summary>
    /// 计划任务回写监听服务
    /// </summary>
    public class PlanTaskCallBackListener {
        /// <summary>
        /// 实例 
        /// </summary>
        public static readonly PlanTaskCallBackListener Instance = new PlanTaskCallBackListener();
        /// <summary>
        /// 执行方法
        /// </summary>
        public void Start() {
            //此用于接受Kitting算法引擎传值如计划物料齐套率算计结果值返回，这里接受计划齐套率结果算计完成后回写计划排程
            CallBackPlanTask();
        }
        /// <summary>
        /// 回写计划任务数据
        /// </summary>
        private void CallBackPlanTask() {
            // The handler runs once for each published event, and the listener itself is passed to
            // the bus as the subscriber.
            AppRuntime.EventBus.Subscribe<DemandCallBackEvent>(this, e => {
                // The controller is resolved from the service container for each event rather than
                // held by the listener.
                var planTaskController = AppRuntime.Service.Resolve<PlanTaskController>();
                // Material feed dates are written first, then the detail BOM. Both calls use the
                // same DemandInfoList.
                planTaskController.UpdateRawMaterialDate(e.DemandInfoList); //回写物料计划投料日期
                planTaskController.UpdatePlanTaskDetailBom(e.DemandInfoList, e.DemandDetailInfoList);//回写计划生成详情BOM表（物料齐套率）
            });
        }
    }
}
