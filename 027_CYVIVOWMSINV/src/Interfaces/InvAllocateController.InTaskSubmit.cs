/*
 * Confirms an inbound transfer task and then reports the finished transfer to the ERP system.
 * SubmitAllocateInTask checks the request, the target location and the pile first. Inside one
 * "WMS" transaction it can unbind the scanned labels, resolves the target location and checks
 * serial numbers for serial-tracked items. It then builds and executes the transfer detail and
 * marks the labels as used. Only after that transaction block ends does it start
 * InventoryAllocateUploadErp through AsyncHelper, which picks an upload call by order type and
 * source type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Api;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.LES.LinesideWarehouses;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Core.Items;
using CYVIVO.Recheck.Common;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Labels;

namespace CYVIVO.WMS.INV.Interfaces
{
    /// <summary>
    ///  Interface控制器
    /// </summary>
    public partial class InvAllocateController : DomainController
    {

        /// <summary>
        /// 【入库】 根据指定任务调拨
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isAutoUnBind">是否调拨时自动解绑，默认false不解绑</param>
        [ApiService("按任务调拨(入库)：确认任务")]
        public virtual void SubmitAllocateInTask([ApiParameter("确认任务信息")] SubmitAllocateTaskData data, [ApiParameter("自动解绑")] bool isAutoUnBind)
        {

            if (data == null) { throw new ArgumentNullException("data"); }

            //未传扫描码时，按调拨明细获取序列号信息
            if (!data.ScanNoList.Any())
            {
                // With no scanned codes, the serial numbers stored on the transfer detail take
                // their place, and an empty result stops the submit.
                var invSn = Query<InventoryAllocateSn>().Where(t => t.InventoryAllocateDetailId == data.BillDtlId).ToList();
                if (!invSn.Any()) { throw new ValidationException("没有找到该物料序列号"); }

                // BarcodeList and ScanNoList get the same list, so the later unbinding and label
                // updates act on these serial numbers.
                data.BarcodeList = data.ScanNoList = invSn.Select(t => t.SN).ToList();
            }

            var warehouseCtrler = AppRuntime.Service.Resolve<WarehouseController>();
            // These checks run before the transaction opens, so a bad location code or pile fails
            // without touching the database.
            warehouseCtrler.ValidateTargetLocationNotNull(data.ToLocCode);

            var taskCtrler = AppRuntime.Service.Resolve<TaskController>();
            var invallocateCtrler = AppRuntime.Service.Resolve<InventoryAllocateController>();
            var pileCtrler = AppRuntime.Service.Resolve<PileController>();
            pileCtrler.ValidatePileData(data.ToLpn);

            var toLocCache = new Dictionary<string, StorageLocation>();

            //装载事务
            using (var trans = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<InventoryAllocateDetail>()
                    .Where(l => l.Id == data.BillDtlId)
                    .Execute();

                //1根据Task数据组装调拨单数据（目标库位）
                var task = RF.GetById<TaskManagement>(data.TaskId, new EagerLoadOptions().LoadWithViewProperty());

                // The task is validated before any unbinding or stock work inside the transaction.
                taskCtrler.ValidateTask(task);

                //是否自动解绑
                if (isAutoUnBind)
                {
                    //解绑
                    DB.Update<InventoryAllocateSn>()
                        .Set(p => p.PackageNo, "")
                        .Where(p => p.InventoryAllocateDetailId == task.BillDtlId && data.ScanNoList.Contains(p.SN))
                        .Execute();

                    // Only labels with a package number and a packing type above zero are unbound;
                    // loose material is skipped.
                    var labelExs = Query<PackingLabelEx>()
                        .Where(w => data.ScanNoList.Contains(w.No) && w.PackageNo != string.Empty && w.PackageNo != null
                        && w.PackingTypeId > 0)
                        .ToList();

                    // Label ids are grouped by packing type so LabelUnBinding runs once per type.
                    // For example, ids 5 and 6 with type 2 and id 7 with type 3 give two calls,
                    // [5,6] and [7].
                    Dictionary<double, List<double>> labelExDic = new Dictionary<double, List<double>>();
                    labelExs.ForEach(labelEx =>
                    {
                        var packingTypeId = labelEx.PackingTypeId.Value;
                        if (labelExDic.ContainsKey(packingTypeId) == false)
                        {
                            labelExDic[packingTypeId] = new List<double>();
                        }
                        labelExDic[packingTypeId].Add(labelEx.Id);
                    });

                    //非散料进行解绑操作
                    foreach (var labelIds in labelExDic.Keys)
                    {
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelExDic[labelIds]);
                    }
                }

                // The detail and header are loaded from the task's own bill ids, not from the ids
                // in the request.
                var invallocatedtl = RF.GetById<InventoryAllocateDetail>(task.BillDtlId, new EagerLoadOptions().LoadWithViewProperty());

                var invallocate = RF.GetById<InventoryAllocate>(task.BillId, new EagerLoadOptions().LoadWithViewProperty());

                // For transfer-type orders the location is looked up in the source warehouse; all
                // other orders use the target warehouse.
                var targetWH = invallocate.OrderType == OrderType.InventoryAllocateTransfer ? invallocate.SourceWHId : invallocate.TargetWHId;

                // The cache is keyed by location code, so the location is resolved and checked
                // once, and its Id is read from the cache below.
                if (!toLocCache.ContainsKey(data.ToLocCode))
                {
                    var loc = warehouseCtrler.GetEffectiveLocation(targetWH, data.ToLocCode);

                    warehouseCtrler.ValidateTargetLocationNotNull(loc, data.ToLocCode);

                    toLocCache.Add(data.ToLocCode, loc);
                }

                //来源库存
                var fromOnhand = RF.GetById<LotLpnOnhand>(data.LotLpnOnhandId, new EagerLoadOptions().LoadWithViewProperty());

                // Throwing here happens before trans.Complete, so the scope ends without
                // completing and the earlier updates are not kept.
                if (fromOnhand == null) { throw new ValidationException("来源库存不存在".L10N()); }

                var oldInvSns = invallocateCtrler.GetInventoryAllocateDtlSns(task.BillDtlId);
                var newInvSns = new EntityList<InventoryAllocateSn>();

                var isValidScanSn = false;

                var pcItemStockData = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData((double)task.ItemId, null);

                // Serial-number checks run only for items flagged IsSerialNumber; otherwise
                // isValidScanSn stays false and newInvSns stays empty.
                if (pcItemStockData != null && pcItemStockData.IsSerialNumber == true)
                {
                    //验证扫描码是否与序列号一致
                    isValidScanSn = ValidateSubmitSerialSns(oldInvSns, data, pcItemStockData, newInvSns);
                }

                // The check result and newInvSns are passed on, and the detail is executed only
                // after HandleAllotInTaskData has prepared the task data.
                HandleAllotInTaskData(data, task, invallocate, invallocatedtl, pcItemStockData, toLocCache[data.ToLocCode].Id, newInvSns, isValidScanSn);

                invallocateCtrler.ExecuteAllocateDetail(new List<double> { invallocatedtl.Id }, invallocate);

                //目标库位不是线边库时，条码剩余数量清零并置为已使用
                if (AppRuntime.Service.Resolve<InvMoveController>().IsLocationLinesideWH(toLocCache[data.ToLocCode].Id) == false)
                {
                    // Scanned labels drop to zero remaining quantity and Used status unless the
                    // target location belongs to a lineside warehouse.
                    DB.Update<ItemLabel>()
                        .Set(p => p.RemainQty, 0M)
                        .Set(p => p.LabelStatus, LabelStatus.Used)
                        .Where(p => data.BarcodeList.Contains(p.Label))
                        .Execute();
                }

                trans.Complete();
            }
            // The ERP upload is started after the transaction block, so it is not part of the
            // database transaction.
            AsyncHelper.InvokeSafe(() =>
            {
                InventoryAllocateUploadErp(data.BillId); //jira-26465 wms回传erp移出事务外
            });

        }

        /// <summary>
        /// 【入库】 根据指定任务调拨上传ERP
        /// </summary>
        /// <param name="id"></param>
        public virtual void InventoryAllocateUploadErp(double id)
        {
            // Nothing is uploaded unless ERP upload is switched on.
            if (AppRuntime.Service.Resolve<IErpUpload>().GetErpIsUpLoad())
            {
                var inv = RF.GetById<InventoryAllocate>(id);
                // Sales-return QC inbound orders upload only details that are finished and not yet
                // uploaded, with flag 1, whatever the header state is.
                if (inv.OrderType == OrderType.InventoryAllocateIn && inv.SourceType == SourceType.SalesReturnBillQC)
                {
                    var upLoadErpDtl = inv.InventoryAllocateDetailList.Where(p => p.IsUploadErp == false && p.AllocateState == AllocateState.Finish).Select(p => p.Id).ToList();
                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>().ExtinterFaceDirectInvUploadErp(inv, 1, upLoadErpDtl);
                }
                else if (inv.AllocateState == AllocateState.Finish && inv.OrderType != OrderType.InventoryAllocateTransfer)
                {
                    switch (inv.SourceType)
                    {
                        case SourceType.PurchaseArrivalQCNoticeNoQty:
                        case SourceType.PurchasReceiptBillQC:
                        case SourceType.OtherReceiptBillQC:
                            AppRuntime.Service.Resolve<InventoryAllocateUploadController>().InventoryAllocateUploadErp(inv, 0);
                            break;
                        case SourceType.SalesReturnBillQC:
                            AppRuntime.Service.Resolve<InventoryAllocateUploadController>().InventoryAllocateUploadErp(inv, 1);
                            break;
                        // For this source type the upload is done for the transfer whose No equals
                        // SourceNo, using that transfer's own source type to pick flag 1 or 0; if
                        // none is found, nothing is sent.
                        case SourceType.ReceiveInventoryObjBill:
                            var salesInv = Query<InventoryAllocate>().Where(s => s.No == inv.SourceNo).FirstOrDefault();
                            if (salesInv != null)
                            {
                                if (salesInv.SourceType == SourceType.SalesReturnBillQC)
                                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>().InventoryAllocateUploadErp(salesInv, 1);
                                if (salesInv.SourceType == SourceType.PurchaseArrivalQCNoticeNoQty ||
                                    salesInv.SourceType == SourceType.PurchasReceiptBillQC ||
                                    salesInv.SourceType == SourceType.OtherReceiptBillQC)
                                    AppRuntime.Service.Resolve<InventoryAllocateUploadController>().InventoryAllocateUploadErp(salesInv, 0);
                            }
                            break;
                    }
                }
            }
        }
    }
}
