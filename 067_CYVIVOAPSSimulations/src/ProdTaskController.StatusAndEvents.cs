/*
 * Applies user and optimizer edits to production tasks in the simulation: swapping moulds or
 * sub-resource bars, changing status, numbering plans, saving authorization snapshots, building
 * event work-order schedules from critical event flows, and re-placing tasks on a facility. Most
 * edits take a snapshot before the task is changed and call SaveNewValues afterwards, so the
 * before and after values can be compared. Mould or sub-resource changes reschedule the facility
 * from the task's start time and rerun constraint validation. ResetBehindScheduingForOptimization
 * walks the later tasks on a facility, works out setup time from each task's neighbours, and hands
 * every task to SetToFacilityForOptimization to recompute its times, SAM, efficiency and
 * completion event.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.CriticalEvents;
using CYVIVO.APS.Scheduling;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.SubResources.ViewModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using System;
using System.Linq;
using CYVIVO.APS.Common.Facilitys;
using System.Collections.Generic;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.Simulations
{
    //任務
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// Applies the selected bars in SubResourceBarDic to the task. In MultipleFacilityNormal
        /// mode only the mould bar is swapped. In other modes every key's selected bar becomes a
        /// new ProductionTaskSubRes.
        /// </summary>
        public virtual void SubResourceBarChanged(ProductionTask task, SchedulingSnapshotCollection snapshots, Dictionary<double, List<SpecifiedSubResourceBarViewModel>> SubResourceBarDic, AlgorithmMarking algorithmMarking)
        {
            // The snapshot must be created before any change so that it holds the original values.
            var taskSnapshot = snapshots.CreateSnapshot<TaskDataSnapshot, ProductionTask>(task);

            // 之前的機台上已經有綁定模具,直接修改上面的模具
            //模具物件的取得
            if (algorithmMarking == AlgorithmMarking.MultipleFacilityNormal)
            {
                // The old mould bar id is kept before it is overwritten, so
                // ConstraintRulesValidation can compare old and new moulds.
                var mouldBarId = task.MouldBarId;
                // Only the first list in the dictionary is read. An empty dictionary or a list
                // with no selected bar gives null, and then nothing is changed or rescheduled.
                var viewModel = SubResourceBarDic.Values.FirstOrDefault()?.FirstOrDefault(x => x.IsSelected);
                if (viewModel != null)
                {
                    // 有綁模具
                    if (task.MouldBarId != viewModel.SubResourceBarId)
                    {
                        task.MouldBarId = viewModel.SubResourceBarId;
                        task.MouldBarCode = viewModel.SubResourceBarCode;

                        // Rescheduling and validation run here only when the mould has actually
                        // changed.
                        ResetBehindScheduing(task.StartTime, task.StartTime, snapshots, task.ResourceID, false, new List<string>(), true);
                        Sim.ProdTaskController.ConstraintRulesValidation(new List<ProductionTask>(){task}, snapshots, mouldBarId);
                    }
                }
            }
            else
            {
                var newSubResources = new List<ProductionTaskSubRes>();
                foreach (var key in SubResourceBarDic.Keys)
                {
                    // Only the first selected bar in each key's list is used.
                    var selectedBar = SubResourceBarDic[key].FirstOrDefault(x => x.IsSelected);
                    // 多資源比較找不到的話會null 需要挑掉
                    if (selectedBar != null)
                    {
                        var newTaskSub = ProductionTaskSubRes.CreateProductionTaskSubRes();
                        newTaskSub.SubResId = selectedBar.SubResourceId;
                        newTaskSub.TaskPlanID = task.ID;
                        newTaskSub.SubResBarId = selectedBar.SubResourceBarId;
                        newTaskSub.State = selectedBar.State;
                        newSubResources.Add(newTaskSub);
                    }
                }

                // 任務之前的barid
                var oldSubResBarIds = task.ActiveSubResBarID.ToList();
                // 任務用準的barid
                var useSubResBarIds = newSubResources.Select(b => b.SubResBarId).ToList();


                #region <<判斷更換>>
                // 正想算之前多的跟現在比較差多少
                var negativeCount = oldSubResBarIds.Count(p => !useSubResBarIds.Any(p2 => p2 == p));
                // 現在比之前多的差多少
                var positiveCount = useSubResBarIds.Count(p => !oldSubResBarIds.Any(p2 => p2 == p));


                // Bar ids are compared as sets. For example, old {A,B} and new {B,C} give negative
                // 1 and positive 1, so the bars are replaced. Old {A,B} and new {B,A} give 0, so
                // nothing is replaced, and a change of State alone is not detected.
                if ((negativeCount + positiveCount) > 0)
                {
                    // Clearing first makes the new list replace the old one entirely instead of
                    // being merged into it.
                    task.ClearSubRes();
                    task.AddRangeSubRes(newSubResources);

                    Sim.UpdateSubResourceInfo(task);

                    task.MarkChanged();

                    // The old bar ids are passed with a zero mould id, so validation can check
                    // against the bars that were removed.
                    ConstraintRulesValidation(new List<ProductionTask>(){task}, snapshots, 0d, oldSubResBarIds);
                }

                #endregion

                // Unlike the mould branch, this rescheduling runs even when no bar changed.
                ResetBehindScheduing(task.StartTime, task.StartTime, snapshots, task.ResourceID, false, new List<string>(), true);

            }


            // 給甘特圖比較的,因為改了之後會在做緩衝設定,需要記錄更改的最初資料
            taskSnapshot.SaveNewValues();

           
        }

        /// <summary>
        /// Sets the new status between snapshot creation and save, so the status snapshot records
        /// the old and new values.
        /// </summary>
        public virtual void StatusChanged(ProductionTask task, SchedulingSnapshotCollection snapshots, TaskPlanStatus status)
        {
            var taskSnapshot = snapshots.CreateSnapshot<TaskStatusSnapshot, ProductionTask>(task);

            task.Status = status;
            task.MarkChanged();

            taskSnapshot.SaveNewValues();
        }

        /// <summary>
        /// Asks PlanTaskController for as many plan numbers as there are tasks and assigns them by
        /// index. The returned list must have at least that many entries, or indexing throws. An
        /// empty task list makes no assignment.
        /// </summary>
        public virtual void GeneratePlanNo(List<ProductionTask> productionTaskList)
        {
            List<string> planNoList = AppRuntime.Service.Resolve<PlanTaskController>().GetPlanNo(productionTaskList.Count);
            for (int i = 0; i < productionTaskList.Count; i++)
            {
                productionTaskList[i].PlanNo = planNoList[i];
            }
        }

        #region 前拆 後合
        /// <summary>
        /// For each task that has alternative SAM entries, marks it authorized and saves a details
        /// snapshot straight away. Tasks without SAM are left untouched.
        /// </summary>
        public void CreateProductionTaskSnapshot(SchedulingCommand cmd, List<ProductionTask> tasks)
        {
            foreach (var task in tasks)
            {
                var samList = Sim.SamPool.GetSAM(task, true);
                if (samList.Count == 0)
                {
                    //当任务没有替代sam时 则直接跳过
                    continue;
                }
                task.IsAuthorized = true;

                var taskDetailSnapshot =
                   cmd.Snapshots.CreateSnapshot<TaskDetailsSnapshot, ProductionTask>(task);
                taskDetailSnapshot.SaveNewValues();
            }
        }
        #endregion
        /// <summary>
        /// 產生工单事件栏位
        /// 依ProductionTaks与CriticalEventPool过滤工单事件栏位是否产生
        /// </summary>
        protected virtual void GenerateEventWorkOrderSchedules(ProductionTask task, CriticalEventPool criticalEventPool)
        {
            //工有事件栏位
            EntityList<EventWorkOrderSchedule> eventWorkOrderSchedules = new EntityList<EventWorkOrderSchedule>();

            // All schedules from all details are collected first and saved in one call after the
            // loop, even when the list is empty.
            foreach (ProductionTaskDetail detail in task.Details)
            {
                // A flow id of 0 means the detail has no critical event flow, so the detail is
                // skipped and its CriticalEventFlowId is left as it was.
                double criticalEventFlowId = criticalEventPool.GetCriticalEventFlow(detail.CaculateItemID, detail.ProcessTechID,detail.ProcessTechTypeId);
                if (criticalEventFlowId == 0)
                    continue;//当对应的关键事件流程为0则继续下一个栏位
                //产生工单事件栏位

                detail.CriticalEventFlowId = criticalEventFlowId;

                //按工序产生工单事件栏位
                List<CriticalEventFlowNode> criticalEventFlowNodes = criticalEventPool.GetCriticalEventFlowNodes(criticalEventFlowId);

                List<EventWorkOrderSchedule> nEventWorkOrderSchedules = GetEventWorkOrderScheduleByProcessTechOrder(detail, criticalEventFlowNodes);
                eventWorkOrderSchedules.AddRange(nEventWorkOrderSchedules);
                detail.MarkChanged();

            }
            RepositoryFactory.Save(eventWorkOrderSchedules);
        }

        /// <summary>
        /// Builds the schedules in two passes. The first pass creates one schedule per node that is
        /// not an EventLinker, keyed by node Id, and records each node's next node id. The second
        /// pass links schedules together. The first pass must finish before linking, because a link
        /// can point to a node that comes later in the list.
        /// </summary>
        protected virtual List<EventWorkOrderSchedule> GetEventWorkOrderScheduleByProcessTechOrder(ProductionTaskDetail detail, List<CriticalEventFlowNode> criticalEventFlowNodes)
        {
            Dictionary<double, double?> dependentTaskIDs = new Dictionary<double, double?>();
            Dictionary<double, EventWorkOrderSchedule> eventWorkOrderScheduleDic = new Dictionary<double, EventWorkOrderSchedule>();

            foreach (var node in criticalEventFlowNodes)
            {
                if (node.CriticalNodeType != CriticalNodeType.EventLinker)
                {
                    EventWorkOrderSchedule eventWorkOrderSchedule = new EventWorkOrderSchedule();
                    eventWorkOrderSchedule.GenerateId();
                    eventWorkOrderSchedule.ProcessTechOrderId = detail.ProcessTechOrderID;
                    eventWorkOrderSchedule.OffsetTime = node.OffsetTime;
                    eventWorkOrderSchedule.CriticalNodeType = node.CriticalNodeType;
                    // Nodes that are not linkers must carry a CriticalEventId; a null value throws
                    // here. Duplicate node Ids throw on the dictionary Add calls below.
                    eventWorkOrderSchedule.CriticalEventId = node.CriticalEventId.Value;
                    eventWorkOrderSchedule.SerialNumber = node.No;
                    eventWorkOrderSchedule.CriticalEventFlowNodeId = node.Id;
                    eventWorkOrderSchedule.PlanTaskDetailId = detail.ID;
                    eventWorkOrderSchedule.PlanTaskId = detail.TaskPlanID;
                    eventWorkOrderSchedule.WorkOrderCode = detail.WorkOrder; //记录工单编号，预留后期报表查询之用
                    eventWorkOrderScheduleDic.Add(node.Id, eventWorkOrderSchedule);
                    dependentTaskIDs.Add(node.Id, node.NextEventFlowNodeId);
                }
            }
            foreach (var item in dependentTaskIDs)
            {


                double? targetId = item.Value;
                // A next id that is null or not above 0 means the chain ends here.
                if (targetId.HasValue && targetId.Value > 0)
                {
                    // Links to EventLinker nodes or to nodes outside this flow are dropped. For
                    // example, in 1→2→3 where node 2 is a linker, schedule 1 gets no next event.
                    if (eventWorkOrderScheduleDic.ContainsKey(targetId.Value))
                    {
                        eventWorkOrderScheduleDic[item.Key].NextCriticalEventId = eventWorkOrderScheduleDic[targetId.Value].Id;
                        eventWorkOrderScheduleDic[item.Key].NextCriticalEvent = eventWorkOrderScheduleDic[targetId.Value];

                    }
                }
            }


            List<EventWorkOrderSchedule> criticalEventWorkOrderSchedules = eventWorkOrderScheduleDic.Select(x => x.Value).ToList();
            return criticalEventWorkOrderSchedules;
        }


        //插单和转制程排程
        public virtual void SetToFacilityForOptimization(ProductionTask vp, DateTime startTime, DateTime productStartTime, DateTime productEndTime, DateTime endTime, Facility fa)
        {
            var simulation = Sim;
            // When no facility is passed, it is looked up by the task's ResourceID. An unknown
            // resource returns without changing the task.
            fa ??= simulation.DicAllFacility.ContainsKey(vp.ResourceID) ? simulation.DicAllFacility[vp.ResourceID] : null;
            if (fa == null) return;

            //請勿改動
            vp.Duration = Sim.CalPool.CalculateWorkHours(fa.ID, startTime, endTime
                , false);

            //避免资源运转时间与产能时间不一致
            Sim.ProdTaskPool.SetResourceTime(vp, fa.ID, productStartTime, productEndTime);

            //請勿動
            vp.StartTime = startTime;
            vp.EndTime = endTime;

            //更新SAM相关资料
            var caProductionDetails = vp.CaculateDetails;
            var detail0 = caProductionDetails.FirstOrDefault();
            // A task with no calculate details returns here with its times already changed, but
            // skips the SAM, sub-resource, MarkChanged, registration and completion-event steps.
            if (detail0 == null)
                return;
            foreach (var detail in caProductionDetails)
            {
                // SAM and efficiency are taken at the new start time on this facility, so moving a
                // task can change them.
                detail.SAM = simulation.SamPool.GetSAM(vp, detail, vp.StartTime, fa.ID);
                detail.Eff = simulation.EffPool.GetEff(vp, detail, vp.StartTime, fa.ID);
                detail.MarkChanged();
            }

            //更新 subResource時間
            Sim.UpdateSubResourceInfo(vp);

            SetAttachItemSam(vp);
            vp.MarkChanged();


            // Indexing by ID adds the task or replaces the entry already stored under that ID.
            simulation.DicAllProdTask[vp.ID] = vp;

            //完工比较特殊，因为它的工序和任务有一个ProductionEndTime的差异性
            //它一次也只有一个工序,不需分拆ProductionStartTime，ProductionEndTime
            simulation.SetComplateEvent(vp, fa);
        }

        /// <summary>
        /// Re-places every task after toStart on the facility and returns them. An unknown resource
        /// throws, and a facility that allows parallel work returns an empty list.
        /// </summary>
        public List<ProductionTask> ResetBehindScheduingForOptimization(DateTime toStart, double resId)
        {
            //如果资源不存在的话则抛出异常
            if (!Sim.DicAllFacility.TryGetValue(resId, out var fa))
                throw new ArgumentNullException(" not fined " + resId);

            //如果資源允許平行生產的話也不需要串上去,所以不需再重排
            List<ProductionTask> rePlanningTasks = new List<ProductionTask>();
            if (fa.IsAllowParallelism)
                return rePlanningTasks;

            var ts = Sim.ProdTaskPool;


            // The list is treated as running order: the entries at i-1 and i+1 serve as the
            // previous and next task for setup time.
            var ss = ts.GetAfterTasks(fa.ID, toStart);
            for (int i = 0; i < ss.Count; i++)
            {
                var sm = ss[i];
                // Completed tasks keep their times, but they still act as neighbours and are still
                // included in the returned list.
                if (sm.Status == TaskPlanStatus.Completed)
                {
                    continue;
                }

                //准备时间的计算
                ProductionTask preTask = null;
                ProductionTask nextTask = null;
                if (i == 0)
                {
                    //沒有排入的任務的話從時間較晚的開始重排(考慮到插單)
                    preTask = ts.GetResourcePreTask(sm.ProductionStartTime, fa.ID, new List<string>(){sm.ID});
                }
                else
                {
                    preTask = ss[i - 1];
                }

                if (i < ss.Count - 1)
                {
                    nextTask = ss[i + 1];
                }


                double ft= (double)Sim.SetTimePool.GetFrontTime(fa.ID, sm, preTask);
                double bt= (double)Sim.SetTimePool.GetBehindTime(fa.ID, sm, nextTask);

                //新时间的计算以及更改机台的忙碌时间
                var setUpStartTime =sm.ProductionStartTime;
                // A front time moves the setup start back from production start by ft of working
                // time on the facility calendar. When ft is 0, setup and production start
                // together.
                if (ft != 0)
                {
                    setUpStartTime = Sim.CalPool.CalculateOffsetDateTime(fa.ID, sm.ProductionStartTime, -1 * ft, true);
                }

                var setUpEndTime = sm.ProductionEndTime;
                if (bt != 0)
                {
                    setUpEndTime = Sim.CalPool.CalculateOffsetDateTime(fa.ID, sm.ProductionEndTime, bt, false);
                }

                // Production times stay fixed; only the setup-inclusive span around them is
                // recomputed.
                SetToFacilityForOptimization(sm, setUpStartTime, sm.ProductionStartTime, sm.ProductionEndTime, setUpEndTime, fa);
            }

            rePlanningTasks.AddRange(ss);
            return rePlanningTasks;
        }


        public virtual bool CanReleaseTask(ProductionTask source)
        {
          // Only tasks in Open status can be released.
          return source.Status == TaskPlanStatus.Open;
        }
    }
}
