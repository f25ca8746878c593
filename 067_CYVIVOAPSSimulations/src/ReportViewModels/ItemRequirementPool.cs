/*
 * Turns a scheduling simulation into material-requirement report tables. LoadData picks the
 * process-tech orders of tasks that overlap a time window, then loads and caches their purchased,
 * outsourced and kanban BOM lines and the matching item records. SetItemRequirementTable and
 * SetItemSummaryTable read that cache and fill DataTables whose date columns are named "MM-dd".
 * Both spread each task detail's daily planned quantity over its order's BOM lines through
 * GetPlanItemInventoryList. The summary adds expected-inventory and difference rows per item. If
 * LoadData has not run, or found no BOM lines, both table methods return without adding rows.
 */
using System;
using System.Data;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.PlanTasks;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Items;
using CYVIVO.Utils;
using CYVIVO.Core;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;

namespace CYVIVO.APS.Simulations.ReportViewModels
{
    public class ItemRequirementPool
    {
        #region Properties

        /// <summary>
        /// Enum-to-label maps, built on first use in SetProductionTaskRow and reused for every
        /// later row.
        /// </summary>
        private Dictionary<ItemSourceType, string> SourceTypeDic;
        private Dictionary<ItemType, string> TypeDic;
        private Simulation Sim { get; set; }
        /// <summary>
        /// Details shown in the report, keyed by detail ID; the detail table draws its rows only
        /// from these.
        /// </summary>
        private Dictionary<string, ProductionTaskDetail> TaskDetailDic { get; set; }
        /// <summary>
        /// BOM lines grouped by process-tech order ID; stays null until LoadData finds at least one
        /// line.
        /// </summary>
        private Dictionary<double, List<ActualItemBomViewModel>> ActualItemBomViewModelDic { get; set; }
        /// <summary>
        /// Item records keyed by item ID for every BOM item LoadData found; later lookups index it
        /// directly, so an item the controller does not return raises KeyNotFoundException there.
        /// </summary>
        private Dictionary<double, Item> ItemDic { get; set; }

        #endregion

        #region Constructors

        public ItemRequirementPool(Simulation sim, List<ProductionTaskDetail> taskDetailList)
        {
            // ToDictionary throws ArgumentException if two details share an ID.
            this.TaskDetailDic = taskDetailList.ToDictionary(p => p.ID);
            this.Sim = sim;
        }

        #endregion

        #region Methods

        public void LoadData(DateTime beginTime, DateTime endTime)
        {
            // Overlap test is inclusive at both ends: a task running from the 1st to the 3rd is
            // kept for a window from the 3rd to the 5th. Tasks marked UnableToMeetDue are left
            // out, and Distinct collapses orders shared by several details.
            var ptOrderIds = (from p in Sim.DicAllProdTask.Values
                              where p.Status != TaskPlanStatus.UnableToMeetDue //比如缺料 null列入計算
                              && p.StartTime <= endTime && p.EndTime >= beginTime
                              from d in p.Details
                              select d.ProcessTechOrderID).Distinct().ToList();
            // Only BOM lines whose source is Purchase, OutSource or KanBan are requested.
            var actualBomItemViewModelList = AppRuntime.Service.Resolve<PlanTaskController>().GetActualItemBomViewModel(ptOrderIds, new List<ItemSourceType> { ItemSourceType.Purchase, ItemSourceType.OutSource, ItemSourceType.KanBan });
            // Returning here leaves both caches as they were, which is null on a first call.
            if (actualBomItemViewModelList.Count == 0) return;

            this.ActualItemBomViewModelDic = actualBomItemViewModelList.GroupBy(p => p.ProcessTechOrderId).
                ToDictionary(p => p.Key, p => p.ToList());

            var bomItemIdList = actualBomItemViewModelList.Select(p => p.ItemId).Distinct().ToList();
            this.ItemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(bomItemIdList, new EagerLoadOptions().LoadWithViewProperty())
                .ToDictionary(p => p.Id);
        }

        /// <summary>
        /// Fills the detail table: columns 0–13 are fixed fields, and columns from 14 on are dates
        /// whose names must match the "MM-dd" keys built below.
        /// </summary>
        public virtual void SetItemRequirementTable(DataTable dt)
        {
            if (this.ActualItemBomViewModelDic == null || this.ActualItemBomViewModelDic.Count == 0) return;

            // Groups the shown details by order so each order's BOM lines can be matched to its
            // details.
            var taskDetailOrderDic = this.TaskDetailDic.Values.GroupBy(p => p.ProcessTechOrderID)
                .ToDictionary(p => p.Key, p => p.ToList());
            var ptOrderIds = taskDetailOrderDic.Keys.ToList();

            // Keeps only the BOM lines of orders that appear among the shown details.
            var bomOrderDic = this.ActualItemBomViewModelDic.Where(p => ptOrderIds.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value); ;
            if (bomOrderDic.Count <= 0) return;

            // Order quantities are the divisor that turns a BOM line's total requirement into a
            // per-unit share.
            var orderQtyDic = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetProcessTechOrderQty(ptOrderIds).ToDictionary(p => p.Id, p => p.Qty);

            var bomItemIdList = bomOrderDic.Values.SelectMany(p => p).Select(p => p.ItemId).Distinct().ToList();
            var inventoryDic = ItemDic.Where(p => bomItemIdList.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);

            var planQtyList = this.GetPlanItemInventoryList(taskDetailOrderDic, bomOrderDic, orderQtyDic);

            // Each group holds one detail's need for one item across dates.
            var planQtyGroup = planQtyList.GroupBy(p => new
            {
                p.PlanTaskId,
                p.PlanTaskDetailId,
                p.ItemId
            });

            foreach (var itemGroup in planQtyGroup)
            {
                var detail = this.TaskDetailDic[itemGroup.Key.PlanTaskDetailId];
                // Keys must be unique within a group, or ToDictionary throws. That happens if an
                // order's BOM lists the same item twice, or if dates a year apart share the same
                // "MM-dd".
                var dateQtyDic = itemGroup.ToDictionary(p => p.StockDate.ToString("MM-dd"), p => p.Qty);

                var dr = dt.NewRow();
                // inventoryDic is indexed directly, so every BOM item must be present in ItemDic.
                this.SetItemRequirementRow(dr, detail, inventoryDic[itemGroup.Key.ItemId]);
                // Column 7 holds the order quantity, and column 13 holds the total over all dates
                // of the group.
                dr[7] = orderQtyDic[detail.ProcessTechOrderID];
                dr[13] = dateQtyDic.Values.Sum(p => p);
                //每天qty
                for (int i = 14; i < dt.Columns.Count; i++)
                {
                    // Date columns with no matching key stay DBNull.
                    var dc = dt.Columns[i];
                    decimal qty;
                    if (dateQtyDic.TryGetValue(dc.ColumnName, out qty))
                    {
                        dr[dc] =qty;
                    }
                }
                dt.Rows.Add(dr);
            }
        }

        private void SetItemRequirementRow(DataRow dr, ProductionTaskDetail detail, Item item)
        {
            // Resource and time fields come from the detail's parent task in the simulation.
            var task = this.Sim.DicAllProdTask[detail.TaskPlanID];
            dr[0] = detail.ProcessTechName;
            dr[1] = task.ResourceName;
            dr[2] = detail.ProductOrderCode;
            dr[3] = detail.ProcessTechOrderCode;
            dr[4] = item.Code;
            dr[5] = item.Name;
            dr[6] = detail.SAM;
            dr[8] = detail.StdPlanAmount;
            dr[9] = DateTimeFormat.ToShortFormat1(task.StartTime);
            dr[10] = DateTimeFormat.ToShortFormat1(task.EndTime);
            dr[11] = DateTimeFormat.ToShortFormat1(task.PromiseDelivery);
            dr[12] = DateTimeFormat.ToShortFormat1(task.RequireDelivery);
        }

        /// <summary>
        /// 取得需求彙總表的Summ彙總
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        public virtual void SetItemSummaryTable(DataTable dt, DateTime beginTime, DateTime endTime)
        {
            // Same guard as the detail table: no cached BOM lines means no rows.
            if (this.ActualItemBomViewModelDic == null || this.ActualItemBomViewModelDic.Count == 0) return;

            var allTaskDetail = this.TaskDetailDic.Values.ToList();
            var showPTOrderIds = allTaskDetail.Select(p => p.ProcessTechOrderID).Distinct().ToList();

            // Takes every detail of every task overlapping the window, not only the shown ones, so
            // the expected-inventory calculation sees the whole plan.
            var sumTaskDetailList = (from p in Sim.DicAllProdTask.Values
                                     where p.Status != TaskPlanStatus.UnableToMeetDue //比如缺料 null列入計算
                                     && p.StartTime <= endTime && p.EndTime >= beginTime
                                     from d in p.Details
                                     select d).ToList();

            var allBomList = this.ActualItemBomViewModelDic.SelectMany(p => p.Value).ToList();
            if (allBomList.Count == 0) return;

            // Items used by the orders of shown details; the summary rows are limited to these.
            var bomItemIdList = allBomList.Where(p => showPTOrderIds.Contains(p.ProcessTechOrderId))
                .Select(p => p.ItemId).Distinct().ToList();
            var itemDic = this.ItemDic.Where(p => bomItemIdList.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value);

            //At least one of the Order is Required
            var validateOrderIdList = allBomList.Where(p => bomItemIdList.Contains(p.ItemId))
                .Select(p => p.ProcessTechOrderId).Distinct().ToList();
            // validateOrderIdList is every cached order, shown or not, that uses at least one of
            // those items. bomOrderDic keeps only those items' lines from each such order.
            var bomOrderDic = allBomList.Where(p => validateOrderIdList.Contains(p.ProcessTechOrderId) && bomItemIdList.Contains(p.ItemId))
                .GroupBy(p => p.ProcessTechOrderId).ToDictionary(p => p.Key, p => p.ToList());

            var sumTaskDetailDic = sumTaskDetailList.Where(p => validateOrderIdList.Contains(p.ProcessTechOrderID))
                .GroupBy(p => p.ProcessTechOrderID).ToDictionary(p => p.Key, p => p.ToList());

            var orderQtyDic = AppRuntime.Service.Resolve<ProcessTechOrderController>().GetProcessTechOrderQty(validateOrderIdList).ToDictionary(p => p.Id, p => p.Qty);

            // Daily requirements for all qualifying details, which feed the expected-inventory
            // calculation.
            var planInventoryList = this.GetPlanItemInventoryList(sumTaskDetailDic, bomOrderDic, orderQtyDic);

            var showDetailIdList = allTaskDetail.Select(p => p.ID).ToList();
            // Plan quantities count only shown details and are summed per item and date. For
            // example, two details needing 2 and 3 of an item on the same day give 5.
            var itemQty = planInventoryList.Where(p => showDetailIdList.Contains(p.PlanTaskDetailId))
                .GroupBy(p => p.ItemId)
                .SelectMany(p => p.GroupBy(q => q.StockDate).Select(q => new ItemInventory
                {
                    ItemId = p.Key,
                    StockDate = q.Key,
                    Qty = q.Sum(z => z.Qty)
                }))
                .ToList();

            // The expected inventory is derived from the full plan list, while the plan row uses
            // the filtered itemQty.
            var itemInventoryPool = new ItemInventoryPool();
            //期間內期望在庫 - 期間內第1天主件預計生產日+期間內期間內出貨日需求之物料日
            var expectInventoryList = itemInventoryPool.GetExpectItemInventoryList(beginTime, endTime, planInventoryList);

            this.SetItemSummaryTable(dt, itemQty, expectInventoryList, itemDic);
        }

        /// <summary>
        /// Writes three rows per item, in this order: plan, expected inventory, and expected minus
        /// plan.
        /// </summary>
        private void SetItemSummaryTable(DataTable dt,
            List<ItemInventory> planInventoryList, List<ItemInventory> expectInventoryList, Dictionary<double,Item> itemDic)
        {
            var itemGroupList = planInventoryList.GroupBy(p => p.ItemId);
            foreach (var itemGroup in itemGroupList)
            {
                // Date columns start right after the fixed summary columns.
                var startColIndex = ItemRequirementCriteria.SummaryColList.Count;

                //row1:plan row
                var drPlan = dt.NewRow();
                var inventoryList = itemGroup.ToList();
                // The latest plan date caps the expected row, so it shows no dates beyond the
                // plan.
                var maxDate = inventoryList.Max(p => p.StockDate);
                var allDayQty = inventoryList.Sum(p => p.Qty);
                // SummaryTypeRowList entries 0, 1 and 2 label the three rows in column 7.
                this.SetProductionTaskRow(drPlan, itemDic[itemGroup.Key], ItemRequirementCriteria.SummaryTypeRowList[0]);
                this.SetDataRowQty(drPlan, startColIndex, inventoryList);
                // Column 6 carries the same plan total on all three rows.
                drPlan[6] = allDayQty;
                dt.Rows.Add(drPlan);

                //row2:originalStock
                var drExpect = dt.NewRow();
                // An item with no expected entries gets an expected row whose date cells are all
                // left empty.
                inventoryList =  expectInventoryList.Where(p => p.ItemId == itemGroup.Key).ToList();
                this.SetProductionTaskRow(drExpect, itemDic[itemGroup.Key], ItemRequirementCriteria.SummaryTypeRowList[1]);
                this.SetDataRowQty(drExpect, startColIndex, inventoryList, maxDate);
                drExpect[6] = allDayQty;
                dt.Rows.Add(drExpect);

                //row3:diff row
                var drNew = dt.NewRow();
                this.SetProductionTaskRow(drNew, itemDic[itemGroup.Key], ItemRequirementCriteria.SummaryTypeRowList[2]);

                // Each date cell of the difference row is expected minus plan. Plan 5 and expected
                // 8 give 3; plan 5 with an empty expected cell gives -5; two empty cells stay
                // empty.
                this.CalDiffDataRow(drPlan, drExpect, startColIndex, drNew);
                drNew[6] = allDayQty;
                dt.Rows.Add(drNew);
            }
        }

       
        private void SetProductionTaskRow(DataRow dr, Item item, string program)
        {
            // Labels are loaded once per pool instance.
            if (this.SourceTypeDic == null)
                this.SourceTypeDic = EnumViewModel.GetByEnumType(typeof(ItemSourceType))
                     .ToDictionary(p => (ItemSourceType)p.EnumValue, p => p.Label);
            if (this.TypeDic == null)
                this.TypeDic = EnumViewModel.GetByEnumType(typeof(ItemType))
                       .ToDictionary(p => (ItemType)p.EnumValue, p => p.Label);

            dr[0] = item.Code;
            dr[1] = item.Name;
            dr[2] = item.UnitName;
            // An item with no source type gets an empty string instead of a label.
            dr[3] = item.ItemSourceType.HasValue ? SourceTypeDic[item.ItemSourceType.Value] : "";
            dr[4] = TypeDic[item.Type];
            dr[5] = item.SpecificationModel;
            dr[7] = program;
        }
        
        private void SetDataRowQty(DataRow dr, int startColIndex, List<ItemInventory> itemInventoryList, DateTime? maxDate = null)
        {
            // An empty list leaves the row's date cells untouched.
            if (itemInventoryList.Count == 0) return;

            Dictionary<string, decimal> dateQtyDic = null;
            // With maxDate set, entries dated after it are dropped before they are matched to
            // columns.
            if (!maxDate.HasValue)
                dateQtyDic = itemInventoryList.ToDictionary(p => p.StockDate.ToString("MM-dd"), p => p.Qty);
            else
                dateQtyDic = itemInventoryList.Where(p => p.StockDate <= maxDate).ToDictionary(p => p.StockDate.ToString("MM-dd"), p => p.Qty);

            for (int i = startColIndex; i < dr.Table.Columns.Count; i++)
            {
                var dc = dr.Table.Columns[i];
                decimal qty;
                if (dateQtyDic.TryGetValue(dc.ColumnName, out qty))
                {
                    dr[dc] = qty;
                }
            }
        }

        private void CalDiffDataRow(DataRow planRow, DataRow actualRow, int startColIndex, DataRow drNew)
        {
            for (int i = startColIndex; i < drNew.Table.Columns.Count; i++)
            {
                // An empty cell holds DBNull, whose ToString is empty, so it counts as zero.
                var actualQty = (actualRow[i] != null && actualRow[i].ToString().Length > 0) ? Convert.ToDecimal(actualRow[i].ToString()) : decimal.Zero;
                var planQty = (planRow[i] != null && planRow[i].ToString().Length > 0) ? Convert.ToDecimal(planRow[i].ToString()) : decimal.Zero;

                if (actualQty != decimal.Zero || planQty != decimal.Zero)
                    drNew[i] = (actualQty - planQty);
            }
        }

        /// <summary>
        /// Walks each resource's tasks in start order so GetDailyPlanQty always receives the
        /// previous task on the same resource. Only tasks that own given details add entries.
        /// </summary>
        private List<PlanItemInventory> GetPlanItemInventoryList(Dictionary<double, List<ProductionTaskDetail>> taskDetailOrderDic,
            Dictionary<double, List<ActualItemBomViewModel>> bomOrderDic, Dictionary<double, decimal> orderQtyDic)
        {
            var planQtyList = new List<PlanItemInventory>();

            // Only details whose order has BOM lines can produce requirements.
            var allTaskDetail = taskDetailOrderDic.Where(p => bomOrderDic.Keys.Contains(p.Key)).SelectMany(p => p.Value).ToList();
            var taskList = allTaskDetail.GroupBy(p => p.TaskPlanID).ToDictionary(p => p.Key, p => p.ToList());
            var resourceIdList = allTaskDetail.Select(p => this.Sim.DicAllProdTask[p.TaskPlanID].ResourceID).Distinct().ToList();
            foreach (var resId in resourceIdList)
            {
                ProductionTask prePtask = null;
                //先排舊資料
                var resTaskList = this.Sim.DicAllProdTask.Values.Where(t => t.ResourceID == resId).OrderBy(p => p.StartTime).ToList();
                foreach (var ptask in resTaskList)
                {
                    List<ProductionTaskDetail> dlist = null;
                    if (taskList.TryGetValue(ptask.ID, out dlist))
                    {
                        // The result maps each detail ID to a date-to-quantity map.
                        var dailyQty = this.Sim.ProdTaskController.GetDailyPlanQty(ptask, prePtask);
                        foreach (var detail in dlist)
                        {
                            Dictionary<DateTime, double> dateQtyDic = null;
                            if (dailyQty.TryGetValue(detail.ID, out dateQtyDic) && dateQtyDic != null)
                            {
                                var orderId = detail.ProcessTechOrderID;
                                // Throws KeyNotFoundException if the order's quantity was not
                                // returned.
                                var orderQty = orderQtyDic[orderId];
                                var dr = bomOrderDic[orderId];
                                foreach (var bomItem in dr)
                                {
                                    foreach (var qty2 in dateQtyDic)
                                    {
                                        var newInventory = new PlanItemInventory();
                                        newInventory.PlanTaskId = detail.TaskPlanID;
                                        newInventory.PlanTaskDetailId = detail.ID;
                                        newInventory.ItemId = bomItem.ItemId;
                                        newInventory.StockDate = qty2.Key;
                                        // Requirement is the day's planned quantity times the
                                        // line's required quantity divided by the order quantity.
                                        // For example, 50 × 200 / 100 gives 100. An order quantity
                                        // of zero raises DivideByZeroException.
                                        newInventory.Qty = (Convert.ToDecimal(qty2.Value) * bomItem.RequireQty / orderQty);
                                        planQtyList.Add(newInventory);
                                    }
                                }
                            }
                        }
                    }
                    // Runs for every task on the resource, including ones that added no entries.
                    prePtask = ptask;
                }
            }

            return planQtyList;
        }
        #endregion
    }
}
