/*
 * Cancels the release of production tasks. It filters the requested tasks by permission,
 * completion and downstream-release rules and builds cancel-release messages. Each group of
 * messages goes to the release service, and on success each task is set back to Planned with its
 * details' work-order data cleared. The detail IDs gathered while resetting go in one call that
 * deletes their event work-order schedules. ModifyTaskWoRelease is a separate path: it pushes the
 * changed start and end times of released tasks to their work orders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.EventWorkOrderSchedules;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.Domain;
using CYVIVO.EventMessages.Release;
using CYVIVO.Services;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// Flattens every relation group of preposition tasks. For each task it appends the result
        /// of Concat(",") over its details' process tech order codes to one builder, and returns an
        /// empty string when there are no preposition tasks.
        /// </summary>
        protected string GetPrepositionProcessTechOrderCodes(ProductionTask task)
        {
            StringBuilder str = new StringBuilder();
            //前加工
            //前序任务在工单明细中显示为用作，所以要加上前序任务的工单
            if (task.PrepositionRelationTasks != null && task.PrepositionRelationTasks.Count > 0)
            {
                List<ProductionTask> PrepositionTasks = task.PrepositionRelationTasks.SelectMany(x => x.Value).ToList();
                foreach (var pretask in PrepositionTasks)
                {
                  var codes=  pretask.Details.Select(x => x.ProcessTechOrderCode);
                    var s = codes.Concat(",");
                    str.Append(s);
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Only tasks in Released status qualify. Planned or Finished tasks return false.
        /// </summary>
        public virtual bool CanCancelReleaseTask(ProductionTask source)
        {
            return source.Status == TaskPlanStatus.Released;
        }

        /// <summary>
        /// Turns service results into an error-only result. Each failed ReleasePlanResult adds one
        /// PlanTaskError keyed by its PlanTaskId, and successful entries add nothing.
        /// </summary>
        public virtual PlanReleaseResult CancelReleaseFail(IReadOnlyList<ReleasePlanResult> taskUnReleased)
        {
            PlanReleaseResult result = new PlanReleaseResult();
            var ErrorMassage = "取消下达失败".L10N();       
            StringBuilder sb = new StringBuilder();
            foreach (var unRelease in taskUnReleased)
            {
                if (!unRelease.IsSuccess)
                {
                    // Messages are appended with a leading comma. The default localized failure
                    // text is used only while the builder is still empty.
                    if (unRelease.Message != null && unRelease.Message.Length > 0) sb.Append(",{0}".L10N().FormatArgs(unRelease.Message));
                    
                    foreach (var detail in unRelease.Details)
                    {
                        if (detail.Message != null && detail.Message.Length > 0) sb.Append(",工艺单编号{0}的{1}".L10N().FormatArgs(detail.ProcessTechOrderCode, detail.Message));
                    }
                    if (sb.Length > 0) ErrorMassage = sb.ToString();
                    result.Errors.Add(new PlanTaskError(unRelease.PlanTaskId, ErrorMassage));
                }
            }

            return result;
        }

        /// <summary>
        /// Resets a task locally without calling the release service. Every detail loses its work
        /// order, combined code, release times and event flow, and its ID goes into the caller's
        /// list so the later schedule deletion covers it.
        /// </summary>
        public virtual void CancelNotReleaseMES(ProductionTask task, CancelReleasePlanData planTask,List<string> TaskDetailsIds)
        {
            foreach (var detail in task.Details)
            {
                detail.WorkOrder = string.Empty;
                detail.CombinedWrokCode = string.Empty;
                detail.ReleaseStartTime = null;
                detail.ReleaseEndTime = null;
                detail.CriticalEventFlowId = null;
                TaskDetailsIds.Add(detail.ID);
                detail.MarkChanged();
            }
            task.Status = TaskPlanStatus.Planned;
            task.MarkChanged();
        }
        /// <summary>
        /// Sends one batch of cancel requests to IPlanTaskRelease, then updates local tasks. Plans
        /// the service confirmed are reset detail by detail. Plans missing from the service result
        /// are reset fully through CancelNotReleaseMES.
        /// </summary>
        public virtual PlanReleaseResult CancelReleasePlans(List<CancelReleasePlanData> unReleasedPlans, IEnumerable<ProductionTask> tasks)
        {
            List<string> TaskDetailsIds = new List<string>();
            PlanReleaseResult result = new PlanReleaseResult();
            List<ReleasePlanResult> ReleasePlanResult = new List<ReleasePlanResult>();
            if (unReleasedPlans.Count > 0)
            {
                // The service is called only when there is at least one plan. An empty list skips
                // straight to the local loop and the schedule deletion.
                var unRelease = AppRuntime.Service.Resolve<IPlanTaskRelease>().TaskCancelRelease(unReleasedPlans);

                // A single failed entry rejects the whole batch. Returning here means no task is
                // reset and DeleteEventWorkOrderSchedule is not called.
                int in_fa = unRelease.Count(x => x.IsSuccess == false);
                if (in_fa > 0)
                {
                    return CancelReleaseFail(unRelease);//当上层有一个单据失败则全部失败
                }
                else
                {
                    if (unRelease != null && unRelease.Count > 0) ReleasePlanResult.AddRange(unRelease);
                }
            }

            // Keyed by PlanTaskId. ToDictionary throws if the service returns the same PlanTaskId
            // twice.
            var issuccessdic = ReleasePlanResult.ToDictionary(p => p.PlanTaskId, p => p);//ReleasePlanResult保存所有成功的任务
            foreach (var planTask in unReleasedPlans)
            {
                ReleasePlanResult tresult = null;
                if (issuccessdic.TryGetValue(planTask.PlanTaskId, out tresult))
                {
                    #region //更新本地排程
                    if (tresult.IsSuccess)
                    {
                        var task = tasks.FirstOrDefault(p => p.ID == tresult.PlanTaskId);
                        // Results whose ID matches no passed task are skipped. For example, a
                        // "ZH"-prefixed combined entry built in GetCancelReleasePlans matches only
                        // if some task has that exact ID.
                        if (task == null) continue;

                        task.Status = TaskPlanStatus.Planned;
                        task.MarkChanged();
                        foreach (var dre in tresult.Details)
                        {
                            // Only details named in the service result are cleared and recorded.
                            // Other details of the same task keep their work-order data even
                            // though the task becomes Planned.
                            var dr = task.Details.FirstOrDefault(p => p.ID == dre.DetailId);
                            if (dr == null) continue;
                            TaskDetailsIds.Add(dr.ID);
                            dr.WorkOrder = string.Empty;
                            dr.CombinedWrokCode = string.Empty;
                            dr.ReleaseStartTime = null;
                            dr.ReleaseEndTime = null;
                            dr.CriticalEventFlowId = null;
                            dr.MarkChanged();
                        }
                    }
                    else
                    {
                        var ErrorMassage = "取消下达失败".L10N();
                        StringBuilder sb = new StringBuilder();
                        if (tresult.Message != null && tresult.Message.Length > 0) sb.Append(",{0}".FormatArgs(tresult.Message));
                        foreach (var detail in tresult.Details)
                        {
                            if (detail.Message != null && detail.Message.Length > 0) sb.Append(",工艺单编号{0}的{1}".L10N().FormatArgs(detail.ProcessTechOrderCode, detail.Message));
                        }

                        if (sb.Length > 0) ErrorMassage = sb.ToString();
                        result.Errors.Add(new PlanTaskError(tresult.PlanTaskId, ErrorMassage));
                    }
                    #endregion
                }
                else
                {
                    //有后工序加到unRelease不需要发消息，这里需要更新本地计划数据
                    var task = tasks.FirstOrDefault(p => p.ID == planTask.PlanTaskId);
                    if (task == null) continue;
                    CancelNotReleaseMES(task, planTask,TaskDetailsIds);//更新本地排程
                }
            }
            // Runs once per batch, after all local updates, even when no detail IDs were
            // collected.
            AppRuntime.Service.Resolve<EventWorkOrderScheduleController>().DeleteEventWorkOrderSchedule(TaskDetailsIds);//单独通知明细表
            return result;
        }
        /// <summary>
        /// 根据任务列表过滤取消下达，并包装取消下达消息， CancelReleasePlanData
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public virtual PlanReleaseResult CancelReleasePlans(IEnumerable<ProductionTask> tasks)
        {
            // Errors from filtering go straight into the result. Each group is then cancelled as
            // its own batch, so a failure in one group does not undo or block the other groups.
            PlanReleaseResult result = new PlanReleaseResult();
            List<CancelReleasePlanData> unReleasedPlans = new List<CancelReleasePlanData>();
            var itemUnReleasedPlans = GetCancelReleasePlans(tasks, result.Errors, unReleasedPlans);
            var groupUnReleasedPlans = GroupCancelReleasePlan(itemUnReleasedPlans);
            foreach (var group in groupUnReleasedPlans)
            {
                var findItemUnReleasedPlans = group.CancelReleasePlanDatas;
                findItemUnReleasedPlans = GetBulkCancelWorkOrder(tasks, findItemUnReleasedPlans);
                var findResult = CancelReleasePlans(findItemUnReleasedPlans, tasks);
                // Merges each group's data and errors into the single returned result.
                result.Data.AddRange(findResult.Data);
                result.Errors.AddRange(findResult.Errors);
            }
            return result;
        }

        /// <summary>
        /// Hook for overrides. As written it returns the group's plans unchanged.
        /// </summary>
        public virtual List<CancelReleasePlanData> GetBulkCancelWorkOrder(IEnumerable<ProductionTask> tasks, List<CancelReleasePlanData> itemUnReleasedPlans)
        {
            return itemUnReleasedPlans;
        }

        /// <summary>
        /// Checks each task and writes every accepted cancel request both to the caller's plans
        /// list and to the returned list. Rejected tasks only add a PlanTaskError and produce no
        /// request.
        /// </summary>
        public virtual List<CancelReleasePlanData> GetCancelReleasePlans(IEnumerable<ProductionTask> tasks, List<PlanTaskError> errors, List<CancelReleasePlanData> plans)
        {
            List<CancelReleasePlanData> result = new List<CancelReleasePlanData>();
            // Duplicate task IDs make ToDictionary throw. The dictionary also serves as the
            // exclusion set for downstream checks, so downstream tasks cancelled in the same call
            // do not block each other.
            var taskDict = tasks.ToDictionary(p => p.ID); //排除后工序已下达或完成的
            foreach (var task in taskDict.Values)
            {
                if (!task.IsAuthorized)
                {
                    errors.Add(new PlanTaskError(task.ID, "取消下达失败，任务[{0}]没有操作权限。".L10N().FormatArgs(task.Code)));
                    continue;
                }
                // Any progress blocks cancellation: either a nonzero FinishedPercent or any
                // calculated detail with FinishedAmount above zero.
                if (task.FinishedPercent > 0 || task.CaculateDetails.Any(p => p.FinishedAmount > 0))
                {
                    errors.Add(new PlanTaskError(task.ID, "取消下达失败，任务[{0}]已存在完工数。".L10N().FormatArgs(task.Code)));
                    continue;
                }

                // A non-null return names the first downstream task that is already Released or
                // Finished and is not part of this request.
                var detailsFromPostpositionTasks = GetUnCancelReleasePostpositionTask(task, taskDict);

                if (detailsFromPostpositionTasks != null)
                {
                    errors.Add(new PlanTaskError(task.ID, "取消下达失败，任务[{0}]后工序任务[{1}]已下达或完成。".L10N().FormatArgs(task.Code, detailsFromPostpositionTasks.Code)));
                    continue;
                }

                var data = GetCancelReleaseTask(task);
                // A task with a combined order code adds an extra request before its own, with the
                // same OrderCodes and the ID prefixed "ZH". For example, task "T1" yields "ZHT1"
                // and then "T1".
                if (!task.CombinedOrderCode.IsNullOrEmpty())
                {
                    CancelReleasePlanData planData = new CancelReleasePlanData();
                    planData.OrderCodes = data.OrderCodes;
                    planData.PlanTaskId = "ZH" + data.PlanTaskId;
                    plans.Add(planData);
                    result.Add(planData);
                }
                plans.Add(data);
                result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// Walks every postposition task from the pool and keeps those Released or Finished. It
        /// returns the first one not in the exclusion dictionary, or null when all such tasks are
        /// being cancelled too.
        /// </summary>
        protected virtual ProductionTask GetUnCancelReleasePostpositionTask(ProductionTask task, Dictionary<string, ProductionTask> except)
        {
            foreach (var postpositionTask in Sim.ProdTaskPool.GetAllPostpositionTasks(task).Where(p => p.Status == TaskPlanStatus.Released || p.Status == TaskPlanStatus.Finished))
            {
                if (!except.ContainsKey(postpositionTask.ID))
                    return postpositionTask;
            }

            return null;
        }
        protected virtual CancelReleasePlanData GetCancelReleaseTask(ProductionTask task)
        {
            Check.NotNull(task, "task");
            CancelReleasePlanData result = new CancelReleasePlanData();
            result.PlanTaskId = task.ID;
            // Product order IDs are joined with commas into one string.
            result.OrderCodes = task.ProductOrderIds.ItemsToString(",");
            return result;
        }
        /// <summary>
        /// 已下达任务的开始时间、结束时间有调整时，把调整后的时间和资源同步到工单。
        /// </summary>
        /// <param name="modifyReleaseTasks"></param>
        public string ModifyTaskWoRelease(List<ProductionTask> modifyReleaseTasks)
        {
            // Loads the stored plan tasks for the same IDs, so each task's current times can be
            // compared with what was last saved.
            var taskIds = modifyReleaseTasks.Select(x => x.ID).ToList();
            EntityList<PlanTask> planTasks = AppRuntime.Service.Resolve<APS.Scheduling.PlanTasks.PlanTaskController>().GetPlanTaskList(taskIds);
            Dictionary<string, PlanTask> planTaskDic = planTasks.ToDictionary(x => x.Id);
            List<ModifyWoData> modifyPropertys = new List<ModifyWoData>();
            foreach (ProductionTask task in modifyReleaseTasks)
            {
                // Only released tasks that have a stored plan task are considered. Tasks without a
                // match are skipped silently.
                if (task.Status == TaskPlanStatus.Released)
                {
                    if (planTaskDic.ContainsKey(task.ID))
                    {
                        // Either a start or an end change triggers an update. It produces one
                        // ModifyWoData per detail that has a work order, each carrying the
                        // task-level times and ResourceID.
                        if (task.StartTime != planTaskDic[task.ID].StartTime || task.EndTime != planTaskDic[task.ID].EndTime)
                        {
                            foreach (var detail in task.Details)
                            {
                                // Details with no work order have nothing to sync and are skipped.
                                if (detail.WorkOrder.IsNullOrEmpty()) continue;
                                ModifyWoData property = new ModifyWoData();
                                property.TaskPlanID = task.ID;
                                property.PlanStartTime = task.StartTime;
                                property.PlanEndTime = task.EndTime;
                                property.WorkOrder = detail.WorkOrder;
                                property.ResourceId = task.ResourceID;
                                modifyPropertys.Add(property);
                            }
                        }
                    }
                }
            }

            // The service is called even when no task changed, in which case the list is empty.
            var result = AppRuntime.Service.Resolve<IPlanTaskRelease>().ModifyWoRelease(modifyPropertys);

            // Joins every returned message and then removes all commas from the combined text,
            // including any inside individual messages.
            var message = result.Select(x => x.Message).ItemsToString().Replace(",", "");
            return message;
        }
    }
}
