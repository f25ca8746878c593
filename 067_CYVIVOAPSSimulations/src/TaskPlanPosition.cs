/*
 * Builds predecessor and successor lookups for a set of production tasks, where tasks are linked
 * through the process-tech order IDs in their active details. The constructor first calls
 * ToPTOrderTask to index tasks in two temporary maps: one by each detail's own order ID, and one
 * by each detail's next order ID. It then walks every detail once, filling per-task neighbour
 * lists and per-order-ID lists. After that it empties the temporary maps. The four getters only
 * read the finished maps, and Clear releases all of them, so lookups must happen before Clear.
 */
using CYVIVO.APS.Common.Schedulings;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.Simulations
{
    public class TaskPlanPosition
    {
        /// <summary>
        /// Keyed by a detail's own ProcessTechOrderID; holds the tasks that own a detail at that
        /// detail's next order ID.
        /// </summary>
        Dictionary<double, List<ProductionTask>> NextTPDic;
        /// <summary>
        /// Keyed by a detail's own ProcessTechOrderID; holds the tasks whose detail names that ID
        /// as its next order.
        /// </summary>
        Dictionary<double, List<ProductionTask>> PreTPDic;

        /// <summary>
        /// Keyed by task ID; holds the distinct successor tasks across all of that task's active
        /// details.
        /// </summary>
        Dictionary<string, List<ProductionTask>> NextTaskDic;
        Dictionary<string, List<ProductionTask>> PreTaskDic;

        Dictionary<double, List<ProductionTask>> PTOrderTaskDic;
        Dictionary<double, List<ProductionTask>> NextPTOrderTaskDic;

        /// <summary>
        /// Example: task A has a detail with order 10 and next order 20, and task B has a detail
        /// with order 20. For B, NextPTOrderTaskDic[20] is [A], so A becomes B's predecessor and
        /// PreTPDic[20] is [A]. For A, PTOrderTaskDic[20] is [B], so B becomes A's successor and
        /// NextTPDic[10] is [B].
        /// </summary>
        public TaskPlanPosition(List<ProductionTask> taskPlanList)
        {
            taskPlanList = taskPlanList.Distinct().ToList();
            NextTPDic = new Dictionary<double, List<ProductionTask>>();
            PreTPDic = new Dictionary<double, List<ProductionTask>>();

            NextTaskDic = new Dictionary<string, List<ProductionTask>>();
            PreTaskDic = new Dictionary<string, List<ProductionTask>>();

            if (taskPlanList != null)
            {
                ToPTOrderTask(taskPlanList);
                foreach (ProductionTask tp in taskPlanList)
                {
                    List<ProductionTask> preTaskPlanList = new List<ProductionTask>();
                    // Add throws on a repeated key, so each task ID must be unique among the
                    // distinct tasks.
                    PreTaskDic.Add(tp.ID, preTaskPlanList);

                    List<ProductionTask> nextTaskPlanList = new List<ProductionTask>();
                    NextTaskDic.Add(tp.ID, nextTaskPlanList);

                    foreach (ProductionTaskDetail tpDetail in tp.ActiveDetails)
                    {
                        List<ProductionTask> tempTaskPlanList;
                        if (NextPTOrderTaskDic.TryGetValue(tpDetail.ProcessTechOrderID, out tempTaskPlanList))
                        {
                            // The first task reaching an order ID fixes this entry, which is the
                            // shared list itself; later tasks with the same order ID reuse it.
                            if (!PreTPDic.ContainsKey(tpDetail.ProcessTechOrderID)) { PreTPDic.Add(tpDetail.ProcessTechOrderID, tempTaskPlanList); }
                            preTaskPlanList.AddRange(tempTaskPlanList);
                        }
                        if (tpDetail.NextProceTechOrderID.HasValue)
                        {
                            if (PTOrderTaskDic.TryGetValue(tpDetail.NextProceTechOrderID.Value, out List<ProductionTask> nextPt))
                            {
                                if (!NextTPDic.ContainsKey(tpDetail.ProcessTechOrderID)) { NextTPDic.Add(tpDetail.ProcessTechOrderID, nextPt); }
                                nextTaskPlanList.AddRange(nextPt);
                            }
                        }
                    }

                    // A task with several details can reach the same neighbour more than once, so
                    // duplicates are removed before storing.
                    NextTaskDic[tp.ID] = nextTaskPlanList.Distinct().ToList();
                    PreTaskDic[tp.ID] = preTaskPlanList.Distinct().ToList();
                }
                // Clear removes only dictionary entries, so the lists already shared into PreTPDic
                // and NextTPDic stay filled.
                PTOrderTaskDic.Clear();
                NextPTOrderTaskDic.Clear();
            }
         }

        /// <summary>
        /// Returns the stored list itself, so any change a caller makes to it alters this map. An
        /// unknown task ID gets a new empty list.
        /// </summary>
        public List<ProductionTask> GetNextTaskPlan(ProductionTask tp)
        {
            List<ProductionTask> nextTaskPlanList = null;
            if (!NextTaskDic.TryGetValue(tp.ID, out nextTaskPlanList))
            {
                nextTaskPlanList = new List<ProductionTask>();
            }
            return nextTaskPlanList;
        }

        /// <summary>
        /// Looks up by the detail's own order ID, not its next order ID, and returns the tasks at
        /// the next step.
        /// </summary>
        public List<ProductionTask> GetNextTaskPlan(ProductionTaskDetail tpDetail)
        {
            List<ProductionTask> nextTaskPlanList = null;
            if (!NextTPDic.TryGetValue(tpDetail.ProcessTechOrderID, out nextTaskPlanList))
            {
                nextTaskPlanList = new List<ProductionTask>();
            }
            return nextTaskPlanList;
        }

        public List<ProductionTask> GetPreTaskPlan(ProductionTask tp)
        {
            List<ProductionTask> preTaskPlanList;
            if (!PreTaskDic.TryGetValue(tp.ID, out preTaskPlanList))
            {
                preTaskPlanList = new List<ProductionTask>();
            }
            return preTaskPlanList;
        }

        /// <summary>
        /// Returns the tasks whose details point to this detail's order ID as their next step, or a
        /// new empty list when none do.
        /// </summary>
        public List<ProductionTask> GetPreTaskPlan(ProductionTaskDetail tpDetail)
        {
            List<ProductionTask> preTaskPlanList;
            if (!PreTPDic.TryGetValue(tpDetail.ProcessTechOrderID, out preTaskPlanList))
            {
                preTaskPlanList = new List<ProductionTask>();
            }
            return preTaskPlanList;
        }

        /// <summary>
        /// Sets every map to null after emptying it, so any getter called afterwards fails on a
        /// null dictionary.
        /// </summary>
        public void Clear()
        {
            if (NextTPDic!=null)
            {
                NextTPDic.Clear();
                NextTPDic = null;
            }

            if (PreTPDic!=null)
            {
                PreTPDic.Clear();
                PreTPDic = null;
            }

            if (NextTaskDic!=null)
            {
                NextTaskDic.Clear();
                NextTaskDic = null;
            }

            if (PreTaskDic!=null)
            {
                PreTaskDic.Clear();
                PreTaskDic = null;
            }

            if (PTOrderTaskDic != null)
            {
                PTOrderTaskDic.Clear();
                PTOrderTaskDic = null;
            }

            if (NextPTOrderTaskDic!=null)
            {
                NextPTOrderTaskDic.Clear();
                NextPTOrderTaskDic = null;
            }
        }

        /// <summary>
        /// A task is added once per active detail, so a list can hold the same task more than once.
        /// The constructor removes repeats only from the per-task lists.
        /// </summary>
        void ToPTOrderTask(List<ProductionTask> productionTaskList)
        {
            PTOrderTaskDic = new Dictionary<double, List<ProductionTask>>();
            NextPTOrderTaskDic = new Dictionary<double, List<ProductionTask>>();
            foreach (var pt in productionTaskList)
            {
                foreach(var item in pt.ActiveDetails)
                {
                    List<ProductionTask> tempList;
                    if (!PTOrderTaskDic.TryGetValue(item.ProcessTechOrderID,out tempList))
                    {
                        tempList = new List<ProductionTask>();
                        PTOrderTaskDic[item.ProcessTechOrderID] = tempList;
                    }
                    tempList.Add(pt);

                    if (item.NextProceTechOrderID.HasValue)
                    {
                        List<ProductionTask> nextTempList;
                        if (!NextPTOrderTaskDic.TryGetValue(item.NextProceTechOrderID.Value,out nextTempList))
                        {
                            nextTempList = new List<ProductionTask>();
                            NextPTOrderTaskDic[item.NextProceTechOrderID.Value] = nextTempList;
                        }
                        nextTempList.Add(pt);
                    }
                }
            }
        }
    }
}
