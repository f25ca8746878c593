/*
 * Carries the result of generating production tasks: the tech-order view models that failed and
 * the production tasks that were produced.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.PlanTasks;

namespace CYVIVO.APS.Simulations.PlanTasks
{
    [Serializable]
    public class PlanTaskResponse {
        /// <summary>
        /// 返回失败的工艺单列表
        /// </summary>
        public List<UnProcessTechOrderViewModel> UnPTOrderViewModelList { get; set; }
        /// <summary>
        /// 返回成功的生产任务列表
        /// </summary>
        public List<ProductionTask> ProductionTaskList { get; set; }

        /// <summary>
        /// Both lists start empty rather than null, so callers can add to or iterate them right
        /// away.
        /// </summary>
        public PlanTaskResponse() {
            UnPTOrderViewModelList = new List<UnProcessTechOrderViewModel>();
            ProductionTaskList = new List<ProductionTask>();
        }
    }
}
