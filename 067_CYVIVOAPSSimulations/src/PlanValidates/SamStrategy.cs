/*
 * Recomputes the standard time (SAM) of every detail in each task's CaculateDetails through
 * Sim.SamPool, using the task's current start time and resource. Whenever the result differs from
 * the SAM stored on the detail, it reports a Sam exception row holding the old and new values.
 * After a successful automatic pass, ProcessDataChangedCompleted takes the auto-processable Sam
 * rows, drops tasks that also carry an OrderQuantity exception, and calls DoMove once per resource
 * on its earliest task. Sim must be set before either method runs.
 */
using CYVIVO.APS.Common.Schedulings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    /// <summary>
    /// 工时偏差策略
    /// </summary>
    public class SamStrategy : SuperStrategy
    {
        const ExceptionType exceptionType = ExceptionType.Sam;

        public SamStrategy(Simulation simulation)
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

            foreach (ProductionTask task in tasks)
            {
                foreach (var taskDetail in task.CaculateDetails)
                {
                    double currentSam = Sim.SamPool.GetSAM(task, taskDetail, task.StartTime, task.ResourceID, true);
                    double oldSam = taskDetail.SAM;
                    // The comparison is exact, so any floating-point difference, however small,
                    // produces a row.
                    if (currentSam != oldSam)
                    {
                        string exceptionDescribe = "从 [" + oldSam.ToString() + "] 到 [" + currentSam.ToString() + "] ".L10N();

                        TaskExceptionSingleViewModel tsvm = new TaskExceptionSingleViewModel(task, taskDetail);
                        tsvm.ExceptionType = ExceptionType.Sam;
                        tsvm.ExceptionDescribe = exceptionDescribe;
                        tsvm.NewValue = currentSam;
                        tsvm.OldValue = oldSam;
                        // Locked tasks are still reported, but AutoProcess false keeps them out of
                        // the taskIds filter in ProcessDataChangedCompleted.
                        if (task.IsLocked)
                        {
                            tsvm.AutoProcess = false;
                            tsvm.ManualHandlingReason = "计划被锁定".L10N();
                        }
                        result.Add(tsvm);
                    }
                }
            }

            return result;
        }

        public override void ProcessDataChangedCompleted(SchedulingSnapshotCollection snapshots, List<TaskExceptionViewModel> proData, bool success)
        {
            base.ProcessDataChangedCompleted(snapshots, proData, success);
            if (success)
            {
                // All detail rows of every task are flattened into one list, so the filters below
                // work across the whole batch.
                var taskExceptionDetail = proData.SelectMany(p => p.taskExceptionDetails).ToList();
                //获取该资源下能引起SAM差异的数量差异工单ID
                var qtyTaskIds = taskExceptionDetail.Where(p => p.ExceptionType == ExceptionType.OrderQuantity).Select(p => p.TaskId).Distinct().ToList();
                //获取该资源下能自动处理的工时差异工单ID
                var taskIds = taskExceptionDetail.Where(p => p.ExceptionType == ExceptionType.Sam && p.AutoProcess && !qtyTaskIds.Contains(p.TaskId)).Select(p => p.TaskId).Distinct().ToList();

                var sameTasks = Sim.DicAllProdTask.Where(p => taskIds.Contains(p.Key)).Select(p => p.Value).ToList();

                // Only one task per resource is moved: if resource R1 has qualifying tasks
                // starting at 08:00 and 10:00, only the 08:00 task is passed to DoMove.
                foreach (var taskIfo in sameTasks.GroupBy(p => p.ResourceID))
                {
                    //从调整队列里面找出按照开始时间排序的第一个数据
                    var task = taskIfo.OrderBy(p => p.StartTime).FirstOrDefault();

                    var facility = Sim.DicAllFacility[task.ResourceID];

                    // The task's own start time and the same facility are passed as both source
                    // and target.
                    Sim.ProdTaskController.DoMove(snapshots, task, task.StartTime, facility, facility, false);
                }

            }
        }
    }
}
