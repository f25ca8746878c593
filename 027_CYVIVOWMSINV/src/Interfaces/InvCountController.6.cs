using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Interfaces;
using CYVIVO.Domain.Loggers;
using CYVIVO.Domain.Tables;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Validation;
using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.WMS.INV.Interfaces.Enums;
using CYVIVO.WMS.INV.Interfaces.Validation;
using CYVIVO.WMS.Labels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    /// 盘点系统回调接口
    /// </summary>
    public partial class InvCountController : DomainController
    {
        /// <summary>
        /// Serials on the count that are not in the submitted barcode list are marked missing, with
        /// zero second-count and final quantities.
        /// </summary>
        private void UpdateStockCountNotScanData(SubmitCountTaskData data, EntityList<StockCountSn> countSns)
        {
            var barCodes = data.BarcodeList.Select(p => p.Sn).ToList();
            var sns = countSns.Where(p => !barCodes.Contains(p.SN)).Select(p => p.SN).ToList();
            // ToDictionary throws if the same Sn comes back more than once.
            var labelSnDic = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnBaseDatas(sns, null).ToDictionary(p => p.Sn);
            countSns.Where(p => !barCodes.Contains(p.SN)).ForEach(p =>
            {
                p.Abnormality = Abnormality.TransferMissing.ToLabel();
                p.SecondCountConfirmQty = 0;
                p.FinalQty = 0;
                // A serial with no label data keeps its previous SecondCountSnState.
                if (labelSnDic.TryGetValue(p.SN,out var labelSnBaseData))
                {
                    p.SecondCountSnState = labelSnBaseData?.SNState;
                }
            });
            // The whole list is saved, including serials that were scanned.
            RepositoryFactory.Save(countSns);
        }
        private StockCountDetail CreateCountDtlData(SubmitCountTaskData taskdata)
        {
            var stockCount = RF.GetById<StockCount>(taskdata.BillId, new EagerLoadOptions().LoadWithViewProperty()); 

            if (stockCount == null) {
                throw new ValidationException("盘点单数据未存在".L10N());
            }
            
            //盘点单物料过滤验证,有物料输入才进行验证
            if (!taskdata.ItemCode.IsNullOrEmpty() && taskdata.ItemCode != "*")
            {
                // Only the first range entry is checked. An empty Items list puts no limit on the
                // item code.
                if (!string.IsNullOrEmpty(stockCount.StockCountRangeList[0].Items))
                {
                   // Item codes are separated by ';' and must match exactly.
                   var inventoryList = stockCount.StockCountRangeList[0].Items.Split(';').ToList();
                    if (!inventoryList.Any(p => p == taskdata.ItemCode))
                    {
                        throw new ValidationException("物料编码[{0}]不属于盘点单[{1}]的物料编码范围!".L10nFormat(taskdata.ItemCode,stockCount.No));
                    }
                }

            }

            var countDtl = HandleCountDetailData(stockCount, taskdata);
            return countDtl;
        }

        /// <summary>
        /// Adds or updates the count line for one submission, then refreshes the count state and
        /// piles in one "WMS" transaction. Any exception before tran.Complete() leaves none of
        /// these writes committed.
        /// </summary>
        private StockCountDetail HandleCountDetailData(StockCount stockCount, SubmitCountTaskData taskdata)
        {
            var _serviceCount = AppRuntime.Service.Resolve<StockCountController>();
            var _serviceItem = AppRuntime.Service.Resolve<ItemController>();
            var _serviceLot = AppRuntime.Service.Resolve<LotController>();
            var _serviceWarehouse = AppRuntime.Service.Resolve<WarehouseController>();
            var _servicePiles = AppRuntime.Service.Resolve<PileController>();

            StockCountDetail dtlData;
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Only lines added by earlier submissions (IsNewInventory) are reused. Every
                // dimension must match the incoming value exactly.
                dtlData =
                  stockCount.StockCountDetailList.FirstOrDefault(
                      p => p.ItemCode == taskdata.ItemCode && p.WarehouseId == taskdata.WarehouseId
                      && p.StorageAreaCode == taskdata.AreaCode && p.StorageLocationCode == taskdata.LocationCode
                      && p.LotCode == taskdata.LotCode && p.Lpn == taskdata.Lpn
                      && p.StorerCode == taskdata.StorerCode && p.ProjectNo == taskdata.ProjectNo
                      && p.IsNewInventory);
                if (dtlData == null)
                {
                    var lineNo = 0;
                    // The next line number is the highest numeric LineNo plus one. For example,
                    // lines "1", "2" and "5" give "6". Int32.Parse throws if any LineNo is not
                    // numeric.
                    lineNo = stockCount.StockCountDetailList.Count == 0 ? 0 : stockCount.StockCountDetailList.Max(m => Int32.Parse(m.LineNo));
                    // ActualCountQty falls back to SecondCountQty when it is null. If both are
                    // null, .Value throws. Since Qty is 0, DiffCountQty is simply the counted
                    // quantity, taking the second count when one is given.
                    dtlData = new StockCountDetail
                    {
                        LineNo = (lineNo + 1).ToString(),
                        StockCountId = taskdata.BillId,
                        WarehouseId = taskdata.WarehouseId,
                        State = CountState.FinishCount,
                        CountDimension = CountDimension.ItemCode,
                        CountById = AppRuntime.IdentityId,
                        CountDate = DateTime.Now,
                        Qty = 0,
                        ActualCountQty = (taskdata.ActualCountQty == null && taskdata.SecondCountQty != null ? taskdata.SecondCountQty.Value : taskdata.ActualCountQty.Value),
                        SecondCountQty = taskdata.SecondCountQty,
                        ItemExtProp = taskdata.ItemExtProp,
                        ItemExtPropName = taskdata.ItemExtPropName,
                        DiffCountQty = (taskdata.SecondCountQty == null ? taskdata.ActualCountQty : taskdata.SecondCountQty) - 0,
                        IsNewInventory = true,
                        OnhandState = (OnhandState?)taskdata.OnhandState,
                        ItemId = 0,
                        LotId = null,
                        StorageLocationId = null,
                        StorageAreaId = null
                    };
                    if (dtlData.SecondCountQty != null)
                    {
                        dtlData.SecondCountById = AppRuntime.IdentityId;
                        dtlData.SecondCountDate = DateTime.Now;
                    }

                    // An empty value or "*" is a wildcard, so no lookup is done and ItemId stays
                    // 0.
                    if (!string.IsNullOrEmpty(taskdata.ItemCode) && taskdata.ItemCode != "*")
                    {
                        var item = _serviceItem.GetItem(taskdata.ItemCode);
                        if (item is null)
                        {
                            throw new ValidationException("物料编码不存在!".L10N());
                        }
                        dtlData.Item = item;

                    }

                    if (!string.IsNullOrEmpty(taskdata.LotCode) && taskdata.LotCode != "*")
                    {
                        var lot = _serviceLot.GetLot(taskdata.LotCode);
                        if (lot is null)
                        {
                            throw new ValidationException("批号不存在!".L10N());
                        }
                        dtlData.LotId = lot.Id;
                    }

                    if (!string.IsNullOrEmpty(taskdata.LocationCode) && taskdata.LocationCode != "*")
                    {
                        var storageLocation = _serviceWarehouse.GetStorageLocation(taskdata.WarehouseId, taskdata.LocationCode);
                        // A disabled location is rejected just like a missing one.
                        if (storageLocation is null || storageLocation.State == State.Disabled)
                        {
                            throw new ValidationException("库位编码不存在或者已禁用!".L10N());
                        }
                        dtlData.StorageLocationId = storageLocation.Id;
                        dtlData.StorageAreaId = storageLocation.AreaId;
                    }

                    // Empty dimensions are stored as "*".
                    dtlData.Lpn = taskdata.Lpn.IsNotEmpty() ? taskdata.Lpn : "*";
                    dtlData.StorerCode = taskdata.StorerCode.IsNotEmpty() ? taskdata.StorerCode : "*";
                    dtlData.ProjectNo = taskdata.ProjectNo.IsNotEmpty() ? taskdata.ProjectNo : "*";
                    dtlData.TaskNo = taskdata.TaskNo.IsNotEmpty() ? taskdata.TaskNo : "*";
                    if (taskdata.BarcodeList != null && taskdata.BarcodeList.Any())
                    {
                        dtlData.IsImportSn = true;
                    }
                    // The line is added to the list before UpdateCountState, so the state
                    // calculation sees it.
                    stockCount.StockCountDetailList.Add(dtlData);
                }
                else
                {
                    // An existing line only gets its second count overwritten, even with null. Its
                    // other fields keep their earlier values.
                    dtlData.SecondCountQty = taskdata.SecondCountQty;
                    dtlData.SecondCountById = AppRuntime.IdentityId;
                    dtlData.SecondCountDate = DateTime.Now;
                }
                RepositoryFactory.Save(dtlData);
                _serviceCount.UpdateCountState(stockCount);
                // The pile update uses the stored Lpn, which may be "*".
                _servicePiles.UpdatePiles(new List<string> { dtlData.Lpn }, stockCount.No, BusinessType.StockCount);
                tran.Complete();
            }
            return dtlData;
        }
    }
}
