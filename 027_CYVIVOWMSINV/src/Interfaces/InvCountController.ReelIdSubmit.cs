/*
 * Handles stock counting by scanned reel label. GetCountScanReelIdData resolves a scanned label to
 * its lowest-level packing labels, checks them against the bill's first count range, the item
 * filters and the serial-number packaging, then builds the return rows. SubmmitCountReelIdData
 * takes the submitted rows inside one WMS transaction. New surplus rows pass
 * ValidateCountDimension and a full-key duplicate test before a detail is created, while rows tied
 * to a running task update their existing detail's quantities and the bill state.
 * GetSecondInvCountDatas forwards recount queries to GetInvCounts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO.Api;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Packages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Warehouses;
using CYVIVO.Items;
using CYVIVO.Core;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController : DomainController
    {
        /// <summary>
        /// Rejects a submitted row when the bill already holds a detail that matches it on the keys
        /// chosen by the range's dimension; the keys narrow from the full stock key down to the
        /// item plus one place field. Only the Line case ignores details marked IsNewInventory, so
        /// the coarser dimensions also block on earlier surplus rows. Example: with the Location
        /// dimension, an existing detail for the same item at location L1 rejects any new row at
        /// L1, whatever its lot or Lpn.
        /// </summary>
        private void ValidateCountDimension(StockCount bill, StockCountRange range, SubmitCountTaskData data)
        {
            string msg = "已经存在重复的盘点明细数据".L10N();
            switch (range.CountDimension)
            {
                case CountDimension.Line:
                    if (bill.StockCountDetailList.Any(p => p.ItemId == data.ItemId &&
                                p.ItemExtProp == data.ItemExtProp &&
                                p.WarehouseId == data.WarehouseId &&
                                p.StorageAreaCode == data.AreaCode &&
                                p.StorageLocationCode == data.LocationCode &&
                                p.LotCode == data.LotCode &&
                                p.Lpn == data.Lpn &&
                                p.StorerCode == data.StorerCode &&
                                p.ProjectNo == data.ProjectNo &&
                                p.TaskNo == data.TaskNo &&
                                (int)p.OnhandState.Value == data.OnhandState && !p.IsNewInventory))
                    {
                        throw new ValidationException(msg);
                    }
                    break;
                case CountDimension.Item:
                    if (bill.StockCountDetailList.Any(p => p.ItemId == data.ItemId &&
                                p.WarehouseId == data.WarehouseId))
                    {
                        throw new ValidationException(msg);
                    }
                    break;
                case CountDimension.Area:
                    if (bill.StockCountDetailList.Any(p => p.ItemId == data.ItemId &&
                                p.StorageAreaCode == data.AreaCode))
                    {
                        throw new ValidationException(msg);
                    }
                    break;
                case CountDimension.Location:
                    if (bill.StockCountDetailList.Any(p => p.ItemId == data.ItemId &&
                                p.StorageLocationCode == data.LocationCode))
                    {
                        throw new ValidationException(msg);
                    }
                    break;
                case CountDimension.Lot:
                    if (bill.StockCountDetailList.Any(p => p.ItemId == data.ItemId &&
                                p.WarehouseId == data.WarehouseId &&
                                p.LotCode == data.LotCode))
                    {
                        throw new ValidationException(msg);
                    }
                    break;
                case CountDimension.LocationAndLot:
                    if (bill.StockCountDetailList.Any(p => p.ItemId == data.ItemId &&
                                p.StorageLocationCode == data.LocationCode &&
                                p.LotCode == data.LotCode))
                    {
                        throw new ValidationException(msg);
                    }
                    break;
                // Dimensions not listed here skip the duplicate check, so the row goes on.
                default:
                    break;
            }
        }

        /// <summary>
        /// 按ReelId盘点：获取扫描标签数据
        /// </summary>
        [ApiService("按ReelId盘点：获取扫描标签最底层数据")]
        [return: ApiReturn("返回扫描标签最底层数据：List<CountScanReturnData>")]
        public virtual List<CountScanReturnData> GetCountScanReelIdData([ApiParameter("扫描标签")]string scanNo, [ApiParameter("单据ID")]double billId)
        {
            if (!scanNo.IsNotEmpty())
            {
                throw new ValidationException("扫描标签不能为空".L10N());
            }
            // The label data is only checked for existence; the returned rows come from the
            // lowest-level labels fetched below.
            LabelBaseData currLabelData = GetService<PackingLabelExService>().GetLabelBaseData(scanNo);
            if (currLabelData == null)
            {
                throw new ValidationException("扫描标签:[{0}]不存在或已作废".L10nFormat(scanNo));
            }
            StockCount bill = this.GetById<StockCount>(billId, j => j.LoadWithViewProperty());
            if (bill == null)
            {
                throw new ValidationException("盘点单不存在".L10N());
            }
            // Only the bill's first range drives every filter check that follows.
            StockCountRange range = bill.StockCountRangeList.FirstOrDefault();
            if (range == null)
            {
                throw new ValidationException("盘点范围不存在".L10N());
            }
            List<CountScanReturnData> returnDatas = new List<CountScanReturnData>();
            var lableList = GetService<PackingLabelExService>().GetLowestPackingLabelEx(scanNo, j => j.LoadWithViewProperty());
            if (!lableList.Any())
            {
                throw new ValidationException("扫描标签:[{0}]的最下级条码都已作废".L10nFormat(scanNo));
            }

            // Each lowest label must carry a single positive item id, because the filters below
            // compare items one by one.
            if (lableList.Any(p => p.IsMixPacking ||
                                        p.ItemId == null || p.ItemId <= 0))
            {
                throw new ValidationException("扫描标签:[{0}]的最下级条码不能是混包，并且要有物料".L10nFormat(scanNo));
            }
            List<double> itemIdList = lableList.Select(p => p.ItemId.Value).Distinct().ToList();

            EntityList<Item> items = GetService<ItemController>().GetItemList(itemIdList);
            // The category filter is a semicolon-separated list; every distinct scanned item must
            // fall in one of these categories, or the whole scan is refused.
            if (range.ItemCategorys.IsNotEmpty())
            {
                List<string> itemCodes = range.ItemCategorys.Split(';').ToList();
                EntityList<Item> ecItems = GetService<ItemController>().GetItemByCategorys(itemCodes);
                List<double> eccItemIdList = ecItems.Select(p => p.Id).Distinct().ToList();
                if (itemIdList.Any(p => !eccItemIdList.Contains(p)))
                {
                    throw new ValidationException("扫描标签:[{0}]的最下级条码不存在盘点范围的物料分类中".L10nFormat(scanNo));
                }
            }

            if (range.Items.IsNotEmpty())
            {
                // Matching is exact string equality on each split piece. Example: Items "A01;B02"
                // with scanned codes A01 and C03 fails on C03.
                List<string> itemCodes = range.Items.Split(';').ToList();
                if (items.Any(p => !itemCodes.Contains(p.Code)))
                {
                    throw new ValidationException("扫描标签:[{0}]的最下级条码不存在盘点范围的物料编码中".L10nFormat(scanNo));
                }

            }

            // A null ABC type or consume mode on the range means no filter; otherwise every
            // scanned item must match it exactly.
            if (range.AbcType != null && items.Any(p => p.ABCCategory != range.AbcType.Value))
            {
                throw new ValidationException("扫描标签:[{0}]的最下级条码不存在盘点范围的ABC类型中".L10nFormat(scanNo));
            }

            if (range.ConsumeMode != null && items.Any(p => p.ConsumeMode != range.ConsumeMode.Value))
            {
                throw new ValidationException("扫描标签:[{0}]的最下级条码不存在盘点范围的物料消耗类型中".L10nFormat(scanNo));
            }

            // For any order type other than NotStandard, one scanned item already present in the
            // bill's details is enough; the other items in the same scan are not checked here.
            if (bill.OrderType != CYVIVO.Core.Enums.OrderType.NotStandard)
            {
                List<double> billDtlItemIds = bill.StockCountDetailList.Select(p => p.ItemId).Distinct().ToList();
                if (!itemIdList.Any(p => billDtlItemIds.Contains(p)))
                {
                    throw new ValidationException("盘点类型是非标准盘点,扫描标签:[{0}]的最下级条码的物料必须包含在盘点单的盘点明细下".L10nFormat(scanNo));
                }
            }

            // The serial-number check looks only at the first loaded item and the first lowest
            // label; with several items in one scan, the others are not examined.
            var item = items.FirstOrDefault();
            var invParam = GetService<ItemExtController>().GetItemStockData(item.Id);
            if (invParam?.IsSerialNumber == true)
            {
                var packingLabelEx = lableList.FirstOrDefault();

                // Missing rule or packing-type ids become 0 through GetValueOrDefault before the
                // lookup; a null result or a level without IsSequence rejects the scan.
                var lineData = GetService<PackageController>().GetItemPackageRuleDetail(packingLabelEx.ItemPackageRuleId.GetValueOrDefault(), packingLabelEx.PackingTypeId.GetValueOrDefault());
                if (lineData == null || !lineData.IsSequence)
                {
                    throw new ValidationException("扫描标签:[{0}]的最下级条码的包装层级不是序列号管理层级".L10nFormat(scanNo));
                }
            }


            // Fills returnDatas from the lowest labels.
            SetCountScanReturnData(lableList, scanNo, returnDatas);

            return returnDatas;
        }

        /// <summary>
        /// 按ReelId盘点：提交数据
        /// </summary>
        [ApiService("按ReelId盘点：提交数据")]
        public virtual void SubmmitCountReelIdData([ApiParameter("提交数据")]List<SubmitCountTaskData> submmitDatas)
        {
            StockCountController countCtl = GetService<StockCountController>();
            InvOnhandController invCtl = GetService<InvOnhandController>();

            // All new and updated rows share this one transaction. Complete is called only at the
            // end, so an exception from any row leaves the scope uncompleted when the using
            // declaration disposes it.
            using var trans = DbAccesserFactory.TransactionScope(DbNames.WMS, IsolationLevel.Unspecified);
            // Rows are split by flag: IsNewAdd rows become new surplus details, and rows with a
            // positive TaskId update existing details. A row meeting both tests is handled in both
            // passes, and a row meeting neither is ignored.
            var newAddDtls = submmitDatas.Where(p => p.IsNewAdd).ToList();
            var updateDtls = submmitDatas.Where(p => p.TaskId > 0).ToList();
            newAddDtls.ForEach(data =>
            {
                var invParam = GetService<ItemExtController>().GetItemStockData(data.ItemCode);

                // The bill is reloaded for each new row instead of being shared with the update
                // pass.
                StockCount bill = this.GetById<StockCount>(data.BillId, j => j.LoadWithViewProperty());
                if (bill.State != CountState.Audit && bill.State != CountState.PartCount && bill.State != CountState.FinishCount)
                {
                    throw new ValidationException("盘点单:[{0}]的状态需要为审核、部分盘点、已盘点".L10nFormat(bill.No));
                }
                StockCountRange range = bill.StockCountRangeList.FirstOrDefault();
                ValidateCountDimension(bill, range, data);

                // Besides the dimension check, a surplus row may not repeat an earlier
                // new-inventory detail on every stock key.
                var sameDtl = bill.StockCountDetailList.FirstOrDefault(p => p.ItemId == data.ItemId &&
                                p.ItemExtProp == data.ItemExtProp &&
                                p.WarehouseId == data.WarehouseId &&
                                p.StorageAreaCode == data.AreaCode &&
                                p.StorageLocationCode == data.LocationCode &&
                                p.LotCode == data.LotCode &&
                                p.Lpn == data.Lpn &&
                                p.StorerCode == data.StorerCode &&
                                p.ProjectNo == data.ProjectNo &&
                                p.TaskNo == data.TaskNo &&
                                (int)p.OnhandState.Value == data.OnhandState && p.IsNewInventory);
                if (sameDtl != null)
                {
                    throw new ValidationException("已经存在的新增盘盈数据的库存参数完全重复".L10N());
                }
                StockCountDetail dtl = CreateCountDtlData(data);

                if (invParam?.IsSerialNumber == true)
                {
                    CreateStockCountSnData(data, dtl, invParam, false);
                }
            });
            if (updateDtls.Any())
            {
                // Bills are loaded once per distinct id, so all updates to one bill build up on
                // the same object before the single save below.
                var billIdList = updateDtls.Select(p => p.BillId).Distinct().ToList();
                var bills = countCtl.GetStockCounts(billIdList);
                updateDtls.ForEach(data =>
                {
                    var task = this.GetById<TaskManagement>(data.TaskId);
                    if (task == null)
                    {
                        throw new ValidationException("提交的任务不存在".L10N());
                    }
                    else
                    {
                        if (task.State != TaskState.Running)
                        {
                            throw new ValidationException("盘点任务的状态不是执行中");
                        }
                        // Only the user who claimed the task may submit against it.
                        if (task.GetById != AppRuntime.IdentityId)
                        {
                            throw new ValidationException("盘点任务的任务领取人不是当前操作用户");
                        }
                    }
                    var itemStockData = GetService<ItemExtController>().GetItemStockData(data.ItemCode);
                    StockCount bill = bills.FirstOrDefault(t => t.Id == data.BillId);
                    StockCountRange range = bill.StockCountRangeList.FirstOrDefault();
                    Dictionary<double, StockCountDetail> dtlDic = new Dictionary<double, StockCountDetail>();
                    // Updates in place each detail whose id equals the submitted detail id and
                    // records it for UpdateCountTask.
                    bill.StockCountDetailList.Where(p => p.Id == data.BillDtlId).ForEach(p =>
                    {
                        if (itemStockData != null && itemStockData.IsSerialNumber == true && data.BarcodeList != null && data.BarcodeList.Any())
                        {
                            p.IsImportSn = true;
                        }
                        p.ActualCountQty = data.ActualCountQty;
                        p.State = CountState.FinishCount;
                        // With dynamic onhand, the book quantity is refreshed from current stock
                        // on the detail's exact warehouse, area, location, lot, Lpn and other
                        // keys, so the difference reflects stock at submission time.
                        if (range.IsDynamicOnhand)
                        {
                            p.Qty = invCtl.GetLotLpnOnhand(p.WarehouseId, p.StorageAreaId, p.StorageLocationId, p.ItemId, p.LotId, p.StorerCode, p.Lpn, p.ProjectNo, p.TaskNo, p.OnhandState);
                        }
                        // A recount quantity takes precedence over the first count. Example: Qty
                        // 100, ActualCountQty 97 and SecondCountQty null give -3; with
                        // SecondCountQty 98 the result is -2.
                        p.DiffCountQty = (p.SecondCountQty ?? p.ActualCountQty) - p.Qty;
                        p.CountById = AppRuntime.IdentityId;
                        p.CountDate = DateTime.Now;
                        // State was just set to FinishCount, so this branch runs whenever no count
                        // quantity was submitted. The detail returns to Audit with counter and
                        // date cleared, and the difference comes only from a recount. Example: Qty
                        // 100 with no recount gives null, and with recount 98 gives -2.
                        if (p.State == CountState.FinishCount && p.ActualCountQty == null)
                        {
                            p.DiffCountQty = p.SecondCountQty == null ? null : (p.SecondCountQty - p.Qty);
                            p.CountById = null;
                            p.CountDate = null;
                            p.State = CountState.Audit;
                        }
                        dtlDic.Add(p.Id, p);
                    });
                    var dtl = bill.StockCountDetailList.FirstOrDefault(t => t.Id == data.BillDtlId);
                    if (dtlDic.Count > 0)
                    {
                        countCtl.UpdateCountTask(bill, dtlDic);
                    }
                    // Bill state is recalculated after every row, even when no detail matched.
                    countCtl.UpdateCountState(bill);
                    if (itemStockData?.IsSerialNumber == true)
                    {
                        // Serial data attaches to the first detail with the submitted id, which is
                        // the same detail updated above.
                        CreateStockCountSnData(data, dtl, itemStockData, false);
                    }
                });
                // Saves every updated bill in one call, after all update rows have passed their
                // checks.
                RepositoryFactory.Save(bills);
            }
            trans.Complete();
        }

        /// <summary>
        /// 按任务复盘：获取到单据行数据
        /// </summary>
        [ApiService("按任务复盘：获取复盘数据")]
        [return: ApiReturn("返回任务复盘数据：List<InvCountData>")]
        public virtual List<InvCountData> GetSecondInvCountDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("查询关键字")] string keyword, [ApiParameter("日期")] string queryDate, [ApiParameter("页号")] int pageNumber,
            [ApiParameter("页码")] int pageSize)
        {
            // Passes all paging and filter arguments unchanged to GetInvCounts, adding true as its
            // last argument; this method does no filtering of its own.
            return this.GetInvCounts(warehouseId, keyword, queryDate, pageNumber, pageSize, true);
        }
    }
}
