/*
 * Splits and moves production tasks inside a simulation. SplitTask checks each detail's requested
 * split amount, then clones the task into a new pre-scheduled task that holds the split
 * quantities, lowers the source details to match, copies the sub-resources and adds the new task
 * to Sim.ProdTaskPool. SplitDelayTask uses calendar working hours from Sim.CalPool to work out how
 * much quantity falls after the promised delivery, and passes that amount to DoSplitSameModeTask
 * or DoSplitTask. SplitByDetail turns each active detail into a task of its own; for non-same-mode
 * tasks it chains their times back to back. DoMove snapshots a task around DoMoving, then runs
 * DoMoved, constraint validation and ChangedTaskToJobStep in that order.
 */
using CYVIVO.APS;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Resources.ProcessTechTypes;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.Simulations.PlanTasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CYVIVO.APS.Common.Facilitys;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 生产任务控制器
    /// </summary>
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// 拆分进行中任务
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public Common.Schedulings.ProductionTask SplitTask(Common.Schedulings.ProductionTask source)
        {
            // Errors are collected over all details, so a single exception reports every violation
            // at once.
            StringBuilder msgs = new StringBuilder();
            foreach (var td in ((Common.Schedulings.ProductionTask)source).CaculateDetails)
            {
                // The most that can be split is what is neither finished nor online, e.g. plan
                // 100, finished 30, online 20 gives 50, so a split of 60 is reported.
                double maxSplitAmount = td.PlanAmount - td.FinishedAmount - td.OnlineAmount;
                if (td.SplitAmount > maxSplitAmount)
                {
                    msgs.Append("任务{0}拆分数量[{1}]大于最大可拆分数量[{2}]\r\n".L10N().FormatArgs(td.ProcessTechOrderCode, td.SplitAmount, maxSplitAmount));
                }
                // A released task must keep part of its plan, e.g. plan 100 with split 100 fails
                // here even when nothing is finished.
                if (source.Status == TaskPlanStatus.下达 && td.PlanAmount <= td.SplitAmount)
                {
                    msgs.Append("下达任务{0}拆分数量[{1}]不能大于等于计划数量[{2}]\r\n".L10N().FormatArgs(td.ProcessTechOrderCode, td.SplitAmount, td.PlanAmount));
                }
            }

            if (msgs.Length > 0)
            {
                // Thrown before anything is changed, so a failed check leaves the source task
                // untouched.
                throw new ValidationException(msgs.ToString());
            }

            //是同模式&&工序模式&&没有主料 报错
            if (source.IsSameMode && source.AlgorithmMarking == AlgorithmMarking.工序)
            {
                // A same-mode task under the operation algorithm cannot be split without a main
                // item among its active details.
                var mainTask = ((Common.Schedulings.ProductionTask)source).ActiveDetails.FirstOrDefault(p => p.IsMainItem);
                if (mainTask == null)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("任务[{0}]没找到主料".L10N().FormatArgs(source.Code));
                }
            }
            //--

            //拆分剩余明细
            List<Common.Schedulings.ProductionTaskDetail> details = ((Common.Schedulings.ProductionTask)source).ActiveDetails.ToList();
            // Supplies the new IDs for the cloned task and for each copied detail.
            var module = AppRuntime.Service.Resolve<PlanTasks.SimulationController>();
            //--

            //构建新任务
            var newTask = source.Clone<Common.Schedulings.ProductionTask>();
            // The clone gets its own ID and plan number so it does not collide with the source.
            newTask.ID = module.GeneratePlanTaskId();
            newTask.PlanNo = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanNo(PlanNoType.生产计划).First();
            // The clone's details are emptied; only the split portions are added back below.
            newTask.ClearDetail(true);
            newTask.Status = TaskPlanStatus.预排;
            newTask.SetOperateType(Common.Schedulings.DBOperateType.Add);
            //to hour
            newTask.StartTime = newTask.StartTime.AddHours(1);
            //--
            foreach (Common.Schedulings.ProductionTaskDetail td in details)
            {
                double childTaskAmount = td.SplitAmount;

                // Details with no requested split are skipped and stay on the source as they are.
                if (childTaskAmount <= 0)
                {
                    continue;
                }

                // The copy resets progress, release times, work order and event-flow link, so the
                // new detail starts as fresh planned work.
                var tdnew = td.CopyToNew();
                tdnew.ID = module.GeneratePlanTaskDetailId();
                tdnew.OperateType = Common.Schedulings.DBOperateType.Add;
                tdnew.FinishedAmount = 0;
                tdnew.OnlineAmount = 0;
                tdnew.SplitAmount = 0;
                tdnew.CriticalEventFlowId = null;
                tdnew.ReleaseStartTime = null;
                tdnew.ReleaseEndTime = null;
                tdnew.WorkOrder = "";
                tdnew.CombinedWrokCode = "";
                td.MarkChanged();
                // The quantity moves from source to copy, e.g. plan 100 with split 40 leaves 60 on
                // the source and 40 on the new detail.
                tdnew.PlanAmount = childTaskAmount;
                td.PlanAmount = td.PlanAmount - childTaskAmount;
                // The request is cleared so that a repeated call does not split the same amount
                // again.
                td.SplitAmount = 0;
                // A detail whose whole plan was moved is dropped from the source; for example, a
                // non-released detail with plan 40, nothing finished or online and a split of 40
                // ends at 0.
                if (td.PlanAmount <= 0)
                {
                    source.RemoveDetail(td);
                }
                newTask.AddDetail(tdnew);
            }
            //构建子任务
            newTask.ClearSubRes();
            // Each sub-resource is rebuilt as a new record tied to the new task ID, copying its
            // id, bar id and state.
            foreach (var subRes in ((Common.Schedulings.ProductionTask)source).SubResList)
            {
                var tempSubRes = ProductionTaskSubRes.CreateProductionTaskSubRes();
                tempSubRes.TaskPlanID = newTask.ID;
                tempSubRes.SubResId = subRes.SubResId;
                tempSubRes.SubResBarId = subRes.SubResBarId;
                tempSubRes.State = subRes.State;
                newTask.AddSubRes(tempSubRes);
            }

            // The source is closed once its finished percentage reaches 1 after its plan was
            // reduced.
            if (((source.FinishedPercent)) >= 1)
            {
                source.Status = TaskPlanStatus.关闭;
                source.MarkChanged();
            }
            
            Sim.ProdTaskPool.AddProductionTask(newTask, true);
            return newTask;
        }
       
        public virtual bool CanSplitUnfinishTask(Common.Schedulings.ProductionTask source)
        {
            // Only released tasks that are not combinations qualify.
            return source.Status == TaskPlanStatus.下达 && !source.IsCombination;
        }
        public virtual bool CanSplitDelayTask(Common.Schedulings.ProductionTask source)
        {
            // Requires a writable task with exactly one active detail and no successor tasks,
            // whose span strictly contains the promised delivery; a null delivery makes the lifted
            // comparisons false, so the result is false.
            return !source.IsReadonly
                && source.ActiveDetails.Count() == 1
                && !source.PostpositionRelationTasks.SelectMany(p => p.Value).Any()
                && source.EndTime > source.PromiseDelivery
                && source.StartTime < source.PromiseDelivery;
        }
        /// <summary>
        /// 拆分延期任务
        /// </summary>
        /// <param name="source"></param>
        public Common.Schedulings.ProductionTask SplitDelayTask(Common.Schedulings.ProductionTask source)
        {
            // Checked here as well because the computation below reads PromiseDelivery.Value.
            if (!source.PromiseDelivery.HasValue)
            {
                throw new ValidationException(
                    "任务[{0}]未设置交期，不能拆分延期任务".L10nFormat(source.Code));
            }
            //将相同计算方式的数据统一转换为标准工时
            double freePlanWork = Math.Round(Sim.CalPool.CalculateWorkHours(source.ResourceID, source.StartTime, source.PromiseDelivery.Value, false) - source.FrontSetTimeValue - source.BehindSetTimeValue, 5);//剩余生产的标准工时
            // Working hours over the whole task span, minus both setup times.
            var delayPlanWork = Sim.CalPool.CalculateWorkHours(source.ResourceID, source.StartTime, source.EndTime, false) - source.FrontSetTimeValue - source.BehindSetTimeValue;//选择时间点前后的标准工时

            // Quantity that falls past the delivery, e.g. plan 100, 6 free hours of 8 in total
            // gives 100 − 75 = 25.
            var oneHourQty = source.PlanAmount - (source.PlanAmount * freePlanWork / delayPlanWork);//在单位时间内剩余可以生产的数量(延期生产的数量)
            var needShortage = GetSplitableQty(source);//max
            // The amount is capped by GetSplitableQty and rounded up, e.g. 25.2 becomes 26; if it
            // equals the whole plan, nothing would stay before the delivery, so the split is
            // refused.
            var needQty = Math.Ceiling(Math.Min(oneHourQty, needShortage));
            if (needQty == source.PlanAmount)
            {
                throw new CYVIVO.Domain.Validation.ValidationException("剩余的工作时间小于转款时间，不能拆分".L10N());
            }
            //完整同模式下工序模式的拆分，拆为两个同模式的
            if (source.IsSameMode && source.AlgorithmMarking == AlgorithmMarking.工序)
            {
                return DoSplitSameModeTask(source, needQty);
            }
            else
            {
                return DoSplitTask(source, needQty);
            }
        }
        /// <summary>
        /// 将BOM明细拆开，每个分别成为一个任务
        /// <para>非同模任务按顺序连续安排时间，第一个加前换型时间，最后一个加后换型时间，时间之间不留空隙</para>
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="toStart"></param>
        /// <returns></returns>
        public virtual List<Common.Schedulings.ProductionTask> SplitByDetail(Common.Schedulings.ProductionTask pt, DateTime? toStart = null)
        {
            // A null task or one with no active details yields an empty list instead of an error.
            if (pt == null || !pt.ActiveDetails.Any())
            {
                return new List<Common.Schedulings.ProductionTask>();
            }
            // Works on a clone so that clearing details does not affect the caller's task.
            var source = pt.Clone<Common.Schedulings.ProductionTask>();
            //按照BOM承诺交期由小到大排序任务
            var details = source.ActiveDetails.OrderBy(x => x.PromiseDelivery).ToList();
            //--
            //清理数据库中计划数据
            source.ClearDetail(true);
            // Collects one task per detail, in promised-delivery order.
            var taskDetailList = new List<CYVIVO.APS.Common.Schedulings.ProductionTask>();
            //任务ID
            int id = 0;
            //--
            if (toStart == null)
            {
                toStart = pt.StartTime;
            }
            foreach (Common.Schedulings.ProductionTaskDetail detail in details)
            {
                //构建新任务
                var newTask = source.Clone<Common.Schedulings.ProductionTask>();
                // Temporary IDs run 0, −1, −2 and so on, shared by each new task and its detail.
                newTask.ID = id.ToString();
                newTask.AddDetail(detail);
                //--
                detail.ID = id.ToString();
                detail.TaskPlanID = newTask.ID;
                id--;

                taskDetailList.Add(newTask);
                //连续生产才计算
                if (!pt.IsSameMode)
                {
                    //第一个增加前换型时间，最后一个增加后换型时间
                    double duration = GetDurationOnFacility(newTask, pt.ResourceID, toStart.Value, true);
                    // With a single detail only the front setup time is added, because of the
                    // else-if.
                    if (detail == details.First())
                    {
                        duration += pt.FrontSetTimeValue;
                    }
                    else if (detail == details.Last())
                    {
                        duration += pt.BehindSetTimeValue;
                    }
                    // The end follows the resource calendar from toStart; the next task then
                    // starts at that end, so no gap is left.
                    DateTime end = Sim.CalPool.CalculateOffsetDateTime(pt.ResourceID, toStart.Value, duration, true);
                    newTask.StartTime = toStart.Value;
                    newTask.EndTime = end;
                    toStart = end;
                }
                //--
            }
            return taskDetailList;
        }
        /// <summary>
        /// 获取任务拆分数量
        /// </summary>
        /// <param name="isSameMode">是否同模拆分</param>
        /// <param name="taskDetailList">任务明细列表</param>
        /// <param name="taskDetail"></param>
        /// <param name="splitQty"></param>
        /// <param name="maxSplitQty"></param>
        /// <returns>错误信息</returns>
        public virtual string GetSplitQtyByTaskDetail(bool isSameMode,
            List<Common.Schedulings.ProductionTaskDetail> taskDetailList,
            Common.Schedulings.ProductionTaskDetail taskDetail,
            out double splitQty, out double maxSplitQty)
        {
            string errmsg = string.Empty;
            splitQty = 0;
            maxSplitQty = 0;
            // Same per-detail limit as SplitTask; on failure the outputs stay 0 and the message is
            // returned.
            double maxSplitAmount = taskDetail.PlanAmount - taskDetail.FinishedAmount - taskDetail.OnlineAmount;
            if (taskDetail.SplitAmount > maxSplitAmount)
            {
                errmsg = "任务拆分数量[{0}]大于最大可拆分数量[{1}]".L10N().FormatArgs(taskDetail.SplitAmount, maxSplitAmount);
                return errmsg;
            }
            if (isSameMode) //若为同模拆分，则拆分的主物料之和相等
            {
                // Counts main items only, e.g. main plans 100 and 50 with 30 requested give
                // splitQty 30 and maxSplitQty 120.
                splitQty = taskDetailList.Where(p => p.IsMainItem).Sum(p => p.SplitAmount);
                maxSplitQty = taskDetailList.Where(p => p.IsMainItem).Sum(p => p.PlanAmount) - splitQty;
            }
            else
            {
                splitQty = taskDetailList.Sum(p => p.SplitAmount);
                // Counts the unfinished, not-online quantity of every detail, less what is already
                // requested.
                maxSplitQty = taskDetailList.Sum(p => p.PlanAmount - p.FinishedAmount - p.OnlineAmount) - splitQty;
            }
            return errmsg;
        }
        /// <summary>
        /// 移动任务
        /// </summary>
        /// <param name="snapshots"></param>
        /// <param name="tp"></param>
        /// <param name="newStart"></param>
        /// <param name="newFa"></param>
        /// <param name="oldFa"></param>
        /// <param name="isFixedStart"></param>
        public virtual void DoMove(SchedulingSnapshotCollection snapshots, Common.Schedulings.ProductionTask tp, DateTime newStart,
                  Facility newFa, Facility oldFa, bool isFixedStart = false)
        {
            // The copy keeps the pre-move state so that DoMoved can compare the old task with the
            // new one.
            var oldTask = tp.Clone<Common.Schedulings.ProductionTask>();
            // The snapshot is taken before DoMoving and stores new values after it, so it records
            // both states.
            var snapShot = snapshots.CreateSnapshot<TaskDetailsSnapshot, Common.Schedulings.ProductionTask>(tp);
            DoMoving(tp, newStart, newFa, oldFa, isFixedStart, false);
            snapShot.SaveNewValues();
            var adjustList = new List<Common.Schedulings.ProductionTask>();
            // Gathers the tasks that DoMoved adjusted, so that the constraint check covers them.
            adjustList.AddRange(DoMoved(snapshots, tp, oldTask, newFa, oldFa, null));
            // The virtual-state flag is passed on to the constraint validation.
            bool isVirtual = Sim.IsVirtualState;
            //检查约束规则
            Sim.ProdTaskController.ConstraintRulesValidation(adjustList, snapshots, 0, null, isVirtual);
            //批产品调整用
            ChangedTaskToJobStep(snapshots);
        }
    }
}
