/*
 * Submits scanned RID label allocations, either as direct outbound shipping orders or as one
 * two-step inventory allocation bill. SubmitRidInvAllocateDatas first validates the scanned labels
 * and the RIDs split from them. It can unbind labels from parent packages, then inside one WMS
 * transaction scope creates a shipping order per entry or a bill with one detail per entry. Bill
 * ids collected in that scope are confirmed, executed and delivered after it closes, and shipping
 * order numbers are passed to an ERP upload through AsyncHelper. GetAllocataOutTaskData flattens
 * task records into display data and sets serial flags from a per-item stock dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Receipt.Models;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.INV.Interfaces.Datas;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.Inventory.Task;
using CYVIVO.Domain.Validation;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Inventory.Transactions;
using CYVIVO.WMS.Common.Datas;
using System.Linq.Expressions;
using CYVIVO.Threading;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Resources;
using Newtonsoft.Json;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.WMS.Labels;
using OrderType = CYVIVO.Core.Enums.OrderType;

namespace CYVIVO.WMS.INV.Interfaces
{

    public partial class InvAllocateController : DomainController
    {
        /// <summary>
        /// Without isTwoAllocate each entry becomes its own shipping order; with it, all entries
        /// become details of a single allocation bill. isAutoUnBind allows scanned labels that
        /// still sit in a parent package and unbinds them inside the transaction scope before any
        /// bill is created.
        /// </summary>
        private void SubmitRidInvAllocateDatas(List<SubmitInvAllocateData> datas, bool isAutoUnBind)
        {


            var warehouseController = AppRuntime.Service.Resolve<WarehouseController>();
            var lablesnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            var allocateController = AppRuntime.Service.Resolve<InventoryAllocateController>();
            // Keyed by location code; in two-step mode the validated target location is the only
            // entry added here.
            var storageLocations = new Dictionary<string, StorageLocation>();

            var pickToLocationsCache = new Dictionary<double, StorageLocation>();
            // Warehouse, source code, target ERP location, target warehouse, mode and target code
            // come from the first entry only, so every entry is handled as belonging to that same
            // warehouse and mode.
            var warehouseId = datas.FirstOrDefault().WarehouseId;
            var targetErpLocId = datas.FirstOrDefault().TargetErpLocId;
            var sourceLocCode = datas.FirstOrDefault().LocCode;
            var targetWarehouseId = datas.FirstOrDefault().TargetWarehouseId;
            var isTwoAllocate = datas.FirstOrDefault().IsTwoAllocate;
            var targetLocCode = datas.FirstOrDefault().TargetLocCode;

            // The cache starts empty in this method, so the pick-to location is loaded and
            // validated on every call.
            if (!pickToLocationsCache.ContainsKey(warehouseId))
            {
                var pickToLocationEntity = warehouseController.GetPickToStorageLocation(warehouseId);
                warehouseController.ValidatePickToLocatopmNotNull(pickToLocationEntity);
                pickToLocationsCache.Add(warehouseId, pickToLocationEntity);
            }
            // Stays 0 in direct mode, where it is not read; in two-step mode the allocation target
            // becomes the pick-to location's Id, while the requested target location is only
            // checked for existence and stored.
            double? targetLocId = 0;
            if (isTwoAllocate)
            {
                var TargetLocationEntity = warehouseController.GetEffectiveLocation(warehouseId, targetLocCode, true);
                if (TargetLocationEntity == null)
                    throw new ValidationException("目标库位[{0}]不存在或者已冻结或已禁用".L10nFormat(targetLocCode));
                storageLocations.Add(targetLocCode, TargetLocationEntity);
                targetLocId = pickToLocationsCache[warehouseId]?.Id;
            }

            // Each onhand is loaded once even when several entries share it; an empty result
            // aborts, while an entry whose onhand is missing from a partial result is caught per
            // line in the two-step branch.
            var lotLpnOnhandIdLis = datas.Select(p => p.LotLpnOnhandId).Distinct().ToList();
            var lpnOnhandEntityList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhand(lotLpnOnhandIdLis, new EagerLoadOptions().LoadWithViewProperty());
            if (!lpnOnhandEntityList.Any())
                throw new ValidationException("库存数据不存在".L10N());

            //Rid的数量检查
            var ridList = datas.SelectMany(p => p.ScanNoList.ToList().Distinct()).Distinct().ToList();

            //获取出Rid所拆分的小Rid列表
            var barcodeList = datas.SelectMany(p => p.BarcodeList.ToList().Distinct()).Distinct().ToList();
            var lowLabels= AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(barcodeList, true);

            var ridLabelBases = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(ridList, false);
            if (ridLabelBases.Any(p => p.IsScrapped))
                throw new ValidationException("扫描的标签存在已作废标签".L10N());

            if (ridLabelBases.Any(p => p.PackageNo.IsNotEmpty()) && !isAutoUnBind)
                throw new ValidationException("未启用自动解绑，扫描的标签不能存在上级包装".L10N());

            if (lowLabels.Any(p => p.IsScrapped))
                throw new ValidationException("存在已作废的RID".L10N());

            // Quantities must balance: scanned labels totalling 100 pass only if the RIDs behind
            // them also total 100, such as 60 + 40; 60 + 30 throws with both totals in the
            // message.
            if (ridLabelBases.Sum(p => p.Qty) != lowLabels.Sum(p => p.Qty))
                throw new ValidationException("扫描的标签汇总数量:[{0}]不等于所有RID的汇总数量:[{1}]".L10nFormat(ridLabelBases.Sum(p => p.Qty), lowLabels.Sum(p => p.Qty)));

            // Filled only in direct mode with the numbers of the created shipping orders, for the
            // ERP upload at the end.
            var noList = new List<string>();
            //调拨单Id List
            var allocateIdList = new List<double>();

            using (var tran = DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                //如果开启自动分包
                if (isAutoUnBind)
                {
                    //解绑
                    var snNos = ridLabelBases.Where(p => p.PackageNo.IsNotEmpty()).Select(p => p.No).ToList();
                    // Re-queries the packaged scanned labels to get entity Ids and their
                    // PackingTypeId; labels without a positive packing type are not unbound by
                    // this step.
                    var packingLabel = Query<PackingLabelEx>().Where(w => snNos.Contains(w.No) && w.PackageNo != null && w.PackageNo != string.Empty && w.PackingTypeId > 0).ToList();

                    //通过PackingTypeId分组
                    var labelDictionary = packingLabel.GroupBy(p => p.PackingTypeId).ToDictionary(p => (double)p.Key.Value, p => p.ToList().ConvertAll(w => w.Id));


                    // One LabelUnBinding call per packing type, so labels of two packing types
                    // produce two calls.
                    foreach (var key in labelDictionary.Keys)
                    {
                        AppRuntime.Service.Resolve<ILabel>().LabelUnBinding(labelDictionary[key], false);
                    }
                }


                if (!isTwoAllocate)
                {
                    //生成出货单
                    foreach (var t in datas)
                    {
                        var soParameData = new SOParameData();
                        soParameData.WarehouseId = warehouseId;
                        soParameData.WarehouseCode = sourceLocCode;
                        soParameData.OrderType = (int)OrderType.其他出库;
                        // The transaction type is looked up by name inside the loop, once per
                        // entry, and its absence throws.
                        var entity = Query<Transaction>().Where(p => p.Name == "标准直接调拨单").FirstOrDefault();
                        if (entity == null)
                        {
                            throw new CYVIVO.Domain.Validation.ValidationException("单据小类标准直接调拨单不存在".L10nFormat());
                        }
                        soParameData.TransactionId = entity.Id;
                        // Each order carries the entry's quantity and its scanned labels as the
                        // RID list; work order and requirement numbers stay blank, and
                        // targetErpLocId is passed through to the order creation.
                        soParameData.WoQty = t.Qty;
                        soParameData.WorkOrderNo = "";
                        soParameData.RequireNo = "";
                        soParameData.RIDList = t.ScanNoList;
                        soParameData.EnterpriseId = t.EnterpriseId;
                        noList.Add(AppRuntime.Service.Resolve<ShippingOrderController>().CreateShippingOrderData(soParameData, null, null, null, targetErpLocId));
                    }
                    // Called only after every entry produced an order, so an exception in any
                    // entry leaves Complete uncalled for the whole batch.
                    tran.Complete();
                }
                else
                {
                    // One bill in Create state covers every entry; lineNo numbers its details from
                    // 1 in entry order.
                    var invallocate = CreatAllocateBill(warehouseId, targetWarehouseId, targetLocId.Value, isTwoAllocate, AllocateState.Create);
                    var lineNo = 1;

                    datas.ForEach(data =>
                    {

                        // Entries are matched to the preloaded onhand by id; two entries of 30
                        // against one onhand with AvailableQty 50 total 60 and fail on the first
                        // of them, even though each alone fits.
                        var oldOnhand = lpnOnhandEntityList.FirstOrDefault(p => p.Id == data.LotLpnOnhandId);
                        if (oldOnhand == null)
                            throw new ValidationException("库存不存在".L10N());

                        // Checked against the onhand loaded before the loop, using the total of all
                        // lines that share this onhand.
                        if (datas.Where(p => p.LotLpnOnhandId == data.LotLpnOnhandId).Sum(p => p.Qty) > oldOnhand.AvailableQty)
                            throw new ValidationException("调拨数量大于库存可用数".L10N());

                        // Both lists must be non-empty per entry, since SN states and label
                        // assignments below are derived from BarcodeList.
                        if (data.BarcodeList.Count == 0 || data.ScanNoList.Count == 0)
                            throw new ValidationException("扫描条码不能为空".L10N());
                        //检验SN是否为入库状态

                        var snBaseDataList = lablesnService.GetLabelSnLocationDatas(data.BarcodeList);
                        // Every RID of the entry must be InboundConfirm before it is allocated;
                        // the same RIDs are moved to AllocateConfirm right after the detail is
                        // created.
                        if (snBaseDataList.Any(p => p.SNState != SNState.InboundConfirm))
                            throw new ValidationException("RID存在不是入库状态的数据".L10N());


                        // The detail points at targetLocId, the pick-to location, and carries the
                        // entry's quantity and target LPN; CreateSnData links the RIDs to both the
                        // bill and this detail.
                        var allocateDetail = CreatAllocateDetail(oldOnhand, lineNo, invallocate.Id, targetLocId, targetErpLocId, null, data.Qty, data.TargetLpn, AllocateState.Create);
                        invallocate.InventoryAllocateDetailList.Add(allocateDetail);
                        CreateSnData(snBaseDataList.ToList(), invallocate, allocateDetail);
                        lineNo++;
                        //修改Sn的入库状态改为调拨中..                        
                        lablesnService.UpdatePackingLabelSns(snBaseDataList.Select(p => p.Sn).ToList(), null, null, null, null, SNState.AllocateConfirm);

                        if (snBaseDataList.Any())
                        {
                            var tmpSnList = snBaseDataList.Select(p => p.Sn).Distinct().ToList();
                            // Only RIDs that also appear among the preloaded lowLabels are
                            // assigned, with the bill number and the InventoryAllocate type name
                            // as the owner.
                            var labelNo = lowLabels.Where(p => tmpSnList.Contains(p.No)).Select(a => a.No).Distinct().ToList();
                            //包装分配
                            var packLabelAssignSercive = AppRuntime.Service.Resolve<CYVIVO.WMS.Common.PackingLabelAssignController>();
                            packLabelAssignSercive.UpdateHigestLabelAssigns(labelNo, invallocate.No , typeof(InventoryAllocate).FullName);
                        }

                    });
                    // The bill and all its details are saved once, after every entry passed its
                    // checks, and the bill Id is recorded only after Complete.
                    RepositoryFactory.Save(invallocate);
                    tran.Complete();
                    allocateIdList.Add(invallocate.Id);
                }
            }

            // Runs after the scope is disposed; confirm, execute and deliver are called in that
            // order on the saved bill. In direct mode the list is empty and this is skipped.
            if (allocateIdList.Any())
            {
                allocateController.ConfirmInvAllocateDatas(allocateIdList);
                allocateController.ExecuteInvAllocates(allocateIdList);
                allocateController.DeliveryInvAllocates(allocateIdList);
            }

            // Each shipping order found for noList first gets its interface transactions saved,
            // and the returned id is handed to the direct ERP upload for that order.
            AsyncHelper.InvokeSafe(() =>
            {
                var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(noList);
                foreach (ShippingOrder t in shippingOrders)
                {
                    double? woId = AppRuntime.Service.Resolve<IErpUpload>().SaveUploadInvTransactionsToInf(t.No);
                    AppRuntime.Service.Resolve<ShippingOrderUploadController>().CreateDirectUploadErp(t, woId);
                }
            }, null);
        }

        /// <summary>
        /// 获取不同状态的任务数据
        /// </summary>
        /// <param name="tasks"></param>
        /// <param name="itemStockDic"></param>
        /// <returns></returns>
        private List<AllocataTaskData> GetAllocataOutTaskData(EntityList<TaskManagement> tasks, Dictionary<double, ItemStockData> itemStockDic)
        {
            // One entry per task in task order; ReleaseDate and ItemId are read with .Value, so
            // each task must have both set.
            var results = new List<AllocataTaskData>();
            tasks.ForEach(e =>
            {


                var data = new AllocataTaskData();

                data.TaskId = e.Id;
                data.TaskNo = e.No;
                data.BillId = e.BillId;
                data.BillDtlId = e.BillDtlId;
                data.BillNo = e.BillNo;
                data.ReleaseDate = e.ReleaseDate.Value.ToString(DateTimeFormat.MMddHHmm);
                data.ItemCode = e.ItemCode;
                data.ItemName = e.ItemName;
                data.SpecificationModel = e.ItemSpecificationModel;
                data.UnitCode = e.ItemUnitName;
                data.Qty = e.Qty;
                data.Lot = e.SuggestLotCode;
                data.FromLocCode = e.SuggestFromLocCode;
                data.FromLpn = e.SuggestFromLpn;
                data.ToLocCode = e.SuggestToLocCode;
                data.ToLpn = e.SuggestToLpn;
                // The Level enum is stored as its integer value, and AllocateType holds the order
                // type's display label.
                data.Level = (int)e.Level;
                data.IsLocation = false;
                data.TaskState = e.State;
                data.AllocateType = e.OrderType.ToLabel();
                data.ToWarehouseId = e.ToWarehouseId.GetValueOrDefault();
                data.ItemExtProp = e.ItemExtProp;
                data.ItemExtPropName = e.ItemExtPropName;
                data.StorerCode = e.StorerCode;
                data.ProjectNo = e.ProjectNo;
                data.Task_No = e.TaskNo;
                data.OnhandState = e.OnhandState;
                data.ToWarehouseCode = e.ToWarehouseCode;
                data.SourceWarehouseId = e.FromWarehouseId.GetValueOrDefault();
                data.SourceWarehouseCode = e.SourceWarehoueCode;
                // Serial flags come only from stock data with a non-null IsSerialNumber, and
                // IsLocation becomes true only for the Concurrence serial model; items absent from
                // itemStockDic or with a null flag are reported as not serial.
                if (itemStockDic.ContainsKey(e.ItemId.Value) && itemStockDic[e.ItemId.Value].IsSerialNumber != null)
                {
                    if (itemStockDic[e.ItemId.Value].SerialModel == SerialModel.Concurrence)
                    {
                        data.IsLocation = true;
                    }
                    data.IsSerialNumber = itemStockDic[e.ItemId.Value].IsSerialNumber.Value;
                }
                else
                {
                    data.IsSerialNumber = false;
                }
                results.Add(data);
            });

            return results;
        }

    }
}
