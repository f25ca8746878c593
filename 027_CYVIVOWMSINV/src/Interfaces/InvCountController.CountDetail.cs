/*
 * Records a submitted count-task result against a stock count bill. UpdateStockCountNotScanData
 * marks the bill's serial-number rows that were not scanned as lost, with zero quantities.
 * CreateCountDtlData loads the bill and checks the item code against the bill's item range. It
 * then hands off to HandleCountDetailData, which, inside one "WMS" transaction scope, reuses a
 * matching new-inventory detail line or builds one. That method then saves the line, refreshes the
 * bill state and piles, and completes the scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;

namespace CYVIVO.WMS.INV.Interfaces
{
    public partial class InvCountController
    {
        /// <summary>
        /// Needs data.BarcodeList to be non-null, because Select is called on it directly. Scanned
        /// rows are left as they are but are still saved with the rest of countSns.
        /// </summary>
        private void UpdateStockCountNotScanData(SubmitCountTaskData data, EntityList<StockCountSn> countSns)
        {
            var barCodes = data.BarcodeList.Select(p => p.Sn).ToList();
            // Collects the unscanned SNs first so that label data for all of them is fetched in
            // one batch call instead of one call per row.
            var snStates = countSns.Where(p => !barCodes.Contains(p.SN)).Select(p => p.SN).ToList();
            // ToDictionary throws if the returned label data holds two entries with the same Sn.
            var labelSnDic = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(snStates, null)
                .ToDictionary(p => p.Sn);
            // Example: barcodes {A, B} and rows A, B, C give only C as Lost, with
            // SecondCountConfirmQty and FinalQty set to 0.
            countSns.Where(p => !barCodes.Contains(p.SN)).ForEach(p =>
            {
                p.Abnormality = Abnormality.Lost.ToLabel();
                p.SecondCountConfirmQty = (decimal)0;
                p.FinalQty = (decimal)0;
                // A row with no label data keeps its previous SecondCountSnState.
                if (labelSnDic.TryGetValue(p.SN, out var labelSnBaseData))
                {
                    p.SecondCountSnState = labelSnBaseData?.SNState;
                }
            });
            RepositoryFactory.Save(countSns);
        }

        /// <summary>
        /// Returns the detail line that HandleCountDetailData created or updated. Throws a
        /// ValidationException if the bill id is not found.
        /// </summary>
        private StockCountDetail CreateCountDtlData(SubmitCountTaskData taskdata)
        {
            var stockCount = RF.GetById<StockCount>(taskdata.BillId, new EagerLoadOptions().LoadWithViewProperty());
            if (stockCount == null)
            {
                throw new ValidationException("盘点单数据未存在".L10N());
            }

            // An empty item code or "*" skips the range check. Only the first range entry is
            // consulted, so StockCountRangeList must hold at least one entry.
            if (!taskdata.ItemCode.IsNullOrEmpty() && taskdata.ItemCode != "*")
            {
                if (!string.IsNullOrEmpty(stockCount.StockCountRangeList[0].Items))
                {
                    // Items is a ';'-separated list. Example: Items "A01;B02" with ItemCode "C03"
                    // raises the out-of-range error.
                    var itemCodes = stockCount.StockCountRangeList[0].Items.Split(';').ToList();
                    if (!itemCodes.Any(p => p == taskdata.ItemCode))
                    {
                        throw new ValidationException(
                            "物料编码[{0}]不属于盘点单[{1}]的物料编码范围!".L10nFormat(taskdata.ItemCode, stockCount.No));
                    }
                }
            }


            return HandleCountDetailData(stockCount, taskdata);
        }

        /// <summary>
        /// Any ValidationException thrown inside the scope stops execution before scope.Complete is
        /// reached.
        /// </summary>
        private StockCountDetail HandleCountDetailData(StockCount stockCount, SubmitCountTaskData taskdata)
        {
            var stockCountController = AppRuntime.Service.Resolve<StockCountController>();
            var itemController = AppRuntime.Service.Resolve<ItemController>();
            var lotController = AppRuntime.Service.Resolve<CYVIVO.Inventory.Commom.LotController>();
            var warehouseController = AppRuntime.Service.Resolve<CYVIVO.Warehouses.WarehouseController>();
            var pileController = AppRuntime.Service.Resolve<CYVIVO.Inventory.Piles.PileController>();
            StockCountDetail stockCountDetail;
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Matching maps empty Lpn, StorerCode and ProjectNo to "*", as new lines store
                // them. Only lines flagged IsNewInventory can match, so planned lines are never
                // reused here.
                stockCountDetail = stockCount.StockCountDetailList.FirstOrDefault(p =>
                    p.ItemCode == taskdata.ItemCode && p.WarehouseId == taskdata.WarehouseId &&
                    p.StorageAreaCode == taskdata.AreaCode && p.StorageLocationCode == taskdata.LocationCode &&
                    p.LotCode == taskdata.LotCode && p.Lpn == (taskdata.Lpn.IsNotEmpty() ? taskdata.Lpn : "*") &&
                    p.StorerCode == (taskdata.StorerCode.IsNotEmpty() ? taskdata.StorerCode : "*") &&
                    p.ProjectNo == (taskdata.ProjectNo.IsNotEmpty() ? taskdata.ProjectNo : "*") && p.IsNewInventory);
                if (stockCountDetail == null)
                {
                    var count = 0;
                    // The next line number is the highest numeric LineNo plus one. Every LineNo
                    // must parse as an int. Example: "1", "2", "5" give "6".
                    count = stockCount.StockCountDetailList.Count == 0
                        ? 0
                        : stockCount.StockCountDetailList.Max(m => int.Parse(m.LineNo));
                    // Qty is zero because nothing was expected on this line. If ActualCountQty and
                    // SecondCountQty are both null, SecondCountQty.Value throws.
                    stockCountDetail = new StockCountDetail()
                    {
                        LineNo = (count + 1).ToString(),
                        StockCountId = taskdata.BillId,
                        WarehouseId = taskdata.WarehouseId,
                        State = CountState.FinishCount,
                        CountDimension = CountDimension.Item,
                        CountById = AppRuntime.IdentityId,
                        CountDate = DateTime.Now,
                        Qty = decimal.Zero,
                        ActualCountQty = taskdata.ActualCountQty ?? taskdata.SecondCountQty.Value,
                        SecondCountQty = taskdata.SecondCountQty,
                        ItemExtProp = taskdata.ItemExtProp,
                        ItemExtPropName = taskdata.ItemExtPropName
                    };

                    if (stockCountDetail.SecondCountQty.HasValue)
                    {
                        stockCountDetail.SecondCountById = AppRuntime.IdentityId;
                        stockCountDetail.SecondCountDate = DateTime.Now;
                    }

                    // With Qty zero, the difference equals the counted amount. Example:
                    // SecondCountQty 7 gives DiffCountQty 7.
                    stockCountDetail.DiffCountQty = stockCountDetail.SecondCountQty.HasValue
                        ? stockCountDetail.SecondCountQty - decimal.Zero
                        : taskdata.ActualCountQty - decimal.Zero;
                    stockCountDetail.IsNewInventory = true;
                    stockCountDetail.OnhandState = taskdata.OnhandState.HasValue ? (OnhandState?)taskdata.OnhandState : null;
                    // These are placeholders that stay in place when the matching code is empty or
                    // "*"; the lookups below overwrite them.
                    stockCountDetail.ItemId = 0;
                    stockCountDetail.LotId = null;
                    stockCountDetail.StorageLocationId = null;
                    stockCountDetail.StorageAreaId = null;

                    // Each lookup is skipped for empty or "*" codes, and an unknown code throws.
                    if (!string.IsNullOrEmpty(taskdata.ItemCode) && taskdata.ItemCode != "*")
                    {
                        var item = itemController.GetItem(taskdata.ItemCode);
                        if (item == null)
                        {
                            throw new ValidationException("物料编码不存在!".L10N());
                        }

                        stockCountDetail.Item = item;
                    }

                    if (!string.IsNullOrEmpty(taskdata.LotCode) && taskdata.LotCode != "*")
                    {
                        var lot = lotController.GetLot(taskdata.LotCode);
                        if (lot == null)
                        {
                            throw new ValidationException("批号不存在!".L10N());
                        }

                        stockCountDetail.LotId = lot.Id;
                    }

                    if (!string.IsNullOrEmpty(taskdata.LocationCode) && taskdata.LocationCode != "*")
                    {
                        var storageLocation =
                            warehouseController.GetStorageLocation(taskdata.WarehouseId, taskdata.LocationCode);
                        // A disabled location is rejected the same way as a missing one. The area
                        // id is taken from the location rather than from taskdata.AreaCode.
                        if (storageLocation == null || storageLocation.State == CYVIVO.Domain.State.Disable)
                        {
                            throw new ValidationException("库位编码不存在或者已禁用!".L10N());
                        }

                        stockCountDetail.StorageLocationId = storageLocation.Id;
                        stockCountDetail.StorageAreaId = storageLocation.AreaId;
                    }

                    stockCountDetail.Lpn = taskdata.Lpn.IsNotEmpty() ? taskdata.Lpn : "*";

                    stockCountDetail.StorerCode = taskdata.StorerCode.IsNotEmpty() ? taskdata.StorerCode : "*";

                    stockCountDetail.ProjectNo = taskdata.ProjectNo.IsNotEmpty() ? taskdata.ProjectNo : "*";

                    // TaskNo is set only on new lines and is not part of the match key above.
                    stockCountDetail.TaskNo = taskdata.TaskNo.IsNotEmpty() ? taskdata.TaskNo : "*";


                    // IsImportSn is set when barcodes were submitted with the task.
                    if (taskdata.BarcodeList != null && taskdata.BarcodeList.Any())
                    {
                        stockCountDetail.IsImportSn = true;
                    }


                    // Adding the line to the bill's list lets UpdateCountState see it.
                    stockCount.StockCountDetailList.Add(stockCountDetail);
                }
                else
                {
                    // For an existing line only the second count, its counter and date, and the difference change.
                    // A null SecondCountQty clears the earlier value.
                    stockCountDetail.SecondCountQty = taskdata.SecondCountQty;
                    stockCountDetail.SecondCountById = AppRuntime.IdentityId;
                    stockCountDetail.SecondCountDate = DateTime.Now;
                    // Example: Qty 10 with SecondCountQty 8 gives -2. With no second count,
                    // ActualCountQty minus Qty is used.
                    stockCountDetail.DiffCountQty = stockCountDetail.SecondCountQty.HasValue
                        ? stockCountDetail.SecondCountQty - stockCountDetail.Qty
                        : stockCountDetail.ActualCountQty - stockCountDetail.Qty;
                }

                // Both the new and the existing branch reach this save.
                RepositoryFactory.Save(stockCountDetail);

                // 更新盘点单状态
                stockCountController.UpdateCountState(stockCount);
                // Piles are refreshed for the line's Lpn, which may be "*".
                pileController.UpdatePiles(new List<string> { stockCountDetail.Lpn }, stockCount.No, BusinessType.Count);

                scope.Complete();
            }

            // When the method returns normally, the line has been saved and the scope completed.
            return stockCountDetail;
        }
    }
}
