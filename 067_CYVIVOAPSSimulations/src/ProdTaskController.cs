/*
 * Recomputes the alert flag of production tasks by checking them against scheduling constraint
 * rules. The public entry takes a set of changed tasks and adds their preceding and following
 * tasks. It then gathers other unfinished tasks that share a mould bar or sub-resource bar with
 * them, including bars passed in by the caller, and hands both groups to ViolateRules. That method
 * adds tasks on facilities that have children or a parent and groups all tasks by mould bar and
 * sub-resource bar. It checks each task against its groups inside a snapshot and marks the task
 * changed when its alert flag flips.
 */
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Simulations;
using CYVIVO.APS.Simulations.Solver;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    [Service(FallbackType = typeof(ProdTaskController), ServiceLifeStyle = ServiceLifeStyle.Singleton)]
    public partial class ProdTaskController : DataController
    {
        /// <summary>
        /// The ids in oldMoudleBarId and oldSubResBarIds are added to the bars searched, so tasks
        /// on those bars are re-checked as well; 0 and null add nothing.
        /// </summary>
        public virtual void ConstraintRulesValidation(IReadOnlyCollection<ProductionTask> tasks, SchedulingSnapshotCollection snapshots, double oldMoudleBarId = 0,List<double> oldSubResBarIds = null,bool filterVisible=false)
        {
            // Empty input returns without touching any alert flag, even when old bar ids were
            // supplied.
            if (tasks.Count == 0)
                return;
            List<ProductionTask> msAbountTasks = new List<ProductionTask>();
            // The candidate pool excludes deleted and finished tasks, so those are never pulled in
            // as bar sharers.
            var relTaskPool = Sim.DicAllProdTask.Values.Where(p => p.OperateType != DBOperateType.Delete && p.Status != TaskPlanStatus.Finished).ToList();
            List<ProductionTask> tempTasks = new List<ProductionTask>();
            foreach (var task in tasks)
            {
                tempTasks.Add(task);
                // Neighbours on both sides are included so that relation rules pointing at a
                // changed task are re-evaluated; duplicates are removed below.
                tempTasks.AddRange(Sim.ProdTaskPool.GetPostpositionTasks(task));
                tempTasks.AddRange(Sim.ProdTaskPool.GetPrepositionTasks(task));
            }
            tempTasks = tempTasks.Distinct().ToList();
            List<double> subResIds = new List<double>();

            if (oldSubResBarIds!=null&&oldSubResBarIds.Count>0)
                subResIds.AddRange(oldSubResBarIds);
            // Only tasks with a positive sub-resource strategy id contribute their active
            // sub-resource bar ids.
            subResIds.AddRange(tempTasks.Where(x=>x.SubResStrategysId>0).SelectMany(x=>x.ActiveSubResBarID));
            if (subResIds.Any())
            {
                subResIds = subResIds.Distinct().ToList();
                var hashSubResIds = new HashSet<double>(subResIds);
                // A pool task matches when any entry of its SubResList sits on a collected bar.
                msAbountTasks.AddRange(relTaskPool.Where(x => x.SubResList.Any(p => hashSubResIds.Contains(p.SubResBarId))));
            }
            var relBarIds = tempTasks.Where(x => x.MouldBarId>0).Select(x => x.MouldBarId).ToList();
            if (oldMoudleBarId > 0)
                relBarIds.Add(oldMoudleBarId);
            if (relBarIds.Any())
            {
                var hashBarIds = new HashSet<double>(relBarIds.Distinct());
                msAbountTasks.AddRange(relTaskPool.Where(p => hashBarIds.Contains(p.MouldBarId)));
            }

            var hashRelTaskIds = new HashSet<string>(tempTasks.Select(p => p.ID));
            // Tasks already in tempTasks are dropped here so they are not passed twice. A task
            // matching both a mould bar and a sub-resource bar can still appear twice, which the
            // Distinct in ViolateRules handles.
            msAbountTasks = msAbountTasks.Where(p => !hashRelTaskIds.Contains(p.ID)).ToList();

            if (filterVisible)
            {
                var stepManager = Sim.ManualSolutionManager.GetJobStepManager();
                // With filterVisible set, tasks the job step manager reports as unoptimization
                // jobs are removed from both lists.
                tempTasks = tempTasks.Where(p => !stepManager.IsUnOptimizationJob(p.ID)).ToList();
                msAbountTasks = msAbountTasks.Where(p => !stepManager.IsUnOptimizationJob(p.ID)).ToList();
            }
            ViolateRules(tempTasks, msAbountTasks, snapshots);
        }

        public virtual void ConstraintRulesValidation(IReadOnlyCollection<ProductionTask> tasks)
        {
            // Checks only the given tasks with no bar sharers and a throwaway snapshot collection.
            // ViolateRules still adds the facility-related tasks.
            ViolateRules(tasks, new List<ProductionTask>(), new SchedulingSnapshotCollection());
        }

        protected virtual void ViolateRules(IReadOnlyCollection<ProductionTask> tasks, IReadOnlyCollection<ProductionTask> msAbountTasks, SchedulingSnapshotCollection snapshots)
        {
            var allTask = new List<ProductionTask>();
            allTask.AddRange(msAbountTasks);
            allTask.AddRange(tasks);
            // These are facilities with child facilities or a positive parent id; their unfinished
            // tasks are added below and passed to every per-task check.
            var allQualityEvents = Sim.DicAllFacility.Values.Where(x => x.Childs?.Count > 0 || x.ParentId > 0).Select(x => x.ID).Distinct().ToList();
            List<ProductionTask> involvedTask = Sim.ProdTaskPool.GetResourceProductionTask(allQualityEvents).Where(p => p.Status != TaskPlanStatus.Finished).ToList();
            allTask.AddRange(involvedTask);
            // The ordering runs before Distinct, which keeps first occurrences in order, so the
            // latest-starting tasks are checked first.
            allTask = allTask.Where(p => p.Status != TaskPlanStatus.Finished && p.OperateType != DBOperateType.Delete)
                .OrderByDescending(p => p.StartTime).ToList();
            allTask = allTask.Distinct().ToList();
            // Each mould bar id maps to every task on it, including the task being checked.
            var moudleDic = allTask.Where(p => p.MouldBarId > 0).GroupBy(p => p.MouldBarId).ToDictionary(p => p.Key, p => p.ToList());

            var suberDic = allTask.Where(p => p.SubResStrategysId > 0).SelectMany(p => p.SubResList)
                .GroupBy(p => p.SubResBarId).ToDictionary(p => p.Key, p => p.ToList());
            Dictionary<double, List<ProductionTask>> dicSubResTask = new Dictionary<double, List<ProductionTask>>();
            foreach (var item in suberDic)
            {
                var tmp = new List<ProductionTask>();
                foreach (var subRes in item.Value)
                {
                    ProductionTask t = null;
                    // Sub-resource entries are resolved back to tasks by TaskPlanID. Unknown ids
                    // are skipped, and a bar with no resolved task gets no key, leaving
                    // subResTasks null for it.
                    if (Sim.DicAllProdTask.TryGetValue(subRes.TaskPlanID, out t))
                        tmp.Add(t);
                }
                if (tmp.Any())
                    dicSubResTask.Add(item.Key,tmp.Distinct().ToList());
            }
            foreach (var task in allTask)
            {
                List<ProductionTask> mouldTasks = null;
                if (task.MouldBarId > 0)
                    moudleDic.TryGetValue(task.MouldBarId, out mouldTasks);

                List<ProductionTask> subResTasks = null;
                if (task.SubResStrategysId > 0)
                {
                    var subResIds = task.ActiveSubResBarID.ToList();
                    // With several bars the lists are merged and deduplicated; for example, bars
                    // with tasks {A,B} and {B,C} give {A,B,C}.
                    if (subResIds.Count == 1)
                    {
                        dicSubResTask.TryGetValue(subResIds.First(), out subResTasks);
                    }
                    else
                    {
                        subResTasks = subResIds.Where(p => dicSubResTask.ContainsKey(p)).SelectMany(p => dicSubResTask[p]).Distinct().ToList();
                    }
                }

                // The snapshot is taken before the check so that OldAlert holds the previous flag.
                // A change from false to true, or the reverse, then marks the task changed.
                var snapshot = snapshots.CreateSnapshot<TaskAlertSnapshot, ProductionTask>(task);
                ViolateRules(task, mouldTasks, subResTasks, involvedTask);

                if (snapshot is TaskAlertSnapshot alertSnapshot && alertSnapshot.OldAlert != task.IsAlert)
                    task.MarkChanged();

                snapshot.SaveNewValues();
            }
        }

        protected virtual void ViolateRules(ProductionTask task,List<ProductionTask> mouldTaskList, List<ProductionTask> subResTaskList, List<ProductionTask> relationFaVps)
        {
            // The flag is reset on every pass, so an alert raised earlier clears unless a rule
            // raises it again.
            task.IsAlert = false;
            if (task.EarliestStartDate.HasValue && task.ProductionStartTime < task.EarliestStartDate.Value)
                task.IsAlert = true;
            // The mould, sub-resource and facility checks always run, whatever the earliest-start
            // test found.
            CheckMoudleConflict(task, mouldTaskList);
            CheckSubResConflict(task, subResTaskList);
            CheckResRelationRuleConflict(task, relationFaVps);
            List<ProductionTask> relTasks = null;
            //先检查紧前的所有规则
            if (!task.IsAlert)
            {
                // Relation rules run in the order ES predecessors, SS predecessors, ES successors,
                // SS successors, and the first one that raises the alert skips the rest.
                relTasks = GetRelationTasks(task.PrepositionRelationTasks, ProductRelation.ES);
                if (relTasks.IsNotEmpty() && HasESPrePositionAlert(task, relTasks))
                    task.IsAlert = true;
            }
            if (!task.IsAlert)
            {
                relTasks = GetRelationTasks(task.PrepositionRelationTasks, ProductRelation.SS);
                if (relTasks.IsNotEmpty() && HasSSPrePositionAlert(task, relTasks))
                    task.IsAlert = true;
            }
            if (!task.IsAlert)
            {
                relTasks = GetRelationTasks(task.PostpositionRelationTasks, ProductRelation.ES);
                if (relTasks.IsNotEmpty() && HasESPostPositionAlert(task, relTasks))
                    task.IsAlert = true;
            }
            if (!task.IsAlert)
            {
                relTasks = GetRelationTasks(task.PostpositionRelationTasks, ProductRelation.SS);
                if (relTasks.IsNotEmpty() && HasSSPostPositionAlert(task, relTasks))
                    task.IsAlert = true;
            }
        }
    }
}
