/*
 * Flags scheduled production tasks whose time windows clash with tasks sharing a mould, a
 * sub-resource or a related parent or child facility, and tests whether a task starts before its
 * predecessors finish or ends after its successors start. The private checks set task.IsAlert and
 * skip tasks already alerted, while the public and protected checks return a bool for the caller
 * to act on. Each overlap test narrows the task's window by two seconds at both ends, so tasks
 * that only touch or overlap by less than that are not treated as clashing.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Core;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// Only tasks with a positive MouldBarId are tested, and the task itself is excluded from
        /// the list by reference.
        /// </summary>
        private void CheckMoudleConflict(ProductionTask task, List<ProductionTask> mouldTaskList)
        {
            if (!task.IsAlert)
            {
                if (task.MouldBarId > 0 && mouldTaskList != null)
                {
                    // Example: a task from 08:00:00 to 09:00:00 against one ending at 08:00:01
                    // gives 08:00:02 < 08:00:01, which is false, so no alert.
                    var tmpStartTime = task.StartTime.AddSeconds(2);
                    var tmpEndTime = task.EndTime.AddSeconds(-2);
                    if (mouldTaskList.Any(p => tmpStartTime < p.EndTime && tmpEndTime > p.StartTime && p != task))
                        task.IsAlert = true;
                }
            }
        }

        private void CheckSubResConflict(ProductionTask task, List<ProductionTask> subResTaskList)
        {
            if (!task.IsAlert)
            {
                if (task.SubResStrategysId > 0)
                {
                    // A task with a sub-resource strategy but no sub-resources, or with one marked
                    // deleted, is alerted at once; the overlap test below can only set the same
                    // flag again.
                    if (task.SubResList.Count == 0 || task.SubResList.Any(x => x.State == CYVIVO.Domain.State.Delete))
                        task.IsAlert = true;

                    var tmpStartTime = task.StartTime.AddSeconds(2);
                    var tmpEndTime = task.EndTime.AddSeconds(-2);
                    if (subResTaskList != null && subResTaskList.Any(p =>
                        tmpStartTime < p.EndTime && tmpEndTime > p.StartTime && p != task))
                        task.IsAlert = true;
                }
            }
        }

        private void CheckResRelationRuleConflict(ProductionTask task, List<ProductionTask> abountAll)
        {
            // A resource that is missing from the facility dictionary is itself treated as an
            // alert.
            if (!Sim.DicAllFacility.TryGetValue(task.ResourceID, out Facility fa))
            {
                task.IsAlert = true;
                return;
            }

            // If Childs is null, null == 0 is false, so the method goes on; faIds then stays empty
            // and it returns at the count check.
            if (fa.ParentId <= 0 && fa.Childs?.Count == 0)
                return;

            var faIds = new List<double>();
            // A facility whose parent is known is compared only with that parent, otherwise with
            // its children; a parent id missing from the dictionary falls through to the children.
            if (fa.ParentId > 0 && Sim.DicAllFacility.ContainsKey(fa.ParentId))
                faIds.Add(fa.ParentId);
            else if (fa.Childs?.Count > 0)
                faIds = fa.Childs.Select(x => x.ID).ToList();

            if (faIds.Count == 0)
                return;

            var tmpStartTime = task.StartTime.AddSeconds(2);
            var tmpEndTime = task.EndTime.AddSeconds(-2);
            // The task itself is not excluded here, but it can only match if its own ResourceID is
            // among the related ids.
            if (abountAll.Any(p => faIds.Contains(p.ResourceID)
                && tmpStartTime < p.EndTime && tmpEndTime > p.StartTime))
            {
                task.IsAlert = true;
            }
        }

        public bool CheckResRelationParentPlanConflict(ProductionTask task, List<ProductionTask> abountAll, TaskPlanStatus status)
        {
            // The indexer throws KeyNotFoundException for an unknown resource, unlike the
            // TryGetValue in the private variant.
            var fa = Sim.DicAllFacility[task.ResourceID];
            if (fa.ParentId <= 0 && fa.Childs?.Count == 0)
                return false;

            var faIds = new List<double>();
            if (fa.ParentId > 0 && Sim.DicAllFacility.ContainsKey(fa.ParentId))
                faIds.Add(fa.ParentId);
            else if (fa.Childs?.Count > 0)
                faIds = fa.Childs.Select(x => x.ID).ToList();

            if (faIds.Count == 0)
                return false;

            var tmpStartTime = task.StartTime.AddSeconds(2);
            var tmpEndTime = task.EndTime.AddSeconds(-2);
            // Only related tasks whose Status equals the given status count as a clash.
            if (abountAll.Any(p => faIds.Contains(p.ResourceID) && p.Status == status
                && tmpStartTime < p.EndTime && tmpEndTime > p.StartTime))
                return true;

            return false;
        }

        protected virtual bool HasESPrePositionAlert(ProductionTask task, IList<ProductionTask> preTasks)
        {
            // The result is true when task start plus two seconds is earlier than the latest
            // predecessor production end; running tasks on either side are ignored.
            if (preTasks.IsNullOrEmpty() || task.Status == TaskPlanStatus.Running)
                return false;

            var taskDic = preTasks.Where(x => !(x.Status == TaskPlanStatus.Running)).ToList();

            if (taskDic.IsNullOrEmpty())
                return false;

            var hasError = false;
            var tmpStartTime = task.ProductionStartTime.AddSeconds(2);
            hasError = tmpStartTime < taskDic.Max(p => p.ProductionEndTime);

            if (!hasError)
            {
                // The transport-time check runs only when neither this facility nor the
                // predecessor's facility allows parallelism.
                if (!Sim.DicAllFacility[task.ResourceID].IsAllowParallelism)
                {
                    taskDic = taskDic
                        .Where(p => !Sim.DicAllFacility[p.ResourceID].IsAllowParallelism).ToList();
                    if (taskDic.IsNullOrEmpty())
                        return hasError;

                    // ToDictionary throws if two predecessors share an ID.
                    Dictionary<string, ProductionTask> preTaskDic = taskDic.ToDictionary(p => p.ID);
                    foreach (var detail in task.ActiveDetails)
                    {
                        // Predecessor details that have transport time and whose next process is
                        // this detail's process are selected.
                        var prePrcTasks = taskDic.SelectMany(p => p.ActiveDetails)
                            .Where(p => p.TransportTime > 0
                                && p.NextProceTechOrderID == detail.ProcessTechOrderID).ToList();

                        foreach (var pp in prePrcTasks)
                        {
                            var pt = preTaskDic[pp.TaskPlanID];

                            // TransportTime is taken as seconds and converted to hours (1800 gives
                            // 0.5), then added to the predecessor's end on its resource's
                            // calendar.
                            hasError = tmpStartTime < Sim.CalPool.CalculateOffsetDateTime(
                                pt.ResourceID, pt.ProductionEndTime, pp.TransportTime / 3600.0, false);

                            if (hasError)
                                break;
                        }

                        if (hasError)
                            break;
                    }
                }
            }

            return hasError;
        }

        protected virtual bool HasESPostPositionAlert(ProductionTask task, IList<ProductionTask> nextTasks)
        {
            // This mirrors the predecessor check: an alert is raised when task end minus two
            // seconds falls after the earliest start among non-running successors.
            if (nextTasks.IsNullOrEmpty() || task.Status == TaskPlanStatus.Running)
                return false;

            var hasError = false;

            var taskDic = nextTasks.Where(x => !(x.Status == TaskPlanStatus.Running)).ToList();
            if (taskDic.IsNullOrEmpty())
                return false;

            hasError = task.ProductionEndTime.AddSeconds(-2) > taskDic.Min(p => p.ProductionStartTime);

            if (!hasError)
            {
                if (!Sim.DicAllFacility[task.ResourceID].IsAllowParallelism)
                {
                    taskDic = taskDic
                        .Where(p => !Sim.DicAllFacility[p.ResourceID].IsAllowParallelism).ToList();
                    if (taskDic.IsNullOrEmpty())
                        return hasError;

                    Dictionary<string, ProductionTask> nextTaskDic = taskDic.ToDictionary(p => p.ID);
                    foreach (var detail in task.ActiveDetails.Where(p => p.TransportTime > 0 && p.NextProceTechOrderID > 0))
                    {
                        // The end is pushed forward by the transport time on this task's resource
                        // calendar, then moved back two seconds before it is compared with the
                        // start of each successor detail that runs the next process.
                        var endTime = Sim.CalPool.CalculateOffsetDateTime(
                            task.ResourceID, task.ProductionEndTime, detail.TransportTime / 3600.0, false)
                                .AddSeconds(-2);

                        hasError = taskDic.SelectMany(p => p.ActiveDetails).Any(p =>
                            p.ProcessTechOrderID == detail.NextProceTechOrderID
                                && endTime > nextTaskDic[p.TaskPlanID].ProductionStartTime);

                        if (hasError)
                            break;
                    }
                }
            }

            return hasError;
        }
    }
}
