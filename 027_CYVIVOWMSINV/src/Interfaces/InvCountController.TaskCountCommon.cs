/*
 * Serves task-based stock counting on a handheld: listing count bills that still have open tasks,
 * confirming submitted counts, recording scanned serial numbers, and summarising task groups for a
 * bill or a scanned location. GetInvCounts finds bills through their tasks and returns one page of
 * them. UpdateTaskData checks each submission against its task, writes the actual quantity and
 * difference onto the count detail, and has StockCountController refresh the task and bill state.
 * It then passes serialized items to CreateStockCountSnData, all inside one transaction.
 * GetCountTaskData and GetCountScanLocDataCommon both load the bill through GetCountBill, pick the
 * task group with the lowest Id, and let ToTaskGroupData count its tasks; every count flag comes
 * from the bill's first range row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Labels;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Task;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController
    {
        /// <summary>
        /// 待盘点（isReCount 为真时待复盘）的盘点单：仓库内有可执行盘点任务的单据，按单号关键字与审核日期过滤，分页
        /// </summary>
        public virtual List<InvCountData> GetInvCounts(double warehouseId, string keyword, string queryDate, int pageNumber, int pageSize, bool isReCount)
        {
            // 任务状态与“获取任务列表数据”一致：复盘取待复盘，初盘取已分配、盘点中及本人领取的复核中任务
            var tasks = Resolve<TaskController>().GetTaskManagements(OperationType.StockCount, warehouseId, q =>
            {
                // Recount lists only tasks waiting for review. A first count takes assigned or
                // doing tasks, and takes review tasks only when the current user claimed them.
                if (isReCount)
                    q.Where(a => a.State == TaskState.WaitReview);
                else
                    q.Where(a => a.State == TaskState.Assigned
                        || a.State == TaskState.Doing
                        || (a.State == TaskState.Review && a.GetById == AppRuntime.IdentityId));
            });
            // Bills are reached only through these tasks, so a bill with no matching task is never
            // listed, whatever its own state.
            var billIds = tasks.Select(p => p.BillId).Distinct().ToList();
            // With no tasks, an empty list is returned before the keyword and date are looked at,
            // so a badly formed date is not reported in that case.
            if (!billIds.Any()) return new List<InvCountData>();

            keyword = ToolController.ConvertKeyword(keyword);
            var query = Query<StockCount>().Where(p => billIds.Contains(p.Id));
            if (!string.IsNullOrEmpty(keyword))
                query.Where(p => p.No.Contains(keyword));
            if (!string.IsNullOrEmpty(queryDate))
            {
                DateTime date;
                // A date string that DateTime.TryParse cannot read rejects the request rather than
                // being ignored.
                if (!DateTime.TryParse(queryDate, out date))
                    throw new ValidationException("日期[{0}]格式不正确".L10nFormat(queryDate));
                // The filter is a half-open day: a value with a time part still covers its whole
                // day, from midnight up to but not including the next midnight.
                var from = date.Date;
                var to = date.Date.AddDays(1);
                query.Where(p => p.AuditDate >= from && p.AuditDate < to);
            }
            // Paging is applied after the bill, keyword and date filters, newest audit date first.
            // Details are loaded eagerly because the first detail is read for every bill below.
            var bills = query.OrderByDescending(p => p.AuditDate)
                .ToList(new PagingInfo(pageNumber, pageSize), new EagerLoadOptions().LoadWith(StockCount.StockCountDetailListProperty));

            return bills.Select(bill =>
            {
                // Only the first detail supplies the detail id and dimension. A bill without
                // details gives id 0, the enum's default value and an empty dimension label.
                var dtl = bill.StockCountDetailList.FirstOrDefault();
                return new InvCountData
                {
                    BillId = bill.Id,
                    BillDtlId = dtl == null ? 0 : dtl.Id,
                    BillNo = bill.No,
                    OrderType = bill.OrderType.ToLabel(),
                    CountAuditDate = bill.AuditDate.HasValue ? bill.AuditDate.Value.ToString("yyyy-MM-dd HH:mm:ss") : string.Empty,
                    CountDimensionValue = dtl == null ? default(CountDimension) : dtl.CountDimension,
                    CountDimension = dtl == null ? string.Empty : dtl.CountDimension.ToLabel(),
                };
            }).ToList();
        }

        /// <summary>
        /// 按任务盘点确认：任务须执行中、由当前用户领取且对应提交的明细；写实盘数、差异、盘点人，
        /// 更新任务与单据状态，序列号物料记录扫描的序列号（同 ReelId 提交的更新部分）
        /// </summary>
        private void UpdateTaskData(List<SubmitCountTaskData> datas)
        {
            var countCtl = Resolve<StockCountController>();
            var invCtl = Resolve<InvOnhandController>();
            // trans.Complete is reached only after every submission passes, so a validation
            // failure on any entry leaves the transaction uncompleted.
            using var trans = DbAccesserFactory.TransactionScope(DbNames.WMS, IsolationLevel.Unspecified);
            // Bills are loaded once, so several submissions on the same bill change the same
            // object and are saved together after the loop.
            var bills = countCtl.GetStockCounts(datas.Select(p => p.BillId).Distinct().ToList());
            foreach (var data in datas)
            {
                // The checks run entry by entry, so a bad later entry throws after earlier entries
                // were already changed in memory.
                var task = RF.GetById<TaskManagement>(data.TaskId);
                if (task == null)
                    throw new ValidationException("提交的任务不存在".L10N());
                if (task.State != TaskState.Executing)
                    throw new ValidationException("盘点任务的状态不是执行中".L10N());
                if (task.GetById != AppRuntime.IdentityId)
                    throw new ValidationException("盘点任务的任务领取人不是当前操作用户".L10N());
                if (task.BillDtlId != data.BillDtlId)
                    throw new ValidationException("提交的盘点明细与盘点任务不一致".L10N());
                var bill = bills.FirstOrDefault(p => p.Id == data.BillId);
                // A missing bill and a detail that is not in the bill both give the same error.
                var dtl = bill == null ? null : bill.StockCountDetailList.FirstOrDefault(p => p.Id == data.BillDtlId);
                if (dtl == null)
                    throw new ValidationException("提交的盘点明细不属于该盘点单".L10N());
                var range = bill.StockCountRangeList.FirstOrDefault();
                var itemStockData = Resolve<ItemExtController>().GetItemStockData(dtl.ItemId);
                // IsImportSn is set only for serialized items that came with at least one barcode;
                // it is never cleared here.
                if (itemStockData != null && itemStockData.IsSerialNumber == true && data.BarcodeList != null && data.BarcodeList.Any())
                    dtl.IsImportSn = true;
                dtl.ActualCountQty = data.ActualCountQty;
                // With dynamic onhand, the book quantity is replaced by live onhand before the
                // difference is worked out, so the difference is against current stock.
                if (range != null && range.IsDynamicOnhand)
                    dtl.Qty = invCtl.GetLotLpnOnhand(dtl.WarehouseId, dtl.StorageAreaId, dtl.StorageLocationId, dtl.ItemId, dtl.LotId, dtl.StorerCode, dtl.Lpn, dtl.ProjectNo, dtl.TaskNo, dtl.OnhandState);
                // A null actual quantity returns the detail to audit and clears the counter and
                // date.
                if (dtl.ActualCountQty == null)
                {
                    // 未给实盘数：明细回到审核状态
                    dtl.DiffCountQty = dtl.SecondCountQty == null ? null : (dtl.SecondCountQty - dtl.Qty);
                    dtl.CountById = null;
                    dtl.CountDate = null;
                    dtl.State = CountState.Audit;
                }
                else
                {
                    // A second count wins over the actual count. For example, with Qty 10, actual
                    // 8 and second count 9 the difference is -1; without a second count it is -2.
                    dtl.DiffCountQty = (dtl.SecondCountQty ?? dtl.ActualCountQty) - dtl.Qty;
                    dtl.CountById = AppRuntime.IdentityId;
                    dtl.CountDate = DateTime.Now;
                    dtl.State = CountState.FinishCount;
                }
                // Only this one detail is passed to UpdateCountTask. The bill state is recomputed
                // for each entry, so later entries see the earlier changes.
                countCtl.UpdateCountTask(bill, new Dictionary<double, StockCountDetail> { { dtl.Id, dtl } });
                countCtl.UpdateCountState(bill);
                // Serial numbers from this path are written as first-count values, since
                // isSecondCount is false.
                if (itemStockData?.IsSerialNumber == true)
                    CreateStockCountSnData(data, dtl, itemStockData, false);
            }
            RepositoryFactory.Save(bills);
            trans.Complete();
        }

        /// <summary>
        /// 记录盘点明细扫描到的序列号：明细已有的序列号更新确认数（复盘时写复盘确认数与状态），其余新增，
        /// 行号接在单据已有序列号之后；数量与标签数量不同的标记数量差异。复盘时明细中未扫描的序列号记为丢失。
        /// </summary>
        private void CreateStockCountSnData(SubmitCountTaskData data, StockCountDetail dtl, ItemStockData itemStockData, bool isSecondCount)
        {
            if (dtl == null || itemStockData == null || itemStockData.IsSerialNumber != true) return;
            if (data.BarcodeList == null || !data.BarcodeList.Any()) return;
            // Entries with an empty Sn are dropped, and a repeated Sn keeps its last scan. For
            // example, scans of one Sn with 1 then 2 leave ConfirmQty 2.
            var scans = data.BarcodeList.Where(p => !string.IsNullOrEmpty(p.Sn)).GroupBy(p => p.Sn).Select(g => g.Last()).ToList();
            // When the label table returns several rows for one Sn, the first is used.
            var labelSns = Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(scans.Select(p => p.Sn).ToList())
                .GroupBy(p => p.Sn).ToDictionary(g => g.Key, g => g.First());
            // Every serial row of the whole bill is read so that line numbers continue the bill's
            // sequence. Only rows of this detail are matched against the scans.
            var billSns = Query<StockCountSn>().Where(p => p.StockCountId == dtl.StockCountId).ToList();
            var dtlSns = new EntityList<StockCountSn>();
            dtlSns.AddRange(billSns.Where(p => p.StockCountDetailId == dtl.Id));
            // A line number that is not numeric counts as 0, and a bill with no rows starts from
            // 0. For example, existing "3" and "x" make the next new row "4".
            int maxLineNo = billSns.Select(p => int.TryParse(p.LineNo, out var n) ? n : 0).DefaultIfEmpty(0).Max();
            var saves = new EntityList<StockCountSn>();
            foreach (var scan in scans)
            {
                labelSns.TryGetValue(scan.Sn, out var labelSn);
                var countSn = dtlSns.FirstOrDefault(p => p.SN == scan.Sn);
                if (countSn == null)
                {
                    // New rows get the label quantity when the serial number is known. Otherwise
                    // they get the scanned quantity, so no difference is flagged for them.
                    maxLineNo++;
                    countSn = new StockCountSn
                    {
                        SN = scan.Sn,
                        ItemId = dtl.ItemId,
                        LineNo = maxLineNo.ToString(),
                        Qty = labelSn != null ? labelSn.Qty : scan.ConfirmQty,
                        SourceType = SourceType.Collect,
                        StockCountId = dtl.StockCountId,
                        StockCountDetailId = dtl.Id,
                    };
                }
                // Recount writes its own quantity and state fields and leaves the first-count
                // values as they were.
                if (isSecondCount)
                {
                    countSn.SecondCountConfirmQty = scan.ConfirmQty;
                    countSn.SecondCountSnState = labelSn?.SNState;
                }
                else
                {
                    countSn.ConfirmQty = scan.ConfirmQty;
                    countSn.SnState = labelSn?.SNState;
                }
                // FinalQty always follows the latest scan, whichever count is running.
                countSn.FinalQty = scan.ConfirmQty;
                // The flag compares against the row's Qty. For example, Qty 5 scanned as 4 gets
                // the quantity-difference label, and an equal scan clears any earlier flag.
                countSn.Abnormality = countSn.Qty == scan.ConfirmQty ? null : Abnormality.QtyDifferent.ToLabel();
                saves.Add(countSn);
            }
            RepositoryFactory.Save(saves);
            // Serial numbers not scanned are handled only on recount, using the detail's rows
            // loaded before the new ones were added.
            if (isSecondCount)
                UpdateStockCountNotScanData(data, dtlSns);
        }

        /// <summary>
        /// 按任务盘点：盘点单的任务组数据（给定任务组或单据在该仓库的第一个任务组），isReCount 为真时统计复盘数
        /// </summary>
        private TaskGroupData GetCountTaskData(double warehouseId, double billId, double? taskGroupId, bool isReCount)
        {
            var bill = GetCountBill(billId);
            // The group must belong to this bill, and it can be narrowed to the given id. With
            // several matches, the lowest Id is taken.
            var group = Resolve<TaskGroupController>().GetTaskGroupDatas(warehouseId, q =>
            {
                q.Where(p => p.BillId == billId);
                if (taskGroupId.HasValue) q.Where(p => p.Id == taskGroupId.Value);
            }).OrderBy(p => p.Id).FirstOrDefault();
            if (group == null)
                throw new ValidationException("盘点单[{0}]没有可执行的盘点任务组".L10nFormat(bill.No));
            // Tasks of the group are filtered again by bill, so tasks of other bills in the same
            // group are not counted.
            var tasks = Resolve<TaskController>().GetTaskByGroupIds(warehouseId, new List<double> { group.Id })
                .Where(p => p.BillId == billId).ToList();
            return ToTaskGroupData(bill, group, tasks, isReCount);
        }

        /// <summary>
        /// 按库位扫描盘点：校验扫描的仓库、库位在盘点单范围内；盘盈新增时只给单据与位置，
        /// 否则给该位置（库位、库区）上的任务统计
        /// </summary>
        private TaskGroupData GetCountScanLocDataCommon(double billId, bool isNewAdd, double? warehouseId, double? areaId, double? locId, bool isReCount, double? taskGroupId)
        {
            var bill = GetCountBill(billId);
            var range = bill.StockCountRangeList.FirstOrDefault();
            // Unlike ToTaskGroupData, a bill without a range row is rejected here, because the
            // scan checks and flags need it.
            if (range == null)
                throw new ValidationException("盘点范围不存在".L10N());
            Warehouse warehouse = null;
            // The warehouse is checked against the bill only when one is given.
            if (warehouseId.HasValue)
            {
                warehouse = RF.GetById<Warehouse>(warehouseId.Value);
                ValidateScanLocCountWarehouse(warehouse, bill, range);
            }
            StorageLocation loc = null;
            if (locId.HasValue)
            {
                loc = RF.GetById<StorageLocation>(locId.Value, new EagerLoadOptions().LoadWithViewProperty());
                ValidateScanLocCountLocation(loc, bill, range);
                // A scanned location fills in the missing warehouse and area, but an area id
                // passed by the caller is kept.
                if (warehouse == null) warehouse = RF.GetById<Warehouse>(loc.WarehouseId);
                if (!areaId.HasValue) areaId = loc.AreaId;
            }
            TaskGroupData result;
            // For a surplus add, or when no warehouse is known, only the bill header and range
            // dimension are returned, with no task counts or group.
            if (isNewAdd || warehouse == null)
            {
                var dtl = bill.StockCountDetailList.FirstOrDefault();
                result = new TaskGroupData
                {
                    BillNo = bill.No,
                    CountTypeValue = bill.OrderType,
                    CountType = bill.OrderType.ToLabel(),
                    CountDimensionValue = range.CountDimension,
                    CountDimension = range.CountDimension.ToLabel(),
                };
            }
            else
            {
                var group = Resolve<TaskGroupController>().GetTaskGroupDatas(warehouse.Id, q =>
                {
                    q.Where(p => p.BillId == billId);
                    if (taskGroupId.HasValue) q.Where(p => p.Id == taskGroupId.Value);
                }).OrderBy(p => p.Id).FirstOrDefault();
                if (group == null)
                    throw new ValidationException("盘点单[{0}]没有可执行的盘点任务组".L10nFormat(bill.No));
                // A null location or area id means no filter on that field. With both given, a
                // task must match both.
                var tasks = Resolve<TaskController>().GetTaskByGroupIds(warehouse.Id, new List<double> { group.Id })
                    .Where(p => p.BillId == billId
                        && (!locId.HasValue || p.SuggestFromLocId == locId.Value)
                        && (!areaId.HasValue || p.FromAreaId == areaId.Value)).ToList();
                result = ToTaskGroupData(bill, group, tasks, isReCount);
            }
            // These lines override the area, location, flags and warehouse that ToTaskGroupData
            // copied from the group, so the result reflects the scan and the range row.
            result.AreaId = areaId;
            result.LocId = locId;
            if (loc != null)
            {
                result.LocCode = loc.Code;
                result.AreaCode = loc.AreaCode;
            }
            result.IsForceScan = range.IsForceScan;
            result.IsConfirmQty = range.IsConfirmQty;
            if (warehouse != null)
            {
                result.TaskGroupWhId = warehouse.Id;
                result.TaskGroupWhCode = warehouse.Code;
            }
            return result;
        }

        private StockCount GetCountBill(double billId)
        {
            // View properties are loaded because callers read the range list and detail list from
            // this bill.
            var bill = RF.GetById<StockCount>(billId, new EagerLoadOptions().LoadWithViewProperty());
            if (bill == null)
                throw new ValidationException("盘点单不存在".L10N());
            return bill;
        }

        /// <summary>
        /// 任务组数据：任务数、未盘数（关闭、完成的算已盘），复盘时按明细的复盘数统计已复盘与剩余
        /// </summary>
        private TaskGroupData ToTaskGroupData(StockCount bill, TaskGroup group, List<TaskManagement> tasks, bool isReCount)
        {
            var range = bill.StockCountRangeList.FirstOrDefault();
            var item = new TaskGroupData
            {
                TaskGroupId = group.Id,
                No = group.No,
                BillNo = group.BillNo,
                ReleasDate = group.ReleaseDate.HasValue ? group.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm) : string.Empty,
                CountTypeValue = group.OrderType,
                CountType = group.OrderType.ToLabel(),
                CountDimensionValue = group.CountDimension,
                CountDimension = group.CountDimension.ToLabel(),
                AreaId = group.StorageAreaId,
                AreaCode = group.StorageAreaId.HasValue ? group.StorageAreaCode : string.Empty,
                LocId = group.StorageLocationId,
                LocCode = group.StorageLocationId.HasValue ? group.StorageLocationCode : string.Empty,
                TaskGroupWhId = group.WarehouseId,
                TaskGroupWhCode = group.WarehouseCode,
                IsForceScan = range != null && range.IsForceScan,
                IsConfirmQty = range != null && range.IsConfirmQty,
            };
            // CountQty includes closed and finished tasks. NoCountQty leaves them out; for
            // example, 5 tasks with 2 finished and 1 closed give NoCountQty 2.
            item.CountQty = tasks.Count;
            item.NoCountQty = tasks.Count(p => p.State != TaskState.Finished && p.State != TaskState.Close);
            // A task with no actual quantity adds 0 to the sum.
            item.TaskActualQty = tasks.Sum(p => p.ActualQty ?? 0);
            if (isReCount)
            {
                // Recount is measured by details, not tasks. For example, 4 matched details with 3
                // second counts give 3 recounted, 1 left, HasSecondCountQty 1 and a group that is
                // not finished.
                var dtlIds = tasks.Select(p => p.BillDtlId).ToList();
                var dtls = bill.StockCountDetailList.Where(p => dtlIds.Contains(p.Id)).ToList();
                item.SecondCountQty = dtls.Count(p => p.SecondCountQty.HasValue);
                item.UnSecondCountQty = dtls.Count - item.SecondCountQty;
                item.HasSecondCountQty = item.UnSecondCountQty > 0 ? 1 : 0;
                item.IsGroupFinish = item.UnSecondCountQty == 0;
            }
            else
            {
                // A first-count group is finished only when none of its tasks is still open.
                item.IsGroupFinish = item.NoCountQty == 0;
            }
            return item;
        }

        /// <summary>
        /// 强制扫描任务组查询的条件与结果（同复盘任务组查询）
        /// </summary>
        private sealed partial class ForceScanTaskGroupQuery
        {
            /// <summary>
            /// All fields start unset, so each one that is read must first be filled by the step
            /// that builds it.
            /// </summary>
            public string keyword;
            public string queryDate;
            public double warehouseId;
            public List<double> effectTaskGroupIds;
            public List<double> taskGroupIds;
            public EntityList<TaskManagement> tasks;
            public Dictionary<string, StockCount> countDataDict;
            public List<TaskGroupData> results;
        }
    }
}
