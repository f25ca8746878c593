/*
 * Builds the daily planned-versus-actual output report as a DataTable. GetPlanOutPutTable loads a
 * simulation around the plan date range and filters its production task details by the criteria.
 * It sums actual daily quantities from DailySchedule records and computes planned daily quantities
 * by walking each resource's task line in start order. It then writes three rows per detail: plan,
 * actual and difference. The leading columns come from the criteria's ColList labels, followed by
 * one decimal column per calendar day of the range.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Common.Schedulings;
using System.Data;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.Core.Common;
using CYVIVO.Core;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    public class PlanOutPutDailyController : DomainController
    {
        public virtual DataTable GetPlanOutPutTable(PlanOutPutDailyCriteria criteria)
        {
            // A trailing '%' wildcard is stripped because GetProductionTask matches these values
            // with a substring Contains. A null value stays null and disables that filter.
            criteria.ProductOrder = criteria.ProductOrder?.TrimEnd('%');
            criteria.ItemCode = criteria.ItemCode?.TrimEnd('%');

            // The simulation window is the plan range widened by five days on each side. For a
            // plan range of the 10th to the 12th, tasks are loaded from the 5th to the 17th.
            var sim = CreateSimulation(criteria, 5);

            var taskDetailList = GetProductionTask(sim, criteria);

            // Actual output is read only for the task ids left after filtering, so both lists
            // cover the same tasks.
            var planTaskIds = taskDetailList.Select(p => p.TaskPlanID).Distinct().ToList();
            var actualOutPutList = GetActualOutPutList(planTaskIds);
            var planOutPutList = GetPlanOutPutList(sim, taskDetailList);
            var dt = GetPlanOutPutTable(sim, criteria, taskDetailList, planOutPutList, actualOutPutList);

            return dt;
        }

        /// <summary>
        /// Sums DailySchedule Qty per plan task, tech order and production date. The query lambda
        /// receives tempTaskIds from SplitContains and reads only rows whose PlanTaskId is in that
        /// set.
        /// </summary>
        public virtual List<DailyOutPut> GetActualOutPutList(List<string> planTaskIds)
        {
            var list = planTaskIds.SplitContains(tempTaskIds =>
            {
                return Query<DailySchedule>()
                   .Where(p => tempTaskIds.Contains(p.PlanTaskId))
                   .GroupBy(p => new
                   {
                       PlanTaskId = p.PlanTaskId,
                       ProcessTechOrderId = p.ProcessTechOrderId,
                       ProductionDate = p.ProductionDate
                   })
                   .Select(p => new
                   {
                       PlanTaskId = p.PlanTaskId,
                       ProcessTechOrderId = p.ProcessTechOrderId,
                       ProductionDate = p.ProductionDate,
                       Qty = p.Qty.SUM()
                   })
                   .ToList<DailyOutPut>()
                   .ToList();
            });

            return list;
        }

        #region Private Method
        /// <summary>
        /// PlanDate.BeginValue and EndValue must both have values, because .Value is read directly.
        /// </summary>
        private Simulation CreateSimulation(PlanOutPutDailyCriteria criteria, int offset = 5)
        {
            var beginDate = criteria.PlanDate.BeginValue.Value.AddDays(offset * (-1));
            var endDate = criteria.PlanDate.EndValue.Value.AddDays(offset);

            List<double> limitWorkShopList = null;
            if (!string.IsNullOrEmpty(criteria.WorkShop))
                limitWorkShopList = criteria.WorkShop.Split(';').Select(p => Convert.ToDouble(p)).ToList();
            
            var sim = new Simulation();
            sim.SimpleLoadSimulation(beginDate, endDate, limitWorkShopList, false, false);

            return sim;
        }
        
        private List<ProductionTaskDetail> GetProductionTask(Simulation sim, PlanOutPutDailyCriteria criteria)
        {
            // Keeps tasks that overlap the plan range. A task qualifies if it starts no later than
            // one day after the end value and ends no earlier than the begin value. With an end
            // value of the 12th at 00:00, a task starting on the 12th at 23:00 still qualifies.
            var target = sim.DicAllProdTask.Values.Where(p => p.StartTime <= criteria.PlanDate.EndValue.Value.AddDays(1)
                && p.EndTime >= criteria.PlanDate.BeginValue.Value);

            if (!string.IsNullOrEmpty(criteria.WorkShop))
            {
                // Workshop ids are mapped to the facilities in those workshops, and tasks are then
                // kept by ResourceID.
                var workShopIdList = criteria.WorkShop.Split(';').Select(p => Convert.ToDouble(p)).ToList();
                var resIdList = sim.DicAllFacility.Values.Where(p => workShopIdList.Contains(p.WorkShopID)).Select(p => p.ID).ToList();
                target = target.Where(p => resIdList.Contains(p.ResourceID));
            }

            if (!string.IsNullOrEmpty(criteria.ProcessTechType))
            {
                var typeIdList = criteria.ProcessTechType.Split(';').Select(p => Convert.ToDouble(p)).ToList();
                target = target.Where(p => typeIdList.Contains(p.ProcessTechTypeId));
            }

            // Tasks are flattened into their details. The product order and item code filters
            // apply to details, and evaluation is deferred until ToList.
            var taskDetailList = target.SelectMany(p => p.Details);

            if (!string.IsNullOrEmpty(criteria.ProductOrder))
            {
                taskDetailList = taskDetailList.Where(p => p.ProductOrderCode.Contains(criteria.ProductOrder));
            }

            if (!string.IsNullOrEmpty(criteria.ItemCode))
            {
                // An item code matches if it appears in either the detail's own ItemCode or its
                // ProcessTechItemCode.
                taskDetailList = taskDetailList.Where(p => p.ItemCode.Contains(criteria.ItemCode)
                || p.ProcessTechItemCode.Contains(criteria.ItemCode));
            }

            return taskDetailList.ToList();
        }

        /// <summary>
        /// Creates the localized ColList columns first, then one decimal column per day from begin
        /// to end inclusive, named in MM-dd form. A range from the 10th to the 12th adds three day
        /// columns. The names carry no year, so SetOutPut matches dates by month and day only.
        /// </summary>
        private DataTable CreatePlanOutPutTable(PlanOutPutDailyCriteria criteria)
        {
            var dt = new DataTable();

            criteria.ColList.ForEach(p =>
            {
                dt.Columns.Add(p.L10N());
            });

            var beginDate = criteria.PlanDate.BeginValue.Value.Date;
            var endDate = criteria.PlanDate.EndValue.Value.Date;

            for (; beginDate <= endDate; beginDate = beginDate.AddDays(1))
            {
                dt.Columns.Add(beginDate.ToString("MM-dd"), typeof(decimal));
            }

            return dt;
        }

        /// <summary>
        /// Produces one entry per detail and date. GetDailyPlanQty needs each task together with
        /// the task just before it on the same resource, so every resource's full line is walked in
        /// StartTime order.
        /// </summary>
        private List<DailyOutPut> GetPlanOutPutList(Simulation sim, List<ProductionTaskDetail> taskDetailList)
        {
            List<DailyOutPut> outPutList = new List<DailyOutPut>();
            var planTaskIds = taskDetailList.Select(p => p.TaskPlanID).Distinct().ToList();
            var resIdList = taskDetailList.Select(p => sim.DicAllProdTask[p.TaskPlanID].ResourceID).Distinct().ToList();
            foreach (var resId in resIdList)
            {
                ProductionTask prevTask = null;
                var sortedLine = sim.DicAllProdTask.Values.Where(t => t.ResourceID == resId).OrderBy(p => p.StartTime).ToList();
                foreach (var currTask in sortedLine)
                {
                    // Only filtered tasks produce entries. prevTask is still advanced past tasks
                    // outside the filter, so the predecessor is always the real previous task on
                    // that line.
                    if (planTaskIds.Contains(currTask.ID))
                    {
                        var viewLines = taskDetailList.Where(p => p.TaskPlanID == currTask.ID).ToList();
                        var dateQtyDictDic = sim.ProdTaskController.GetDailyPlanQty(currTask, prevTask);

                        foreach (var resultRow in viewLines)
                        {
                            Dictionary<DateTime, double> dailyQtyDict = null;
                            // The result of GetDailyPlanQty is keyed by detail ID. A detail with
                            // no entry or a null dictionary adds nothing.
                            if (dateQtyDictDic.TryGetValue(resultRow.ID, out dailyQtyDict))
                            {
                                if (dailyQtyDict != null)
                                {
                                    foreach (var qtyitem in dailyQtyDict)
                                    {
                                        decimal qty = 0;
                                        // Values that are not positive, or equal to
                                        // Double.MaxValue, are recorded as 0. The entry is still
                                        // added, so that day shows 0 rather than staying empty.
                                        if (qtyitem.Value > 0 && qtyitem.Value < Double.MaxValue)
                                            qty = Convert.ToDecimal(qtyitem.Value);

                                        outPutList.Add(new DailyOutPut()
                                        {
                                            PlanTaskId = resultRow.TaskPlanID,
                                            ProcessTechOrderId = resultRow.ProcessTechOrderID,
                                            ProductionDate = qtyitem.Key,
                                            Qty = qty
                                        });
                                    }
                                }
                            }
                        }
                    }

                    prevTask = currTask;
                }
            }

            return outPutList;
        }

        private DataTable GetPlanOutPutTable(Simulation sim, PlanOutPutDailyCriteria criteria, List<ProductionTaskDetail> taskDetailList
            , List<DailyOutPut> planOutPutList, List<DailyOutPut> actualOutPutList)
        {
            // startColIndex, set from ColList.Count, is where the day columns begin, since
            // CreatePlanOutPutTable adds them after the ColList columns.
            var dt = CreatePlanOutPutTable(criteria);

            var processTechOrderIdList = taskDetailList.Select(p => p.ProcessTechOrderID).ToList();
            var processTechOrderQtyDict = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetProcessTechOrderQty(processTechOrderIdList).ToDictionary(p => p.Id, p => p.Qty);

            foreach (var detail in taskDetailList)
            {
                var startColIndex = criteria.ColList.Count;
                // The dictionary indexer throws KeyNotFoundException if GetProcessTechOrderQty
                // returned no quantity for this detail's order.
                var orderQty = processTechOrderQtyDict[detail.ProcessTechOrderID];
                var task = sim.DicAllProdTask[detail.TaskPlanID];
                var resQty = sim.DicAllFacility[task.ResourceID].WorkQty;

                //计划产量
                var dr = dt.NewRow();
                var planOutPut = planOutPutList.Where(p => p.PlanTaskId == detail.TaskPlanID && p.ProcessTechOrderId == detail.ProcessTechOrderID).ToList();
                SetProductionTaskRow(dr, task, detail, resQty, criteria.TypeRowList[0]);
                SetOutPut(dr, startColIndex, planOutPut);
                // Column 9 holds the order quantity. SetProductionTaskRow skips this index, so it
                // is filled here on each of the three rows.
                dr[9] = orderQty;
                dt.Rows.Add(dr);

                //实际产量
                var drActual = dt.NewRow();
                var actualOutPut = actualOutPutList.Where(p => p.PlanTaskId == detail.TaskPlanID && p.ProcessTechOrderId == detail.ProcessTechOrderID).ToList();
                SetProductionTaskRow(drActual, task, detail, resQty, criteria.TypeRowList[1]);
                SetOutPut(drActual, startColIndex, actualOutPut);
                drActual[9] = orderQty;
                dt.Rows.Add(drActual);

                //差异
                var drDiff = dt.NewRow();
                SetProductionTaskRow(drDiff, sim.DicAllProdTask[detail.TaskPlanID], detail, resQty, criteria.TypeRowList[2]);
                // The difference is read back from the plan and actual rows already filled, so
                // those must be set before this call.
                CalDiffOutPut(dr, drActual, startColIndex, drDiff);
                drDiff[9] = orderQty;
                dt.Rows.Add(drDiff);
            }

            return dt;
        }

        /// <summary>
        /// Writes the first 17 columns by position, so the order must match ColList. Index 9 is
        /// left for the caller. The last column, index 16, receives the row type label.
        /// </summary>
        private void SetProductionTaskRow(DataRow dr, ProductionTask task, ProductionTaskDetail detail, int resQty, string program)
        {
            var colIndex = 0;
            dr[colIndex++] = detail.ProcessTechName;
            dr[colIndex++] = task.ResourceName;
            dr[colIndex++] = resQty;
            dr[colIndex++] = detail.ProductOrderCode;
            dr[colIndex++] = detail.SaleNo;
            dr[colIndex++] = detail.ProcessTechOrderCode;
            dr[colIndex++] = detail.ItemCode;
            dr[colIndex++] = detail.ItemName;
            dr[colIndex++] = detail.SAM;
            colIndex++;
            dr[colIndex++] = detail.PlanAmount;
            dr[colIndex++] = detail.FinishedAmount;
            dr[colIndex++] = task.StartTime.ToShortFormat1();
            dr[colIndex++] = task.EndTime.ToShortFormat1();
            dr[colIndex++] = task.PromiseDelivery.ToShortFormat1();
            dr[colIndex++] = task.RequireDelivery.ToShortFormat1();
            dr[colIndex] = program;
        }

        /// <summary>
        /// Matches each day column by its MM-dd name. The list must hold at most one entry per
        /// month-day, or ToDictionary throws ArgumentException. Days without an entry stay DBNull.
        /// </summary>
        private void SetOutPut(DataRow dr, int startColIndex, List<DailyOutPut> planOutPutList)
        {
            var dict = planOutPutList.ToDictionary(p => p.ProductionDate.ToString("MM-dd"));
            for (int i = startColIndex; i < dr.Table.Columns.Count; i++)
            {
                var column = dr.Table.Columns[i];
                DailyOutPut data = null;
                if (dict.TryGetValue(column.ColumnName, out data))
                {
                    dr[column] = data.Qty;
                }
            }
        }

        /// <summary>
        /// Empty cells, where DBNull converts to an empty string, count as 0, and the cell value is
        /// actual minus plan. With plan 120 and actual 100 the cell gets -20. When both are 0 or
        /// empty, the cell is left blank.
        /// </summary>
        private void CalDiffOutPut(DataRow planRow, DataRow actualRow, int startColIndex, DataRow drNew)
        {
            for (int i = startColIndex; i < drNew.Table.Columns.Count; i++)
            {
                var actualQty = actualRow[i] != null && actualRow[i].ToString().Length > 0 ? Convert.ToDecimal(actualRow[i].ToString()) : 0;
                var planQty = planRow[i] != null && planRow[i].ToString().Length > 0 ? Convert.ToDecimal(planRow[i].ToString()) : 0;
                if (!(actualQty == 0 && planQty == 0))
                    drNew[i] = actualQty - planQty;
            }
        }
        #endregion
    }
}
