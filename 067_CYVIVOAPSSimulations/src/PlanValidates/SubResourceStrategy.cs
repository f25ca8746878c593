/*
 * Checks each task's sub-resources in two passes that append to one result list. The first pass
 * takes barcodes from SubResourceController, resolved through AppRuntime.Service, and reports any
 * sub-resource whose barcode is not currently usable. The second pass compares the task's
 * SubResStrategysId with the strategies Sim.SubResPool offers for it. Every row is typed
 * SubResource and has AutoProcess false, so nothing here is handled automatically. A task can
 * therefore appear several times, once per finding and active detail.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.SubResources;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    /// <summary>
    /// 副资源策略
    /// </summary>
    public class SubResourceStrategy : SuperStrategy
    {
        const ExceptionType exceptionType = ExceptionType.SubResource;

        public SubResourceStrategy(Simulation simulation)
        {
            Sim = simulation;
        }

        public Simulation Sim { protected get; set; }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public override List<TaskExceptionSingleViewModel> Validate(List<ProductionTask> tasks)
        {
            List<TaskExceptionSingleViewModel> result = new List<TaskExceptionSingleViewModel>();
            //验证副资源条码
            SubResourceController srController = AppRuntime.Service.Resolve<SubResourceController>();
            var SubResourceBars = srController.GetSubResourceBars();
            // ToDictionary throws if two barcodes share an Id. This full map separates barcodes
            // that exist but are unusable from ones that are unknown.
            var SubResourceBarIds = SubResourceBars.ToDictionary(x => x.Id, y => y);
            // A barcode is usable only when it is Enabled and DateTime.Now lies strictly inside
            // its window, where a null bound means open-ended. For example, a barcode with no
            // StartTime and an EndTime of yesterday is excluded.
            var EnableBarIds = SubResourceBars.Where(x => (x.StartTime == null || x.StartTime < DateTime.Now) && (x.EndTime == null || x.EndTime > DateTime.Now) && x.State == State.Enabled).ToDictionary(x => x.Id, y => y);
            // A task is checked when any active barcode is missing from the usable set; every
            // sub-resource of such a task whose barcode is not usable is then reported.
            var checkSubResBarTasks = tasks.Where(x => x.ActiveSubResBarID.Any(y => !EnableBarIds.ContainsKey(y)));//跟已启用的副资源进行比较
            foreach (var task in checkSubResBarTasks)
            {
                foreach (var sr in task.SubResList)
                {
                    // Usable barcodes of a flagged task are skipped; only the unusable ones
                    // produce rows.
                    if (EnableBarIds.ContainsKey(sr.SubResBarId))
                        continue;
                    // One row is added per active detail. For example, two unusable sub-resources
                    // on a task with three active details give six rows.
                    foreach (var taskDetail in task.ActiveDetails)
                    {
                        // A known barcode is named by its Code in the message. An Id missing from
                        // the full map falls to the generic message below.
                        if (SubResourceBarIds.ContainsKey(sr.SubResBarId))
                        {
                            string exceptionDescribe = "副资源条码 [" + SubResourceBarIds[sr.SubResBarId].Code + "] 无效 ".L10N();

                            TaskExceptionSingleViewModel tsvm = new TaskExceptionSingleViewModel(task, taskDetail);
                            tsvm.ExceptionType = ExceptionType.SubResource;
                            tsvm.ExceptionDescribe = exceptionDescribe;
                            tsvm.AutoProcess = false;
                            result.Add(tsvm);
                        }
                        else
                        {
                            string exceptionDescribe = "副资源条码不存在无效 ".L10N();
                            TaskExceptionSingleViewModel tsvm = new TaskExceptionSingleViewModel(task, taskDetail);
                            tsvm.ExceptionType = ExceptionType.SubResource;
                            tsvm.ExceptionDescribe = exceptionDescribe;
                            tsvm.AutoProcess = false;
                            result.Add(tsvm);
                        }
                    }
                }
            }
            //验证副资源策略
            foreach (ProductionTask task in tasks)
            {
                string exceptionDescribe = "";
                // An empty list means no rule applies to the task, so the strategy check is
                // skipped and no row is added.
                var subResValues = Sim.SubResPool.GetSubResStrategyValue(task);
                if (subResValues.Count > 0)
                {
                    bool is_subResValue = subResValues.Any(x => x.SubResStrategy.Id == task.SubResStrategysId);
                    if (!is_subResValue)
                        exceptionDescribe = "使用了错误的副资源策略".L10N();
                    // This runs after the mismatch check and overwrites its message. An Id of 0
                    // therefore reports "not using the rule's strategy" instead of "wrong
                    // strategy".
                    if (task.SubResStrategysId == 0)
                        exceptionDescribe = "没有使用规则中的副资源策略".L10N(); 
                }
                // An empty string means the task passed; any message adds one row per active
                // detail.
                if (exceptionDescribe != "")
                {
                    foreach (var taskDetail in task.ActiveDetails)
                    {
                        TaskExceptionSingleViewModel tsvm = new TaskExceptionSingleViewModel(task, taskDetail);
                        tsvm.ExceptionType = ExceptionType.SubResource;
                        tsvm.ExceptionDescribe = exceptionDescribe;
                        tsvm.AutoProcess = false;
                        result.Add(tsvm);
                    }
                }
               
            }

            return result;
        }
    }
}
