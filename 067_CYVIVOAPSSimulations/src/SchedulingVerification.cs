/*
 * Checks a simulation's changed production tasks before they are saved. InitData must run first:
 * it takes the changed tasks from the simulation, loads the stored tasks and resource records for
 * the same resources, and fills the fields that the three checks read. Verification runs the basic
 * checks, the time-overlap check and the process-order check in that order. It gathers their
 * errors and turns the task IDs in them back into simulation tasks. The basic checks throw
 * exceptions and do not collect errors, so any failure there stops the whole run.
 */
using System;
using System.Collections.Generic;
using CYVIVO.APS.Common.Schedulings;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.ProcessTechOrders;

namespace CYVIVO.APS.Simulations
{
    /// <summary>
    /// 校验计划是否正确
    /// </summary>
    [Serializable]
    public class SchedulingVerification
    {
        private Simulation Sim { get; set; }

        private Dictionary<double, FacilityVerification> DicFacilityVerification { get; set; } = new Dictionary<double, FacilityVerification>();
        private List<Facility> LstFacility { get; set; } = new List<Facility>();
        private List<ProductionTask> LstChanges { get; set; } = new List<ProductionTask>();
        private List<ProductionTaskNarrow> LstTaskNarrow { get; set; }
        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData(Simulation sim)
        {
            this.Sim = sim;
            // Only tasks whose OperateType is not NoChange are checked. Everything below works
            // from this list.
            LstChanges = sim.DicAllProdTask.Values.Where(x => x.OperateType != DBOperateType.NoChange).ToList();
            var lstFacId = LstChanges.Select(x => x.ResourceID).Distinct().ToList();
            // Resource IDs that are not in the simulation's facility dictionary are dropped here,
            // so the resource checks in MainVerification never see them.
            LstFacility = lstFacId.Where(p => sim.DicAllFacility.ContainsKey(p)).Select(p => sim.DicAllFacility[p]).ToList();
            // Stored tasks on the same resources within the simulation window are loaded. They are
            // flagged FromDB so that overlap messages can mark them.
            LstTaskNarrow = AppRuntime.Service.Resolve<PlanTaskController>().GetProductionTaskNarrow(sim.DateStart, sim.DateEnd, lstFacId).ToList();
            LstTaskNarrow.ForEach(p => p.FromDB = true);
            var wipResources = AppRuntime.Service.Resolve<WipResourceExController>().GetWipResourcForVfc(lstFacId);
            // ToDictionary throws if two resource records share an ID.
            DicFacilityVerification = wipResources.ToDictionary(x => x.ID);
        }
        /// <summary>
        /// 验证计划是否符合要求
        /// </summary>
        /// <param name="errors">返回计划校验错误结果</param>
        /// <returns>返回验证不通过的计划集合</returns>
        public List<ProductionTask> Verification(ref List<PlanTaskError> errors)
        {
            List<PlanTaskError> result = MainVerification();
            List<PlanTaskError> taskResult = TaskVerification();
            result.AddRange(taskResult);
            List<PlanTaskError> taskExistenceResult = TaskExistence();
            result.AddRange(taskExistenceResult);
            // When nothing fails, the caller's errors list is left as it was passed in.
            if (result.Count == 0)
                return new List<ProductionTask>();
            errors = result;
            // A task with several errors is returned only once. IDs not in DicAllProdTask, such as
            // stored tasks that only came from LstTaskNarrow, are dropped.
            var lstDel = result.Select(x => x.PlanTaskId).Distinct().ToList();
            return lstDel.Where(p => Sim.DicAllProdTask.ContainsKey(p)).Select(p => Sim.DicAllProdTask[p]).ToList();
        }

        /// <summary>
        /// 基本验证
        /// </summary>
        private List<PlanTaskError> MainVerification()
        {
            // Every check below throws, so whenever this method returns, the list is empty.
            List<PlanTaskError> result = new List<PlanTaskError>();
            foreach (var item in LstChanges)
            {
                if (item.ResourceID <= 0)
                    throw new ValidationException("存在没有分配生产资源的计划");
                // MinValue and MaxValue are treated as unset times.
                if (item.StartTime == DateTime.MinValue || item.StartTime == DateTime.MaxValue
                    || item.EndTime == DateTime.MinValue || item.EndTime == DateTime.MaxValue)
                    throw new ValidationException("请检查计划的开始、结束时间（不能等于最小值、最大值）");

                // Only tasks being deleted may lack a plan number.
                if (item.OperateType != DBOperateType.Delete && string.IsNullOrEmpty(item.PlanNo))
                    throw new ValidationException("计划单号不能为空！请检查创建计划单逻辑");

                // Added and modified tasks need at least one active detail. Other operation types
                // skip this check.
                if ((item.OperateType == DBOperateType.Add || item.OperateType == DBOperateType.Modify) && !item.ActiveDetails.Any())
                    throw new ValidationException("存在没有计划明细的计划数据");
            }
            foreach (var item in LstFacility)
            {
                // Each resource in the change set must still exist in the current resource records
                // loaded by InitData. It must also have the same process type and be Enabled.
                if (!DicFacilityVerification.TryGetValue(item.ID, out FacilityVerification get))
                {
                    var displayStr = "[" + item.Code + "," + item.FacilityName + "]";
                    throw new SchedulingException("保存失败，找不着对应的资源{0}".FormatArgs(displayStr));
                }
                if (get.ProcessTechTypeId != item.ProcessTechTypeId)
                {
                    var displayStr = "[" + item.Code + "," + item.FacilityName + "]";
                    throw new SchedulingException("保存失败，资源 {0} 制程类型被修改".FormatArgs(displayStr));
                }
                if (get.State != CYVIVO.Resources.WipResources.ResourceState.Enabled)
                {
                    var displayStr = "[" + item.Code + "," + item.FacilityName + "]";
                    throw new SchedulingException("保存失败，资源 {0} 未被启用".FormatArgs(displayStr));
                }
            }
            return result;
        }
        private List<PlanTaskError> TaskVerification()
        {
            List<PlanTaskError> result = new List<PlanTaskError>();

            var changeIds = new HashSet<string>(LstChanges.Select(x => x.ID));
            // Stored rows for changed tasks are removed so that the in-memory version replaces
            // them. Deleted tasks are not added back below, so they drop out of the comparison
            // entirely.
            LstTaskNarrow.RemoveAll(x => changeIds.Contains(x.ID));
            List<ProductionTaskNarrow> lstAll = new List<ProductionTaskNarrow>();
            lstAll.AddRange(LstTaskNarrow);
            lstAll.AddRange(LstChanges.Where(x => x.OperateType != DBOperateType.Delete).Select(x => new ProductionTaskNarrow
            {
                ID = x.ID,
                Start = x.StartTime,
                End = x.EndTime,
                ResourceID = x.ResourceID,
                PlanNo = x.PlanNo,
                Status = x.Status,
                FromDB = false
            }));
            // Tasks starting inside the frozen area or already in production are not compared.
            // Sorting by start lets each task's comparisons stop once later tasks start after its end.
            lstAll = lstAll.Where(x => x.Start > Sim.DateFrozenArea && x.Status != TaskPlanStatus.InProduction).OrderBy(x => x.Start).ToList();
            var tasksDic = lstAll.GroupBy(x => x.ResourceID);
            foreach (var item in tasksDic)
            {
                // Resources the simulation does not know, and resources that allow parallel tasks,
                // are not checked for overlaps.
                if (!Sim.DicAllFacility.TryGetValue(item.Key, out Facility fac) || fac.IsAllowParallelism)
                    continue;
                if (!fac.IsActivity)//没策略 就不需要判断
                    continue;

                int count = item.Count();
                var prodArray = item.ToArray();
                // Each task is compared with every later task that starts before it ends. A task
                // in two overlapping pairs gets two errors.
                for (int i = 0; i < count; i++)
                {
                    for (int index = i + 1; index < count; index++)
                    {
                        // This has the same 2-second tolerance as JudgeOverlap. Because the list
                        // is sorted by start, every later task has an even smaller End minus
                        // Start, so the inner loop can stop here.
                        if ((prodArray[i].End - prodArray[index].Start).TotalSeconds <= 2)
                            break;
                        // Once past the break, this only adds the check that task i starts before
                        // the other task ends.
                        if (JudgeOverlap(prodArray[i], prodArray[index]))
                        {
                            var msg = "生产资源:{0} 的计划{1} 与 {2} 存在重叠现象".L10N().FormatArgs(fac.FacilityName, GetTaskStr(prodArray[i]), GetTaskStr(prodArray[index]));
                            result.Add(new PlanTaskError(prodArray[i].ID, msg));
                            result.Add(new PlanTaskError(prodArray[index].ID, msg));
                        }
                    }
                }
            }
            return result;
        }

        private List<PlanTaskError> TaskExistence()
        {
            if (!LstChanges.Any())
                return new List<PlanTaskError>();
            // One row is made per active detail, keeping the owning task ID. A task with several
            // affected details can therefore get several errors.
            var lst = LstChanges.SelectMany(x => x.ActiveDetails.Select(p => new { x.ID, p.TopOrderId, p.ProcessTechOrderID, p.ProcessTechOrderCode })).ToList();
            var topIds = lst.Select(p => p.TopOrderId).Distinct().ToList();
            var techOrderIds = new HashSet<double>();
            // topIds is empty only when lst is empty, so this only avoids a lookup with no IDs.
            if (topIds.Any())
            {
                var lstTechs = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetTechOrderIdByTopOrderId(topIds);
                techOrderIds = new HashSet<double>(lstTechs);
            }
            var result = new List<PlanTaskError>();
            foreach (var item in lst)
            {
                // A detail passes when its process order is still among the orders currently
                // linked to any of the top orders in the batch.
                if (techOrderIds.Contains(item.ProcessTechOrderID))
                    continue;
                result.Add(new PlanTaskError(item.ID, "制程单:[{0}]已被删除".L10N().FormatArgs(item.ProcessTechOrderCode)));
            }
            return result;
        }

        private string GetTaskStr(ProductionTaskNarrow task)
        {
            var taskStr = task.PlanNo;
            if (task.FromDB)
                taskStr += "(来源数据库数据)";
            return taskStr;
        }
        /// <summary>
        /// 计算x y 任务时间 是否存在交集 (重叠不超过2s的不算)
        /// </summary>
        private bool JudgeOverlap(ProductionTaskNarrow x, ProductionTaskNarrow y)
        {
            // The result is true when the overlap exceeds 2 seconds. For example, if x ends at
            // 10:00:00 and y starts at 09:59:59, the difference is 1 second, which is no overlap.
            // If y starts at 09:59:00, the difference is 60 seconds, which counts as an overlap as
            // long as x starts before y ends.
            return x.Start < y.End && (x.End - y.Start).TotalSeconds > 2;
        }
    }
}
