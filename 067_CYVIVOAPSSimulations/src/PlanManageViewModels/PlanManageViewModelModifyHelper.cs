/*
 * Imports edited plan rows into a scheduling simulation, places them on their resources, and saves
 * the result. The public entry point keeps only rows with a RequireDelivery value and orders them
 * by that date. It reads the import mode and, in ImportDifferently mode, the latest end time of
 * the affected product orders. It then runs three private steps in a fixed order: build the
 * Simulation over a padded date window, turn each row into a new ProductionTask while pushing
 * overlapping tasks later, then save. These steps share state through private fields, and
 * IdsOfNewPlanTaskToImport keeps growing across calls on the same instance.
 */
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.ProductionOrders.Configs;
using CYVIVO.APS.Simulations.PlanManageViewModels.Configs;
using CYVIVO.APS.Simulations.PlanManageViewModels.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common;

namespace CYVIVO.APS.Simulations.PlanManageViewModels
{
    public class PlanManageViewModelModifyHelper
    {
        public virtual void ImportPlanManageViewModels(EntityList<PlanManageViewModel> entityList)
        {
            if (entityList == null || !entityList.Any()) return;
            // Rows with no RequireDelivery are dropped, and the ordering sets both which plan
            // number each row gets and the order of placement, so earlier-delivery tasks claim
            // time slots first.
            EntityListToImport = entityList.Where(p => p.RequireDelivery.HasValue).OrderBy(p => p.RequireDelivery.Value).AsEntityList();
            if (!EntityListToImport.Any()) return;
            ImportMode = ConfigService.GetConfig<ImportModeConfigValue>(new ImportModeConfig(), typeof(PlanManageViewModel)).ImportMode;
            // Only ImportDifferently queries the product orders' latest end time, and
            // LoadSimulation uses it to widen the loaded window.
            if (ImportMode == ImportMode.ImportDifferently)
            {
                ProductOrderMaxDate = Service.Resolve<PlanManageViewModelController>().GetMaxEndTimeByProductOrderIds(EntityListToImport.Select(p => p.ProductOrderId).Distinct().ToList());
            }
            LoadSimulation();
            ExecuteImportWithSimulation();
            SavePlans();
        }

        private void LoadSimulation()
        {
            Simulation = new Simulation();
            // With earliest start S and latest end E, ImportFull loads S minus 12 months to E plus
            // 6 months, and the other modes load S minus 1 month to E plus 6 months.
            var minDate = EntityListToImport.Select(p => p.StartTime).Min();
            var maxDate = EntityListToImport.Select(p => p.EndTime).Max();
            if (ProductOrderMaxDate.HasValue && ProductOrderMaxDate.Value > maxDate) maxDate = ProductOrderMaxDate.Value;
            minDate = minDate.AddMonths(ImportMode == ImportMode.ImportFull ? -12 : -1);
            maxDate = maxDate.AddMonths(6);
            List<double> resIds = null;
            // Resource ids are the rows' WorkshopId values, kept only in ImportDifferently with
            // duplicates not removed, and they stay null in the other modes.
            if (ImportMode == ImportMode.ImportDifferently)
            {
                resIds = EntityListToImport.Where(p => p.WorkshopId.HasValue).Select(p => p.WorkshopId.Value).ToList();
            }
            Simulation.LoadSimulationForModifyPlanManage(minDate, maxDate, resIds);
        }

        /// <summary>
        /// 预排任务排程
        /// </summary>
        private void ExecuteImportWithSimulation()
        {
            // Tasks with these two statuses are never removed or pushed by this import, and their
            // ids go into the list given to neighbour lookups.
            var exceptedStatus = new List<TaskPlanStatus>() { TaskPlanStatus.已下发, TaskPlanStatus.正在生产 };
            // In ImportFull every pooled task without one of these statuses is removed, so only
            // those statuses remain around the imported rows.
            if (ImportMode == ImportMode.ImportFull)
            {
                var prodTasks = Simulation.ProdTaskPool.DicAllProdTask.Values.Where(p => !exceptedStatus.Contains(p.Status)).ToList();
                foreach (var pt in prodTasks)
                {
                    Simulation.ProdTaskPool.RemoveTask(pt);//预排任务要排程的当前单号的，直接去掉
                }
            }

            var planNoConfig = ConfigService.GetConfig<PlanNoConfigValue>(new PlanNoConfig(), typeof(ProductOrder));
            // Plan numbers must come from a configured number rule, otherwise the import stops
            // with a validation error before any task is created.
            if (planNoConfig == null || planNoConfig.NumberRule == null)
            {
                throw new ValidationException("未找到计划单号生成规则，请检查规则配置".L10N());
            }
            // One number is reserved per imported row and assigned by position in the sorted list.
            var planNos = Service.Resolve<NumberRuleController>().GenerateSegment(planNoConfig.NumberRule.Id, EntityListToImport.Count).ToList();
            var excetedIds = Simulation.ProdTaskPool.DicAllProdTask.Values.Where(p => exceptedStatus.Contains(p.Status)).Select(p => p.ID).ToList();

            for (var i = 0; i < EntityListToImport.Count; i++)
            {
                EntityListToImport[i].PlanNo = planNos[i];
                var pt = InitProductionTask(EntityListToImport[i]);
                // A new task that already has a protected status is left where it is, but its id
                // joins the list so later imports are treated the same way as other protected
                // tasks.
                if (!exceptedStatus.Contains(pt.Status)) CleanUpOverlapping(pt, excetedIds);
                else excetedIds.Add(pt.ID);
                Simulation.ProdTaskPool.AddProductionTask(pt, true);//当前预排任务生产要排的任务，且要进行拆分合并
                // Recording the id lets CleanUpOverlapping move a later import past this task
                // instead of pushing it.
                IdsOfNewPlanTaskToImport.Add(pt.ID);
            }
        }

        HashSet<string> IdsOfNewPlanTaskToImport = new HashSet<string>();

        private ProductionTask InitProductionTask(PlanManageViewModel plan)
        {
            var pt = ProductionTask.CreateProductionTask(Simulation.ProdTaskPool);
            pt.PlanNo = plan.PlanNo;
            pt.ID = Guid.NewGuid().ToString();
            pt.Details.Add(InitProductionTaskDetail(plan, pt.ID));
            pt.SetResourceTime(plan.ResourceId, plan.StartTime, plan.EndTime);
            pt.StartTime = plan.StartTime;
            pt.EndTime = plan.EndTime;
            // Duration is counted as working hours on the resource's calendar, and is later used
            // to recompute the end when the task is shifted.
            pt.Duration = Simulation.CalPool.CalculateWorkHours(plan.ResourceId, plan.StartTime, plan.EndTime, false);
            // Without a status on the row, the task keeps the default set by CreateProductionTask.
            if(plan.Status.HasValue)pt.Status = plan.Status.Value;
            pt.SetOperateType(DBOperateType.Create);
            return pt;
        }

        private ProductionTaskDetail InitProductionTaskDetail(PlanManageViewModel plan, string taskPlanId)
        {
            var td = new ProductionTaskDetail();
            td.ID = Guid.NewGuid().ToString();
            td.TaskPlanID = taskPlanId;
            td.ProcessTechOrderID = plan.ProcessTechOrderId;
            td.NextProceTechOrderID = plan.ProcessTechOrder.NextProcessTechOrderId;
            td.PlanAmount = (double)plan.PlanAmount;
            td.PromiseDelivery = plan.ProductOrder.PromiseDelivery;
            td.RequireDelivery = plan.ProductOrder.RequireDelivery;
            td.ProcessTechItemId = plan.ProcessTechOrder.ItemId;
            // The item id is taken from the process order's item, not from the row.
            td.ItemID = td.ProcessTechItemId;

            td.TransferBatch = plan.ProcessTechOrder.TransferBatch;
            td.TransportTime = plan.ProcessTechOrder.TransportTime;
            td.ProductOrderID = plan.ProductOrderId;
            td.AlgorithmMarking = plan.ProcessTechOrder.ProcessTech.AlgorithmMarking;
            td.ProcessTechTypeId = plan.ProcessTechOrder.ProcessTech.ProcessTechTypeId;
            td.RawMaterialDate = plan.ProcessTechOrder.RawMaterialDate;
            td.CruxCompleteDate = plan.ProcessTechOrder.CruxCompleteDate;
            td.OperateType = DBOperateType.Create;
            td.OrderType = plan.ProductOrder.OrderType;
            td.WorkOrder = plan.WorkOrder;
            td.WorkOrderType = plan.WorkOrderType;
            return td;
        }

        /// <summary>
        /// Resolves overlaps for a new task on its resource. If the previous task runs past the new
        /// start, the new task starts at that task's end. Then it walks the following tasks in time
        /// order. Each id it visits is added to the list passed to the pool lookups, which moves
        /// each lookup past tasks already handled.
        /// </summary>
        private void CleanUpOverlapping(ProductionTask pt, List<string> excetedIds)
        {
            /* 预排任务要排程一定是不重叠、不冲突的，只需要清理预先已排好并下达的任务 */
            var ids = new List<string>();
            ids.AddRange(excetedIds);
            //开始时间往前一个
            var preTask = Simulation.ProdTaskPool.GetResourcePreTask(pt.StartTime, pt.ResourceID, ids);
            // A new task whose start falls inside the previous task is shifted to begin when that
            // task ends, and its end is recomputed by offsetting its working-hour Duration from
            // there.
            if (preTask != null && preTask.EndTime > pt.StartTime)
            {
                SetStartOrEndTimes(pt, preTask.EndTime, true);
                SetStartOrEndTimes(pt,
                    Simulation.CalPool.CalculateOffsetDateTime(pt.ResourceID, preTask.EndTime, pt.Duration, true), false);
            }
            //开始时间往后的一个
            ProductionTask nextTask = null;
            if (preTask == null)
            {
                nextTask = Simulation.ProdTaskPool.GetResourceNextTask(pt.StartTime, pt.ResourceID, ids);
            }
            else
            {
                ids.Add(preTask.ID);
                nextTask = Simulation.ProdTaskPool.GetResourceNextTask(preTask.StartTime, pt.ResourceID, ids);
            }
            if (nextTask == null) return;
            //循环后面的任务往后排序
            ids.Add(nextTask.ID);
            // The task after next is looked up before nextTask is moved, so each step advances
            // along the original order.
            var nextNextTask = Simulation.ProdTaskPool.GetResourceNextTask(nextTask.StartTime, pt.ResourceID, ids);
            var entTime = pt.EndTime;
            // The walk stops at the first following task that starts at or after the current end.
            while (nextTask != null && nextTask.StartTime < entTime)
            {
                // This branch runs only while no existing task has been pushed yet. An overlapping
                // task from this same import then keeps its slot, and the new task moves behind
                // it.
                if (entTime == pt.EndTime && IdsOfNewPlanTaskToImport.Contains(nextTask.ID))
                {
                    SetStartOrEndTimes(pt, nextTask.EndTime, true);
                    SetStartOrEndTimes(pt,
                        Simulation.CalPool.CalculateOffsetDateTime(pt.ResourceID, nextTask.EndTime, pt.Duration, true),
                        false);
                    entTime = pt.EndTime;
                    nextTask = nextNextTask;
                    if (nextTask != null)
                    {
                        ids.Add(nextTask.ID);
                        nextNextTask = Simulation.ProdTaskPool.GetResourceNextTask(nextTask.StartTime, pt.ResourceID, ids);
                    }
                    continue;
                }
                // An existing task keeps its working-hour length and is placed right after
                // entTime. For example, if the new task ends at 10:00 and the next task runs
                // 9:00–11:00 with 2 working hours on a continuous calendar, it becomes
                // 10:00–12:00. entTime then becomes 12:00, so the task after it is checked against
                // 12:00.
                var nextDuration = Simulation.CalPool.CalculateWorkHours(pt.ResourceID, nextTask.StartTime, nextTask.EndTime, false);
                var productionNextStartTime =
                    Simulation.CalPool.CalculateOffsetDateTime(pt.ResourceID, entTime, nextDuration, true);
                SetStartOrEndTimes(Simulation.DicAllProdTask[nextTask.ID], entTime, true);
                SetStartOrEndTimes(Simulation.DicAllProdTask[nextTask.ID], productionNextStartTime, false);
                // Marking it Modify makes the save step write back the shifted times.
                Simulation.DicAllProdTask[nextTask.ID].SetOperateType(DBOperateType.Modify);
                entTime = productionNextStartTime;
                nextTask = nextNextTask;
                if (nextTask != null)
                {
                    ids.Add(nextTask.ID);
                    nextNextTask = Simulation.ProdTaskPool.GetResourceNextTask(nextTask.StartTime, pt.ResourceID, ids);
                }
            }
        }

        /// <summary>
        /// Sets one endpoint on the task and refreshes its resource time, taking the other endpoint
        /// from ProductionStartTime or ProductionEndTime. This makes the order of the two calls
        /// above matter.
        /// </summary>
        void SetStartOrEndTimes(ProductionTask pt, DateTime time, bool isStart)
        {
            if (isStart)
            {
                pt.StartTime = time;
                pt.SetResourceTime(pt.ResourceID, time, pt.ProductionEndTime);
            }
            else
            {
                pt.EndTime = time;
                pt.SetResourceTime(pt.ResourceID, pt.ProductionStartTime, time);
            }
        }

        void SavePlans()
        {
            Simulation.SaveChanged(false);
        }

        private Simulation Simulation;

        private DateTime? ProductOrderMaxDate;

        private EntityList<PlanManageViewModel> EntityListToImport;

        private ImportMode ImportMode;
    }
}
