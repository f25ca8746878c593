/*
 * Completes put-on instructs when an LPN reaches its destination. For a storage location,
 * FinishToLocInstruct grounds the tasks and then releases the location locks. GroundingLpnTasks
 * loads the ASNs behind the tasks and updates each matching detail's location, quantities, disks,
 * delivery rows and serial numbers. For each task, SetGroudingTask collects one TaskFinishData and
 * one InvCollectData, which are later used to finish the tasks and post inventory transactions
 * before the ASNs are saved and auto inspection runs. For any other address, FinishToOtherInstruct
 * only records that address as the tasks' actual station.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Trans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.WCS.ProcessInstructs.FinishInstructs
{
    public class FinishPutOn : FinihsInstructStrategy
    {
        protected override OperationType OperationType { get; set; } = Inventory.Task.OperationType.PutOn;
        public FinishPutOn(double warehouseId, string lpn, string actualDestAddr) : base(warehouseId, lpn, actualDestAddr)
        {
        }

        /// <summary>
        /// Fills the caller's lists rather than returning them. Each task gets one StockTrans, and
        /// the same object is shared by its finish data and its collect data, so both see the same
        /// locations, LPN, state and quantity. SuggestFromLocId and SuggestLotId are read with
        /// .Value and throw if null.
        /// </summary>
        private void SetGroudingTask(Asn asn, AsnDetail asnDtl, List<TaskManagement> dtlTasks,
            List<double> empIdList, double toLocId, string lpn, List<InvCollectData> collectDatas, List<TaskFinishData> taskFinishDataList,
            InvTransactionData transDatas)
        {
            var asnService = AppRuntime.Service.Resolve<AsnService>();
            // The onhand state is worked out once per detail from its inspection result and
            // process, and is used as both the from and the to state, so grounding moves stock
            // without changing its state.
            var state = asnService.GetOnhandState(asnDtl.InspectionResult, asnDtl.QuaInspectionProcess);
            foreach (var task in dtlTasks)
            {
                var stockTrans = new StockTrans
                {
                    FromLocationId = task.SuggestFromLocId.Value,
                    FromLpn = task.SuggestFromLpn,
                    FromOnhandState = state,
                    ToLocationId = toLocId,
                    ToLpn = lpn,
                    ToOnhandState = state,
                    Qty = task.Qty,
                };

                var finishData = new TaskFinishData()
                {
                    OrderType = asn.OrderType,
                    EmployeeIdList = empIdList,
                    BillDtlId = task.BillDtlId,
                    TaskSourceId = task.TaskSourceId,
                    LotId = task.SuggestLotId.Value,
                    StockTrans = stockTrans,
                };
                taskFinishDataList.Add(finishData);

                var collectData = new InvCollectData
                {
                    item = asnDtl.Item,
                    lot = task.SuggestLot,
                    stockTrans = stockTrans,
                    baseTransactionData = transDatas,
                    ItemExtProp = asnDtl.ItemExtProp,
                    ItemExtPropName = asnDtl.ItemExtPropName,
                    isNotCheckNone = true,
                    isValidateState = false,
                };
                collectDatas.Add(collectData);
            }
        }


        /// <summary>
        /// 垛收货上架
        /// </summary>
        /// <param name="lpn"></param>
        /// <param name="tasks"></param>
        /// <param name="toLocId"></param>
        private void GroundingLpnTasks(string lpn, List<TaskManagement> tasks, double toLocId)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var receiptTransactionController = AppRuntime.Service.Resolve<ReceiptTransactionController>();
            var labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var asnService = AppRuntime.Service.Resolve<AsnService>();

            // These distinct id sets limit every later step to the ASN headers, details and disks
            // that this LPN's tasks refer to.
            var asnIds = tasks.Select(p => p.BillId).Distinct().ToList();
            var asnDtlIds = tasks.Select(p => p.BillDtlId).Distinct().ToList();
            var asnDiskIds = tasks.Select(p => p.TaskSourceId).Distinct().ToList();

            // The ItemId > 0 check also drops null ids. ToDictionary throws if the stock data
            // holds two rows for the same ItemId.
            var itemIds = tasks.Where(p => p.ItemId > 0).Select(p => p.ItemId.Value).Distinct().ToList();
            var dictItemState = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds).ToDictionary(p => p.ItemId);


            var empIdList = new List<double> { AppRuntime.IdentityId };

            // The detail, disk and delivery lists are loaded with the ASNs because the loop below
            // reads the first two and the delivery update works on the third.
            var options = new EagerLoadOptions().LoadWith(Asn.AsnDetailListProperty)
                .LoadWith(Asn.AsnDiskListProperty)
                .LoadWith(Asn.AsnDeliveryDetailListProperty);

            var collectDatas = new List<InvCollectData>();
            var taskFinishDatas = new List<TaskFinishData>();
            var purchaseOrderIds = new List<double>();

            // These are all serial numbers labelled on this LPN, not split by detail; they feed
            // the serial updates further down.
            var labelSns = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatasByLpn(lpn);
            var sns = labelSns.Select(p => p.Sn).Distinct().ToList();

            DB.Update<AsnDetail>().Where(p => asnDtlIds.Contains(p.Id)).Execute();

            var asns = AppRuntime.Service.Resolve<AsnService>().GetAsnList(asnIds, options);
            foreach (var asn in asns)
            {
                // An ASN can hold details that are not on this pallet; only those named by a task
                // are grounded.
                var groundingAsnDtls = asn.AsnDetailList.Where(p => asnDtlIds.Contains(p.Id)).ToList();
                var groundingAsnDisks = asn.AsnDiskList.Where(p => asnDiskIds.Contains(p.Id)).ToList();
                foreach (var asnDtl in groundingAsnDtls)
                {
                    var transDatas = receiptTransactionController.CreateTransactionData(asn, asnDtl, null);
                    transDatas.TransactionType = Inventory.Transactions.TransactionType.WarehouseGrounding;

                    // Tasks are matched on both ASN id and detail id, and their summed Qty is the
                    // amount grounded for this detail.
                    var dtlTasks = tasks.Where(p => p.BillId == asn.Id && p.BillDtlId == asnDtl.Id).ToList();
                    var sumQualifiedQty = dtlTasks.Sum(p => p.Qty);

                    var diskList = groundingAsnDisks.Where(p => p.AsnDetailId == asnDtl.Id).ToList();
                    // Disk rows are flagged as grounded only for details with IsEncodingDisk;
                    // other details leave their disks untouched.
                    if (asnDtl.IsEncodingDisk)
                    {
                        foreach (var disk in diskList)
                        {
                            disk.IsGrounding = true;
                            disk.GroundingStorageLocationId = toLocId;
                            disk.GroudingLpn = lpn;
                        }
                    }

                    asnDtl.GroudingStorageLocationId = toLocId;
                    // Quantities change only for details that need no inspection, or need it with
                    // no process, and that are waiting to be grounded. Example: QualifiedQty 10,
                    // GroundingQty 4, tasks summing to 3 give GroundingQty 7 and UnGroundingQty 3;
                    // if GroundingQty grew past 10, UnGroundingQty would be clamped to 0.
                    if ((asnDtl.InspectionResult == InspectionResult.NotNeedInspection || (asnDtl.InspectionResult == InspectionResult.NeedInspection && asnDtl.QuaInspectionProcess == ProcessMode.None))
                        && asnDtl.QuaInspectionState == QuaInspectionState.WaitGrounding)
                    {
                        asnDtl.GroundingQty = asnDtl.GroundingQty + sumQualifiedQty;
                        asnDtl.UnGroundingQty = asnDtl.QualifiedQty.GetValueOrDefault() - asnDtl.GroundingQty;
                        if (asnDtl.UnGroundingQty < 0)
                            asnDtl.UnGroundingQty = 0;
                    }

                    // All of the detail's disks are passed here, not only those grounded in this
                    // call.
                    AppRuntime.Service.Resolve<AsnService>().UpdateAsnDetailState(asnDtl, asn.AsnDiskList.Where(p => p.AsnDetailId == asnDtl.Id).ToList());

                    SetGroudingTask(asn, asnDtl, dtlTasks, empIdList, toLocId, lpn, collectDatas, taskFinishDatas, transDatas);         //onhand, trans, task

                    if (asnDtl.PurchaseOrderDetailId != null && asnDtl.PurchaseOrderDetailId > 0)
                        purchaseOrderIds.Add(asnDtl.PurchaseOrderDetailId.Value);

                    //处理虚拟传送带子单据
                    if (asn.IsEnableDelivery)
                    {
                        AppRuntime.Service.Resolve<AsnService>().GroupUpdateAsnDeliveryDetailData(asnDtl, sumQualifiedQty);
                    }
                    // When the item has no stock data, itemState stays null and the serial update
                    // is skipped.
                    dictItemState.TryGetValue(asnDtl.ItemId, out var itemState);
                    if (itemState != null && itemState.IsSerialNumber == true && itemState.SerialModel == CYVIVO.WMS.Common.SerialModel.Mode0)
                    {
                        AppRuntime.Service.Resolve<AsnService>().GroudingUpdateAsnSn(sns, asnDtl, toLocId);
                    }

                }
            }

            //更新标签
            if (dictItemState.Any(p => p.Value.IsSerialNumber == true && p.Value.SerialModel == CYVIVO.WMS.Common.SerialModel.Mode0))
                labelSnService.UpdatePackingLabelSns(sns, null, toLocId, lpn, true, SNState.InBinPutaway);

            // ASN header states are updated only after all their details have been changed.
            asnService.UpdateAsnState(asns.ToList());

            if (purchaseOrderIds.Any())
                AppRuntime.Service.Resolve<AsnService>().UpdatePurchaseOrderState(purchaseOrderIds, null, null, null);
            //写库存事务、任务
            if (taskFinishDatas.Count > 0)
                taskController.FinishTask(taskFinishDatas);

            if (collectDatas.Any())
                receiptTransactionController.InvTransaction(collectDatas);

            RepositoryFactory.Save(asns);

            //自动质检
            asnService.AutoInspection(asns, asnDtlIds);
        }

        protected override void FinishToLocInstruct(string lpn, List<TaskManagement> tasks, StorageLocation actualLoc)
        {

            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            // Grounding happens first; the location lock is released only if it succeeds without
            // throwing.
            GroundingLpnTasks(lpn, tasks, actualLoc.Id);
            warehouseController.UpdateLocationLock(actualLoc.Id, false, null, null);

            // A depth-0 location also releases the lock on the depth-1 slot with the same
            // routeway, row, layer and column.
            if (actualLoc.Depth == 0)
            {
                warehouseController.UpdateLocationLock(actualLoc.RoutewayId, actualLoc.RowNo, actualLoc.LayerNo, actualLoc.ColumnNo, actualLoc.Depth + 1, null, false, null);
            }
        }

        protected override void FinishToOtherInstruct(string lpn, List<TaskManagement> tasks, string actualDestAddr)
        {
            var taskController = AppRuntime.Service.Resolve<TaskController>();
            var taskIds = tasks.Select(t => t.Id).ToList();

            // Only ActualToStaion is written; task state, ASNs and inventory are left unchanged on
            // this path.
            taskController.UpdateTasks(taskIds, query =>
            {
                query.Set(p => p.ActualToStaion, actualDestAddr);
            });
        }

    }
}
