/*
 * Records a manual pick for one shipping order inside a single WMS database transaction. It checks
 * each selected detail line's state, its remaining quantity and its on-hand stock. Each submitted
 * on-hand pick becomes an assignment that is already confirmed and picked. The code then updates
 * detail and order states, saves, creates an auto-finished task, posts inventory transactions and
 * updates pile records. All location, lot and on-hand lookups go only against the lists the caller
 * preloads. After the transaction, an asynchronous ERP upload may run for qualifying return
 * orders, and the two GenerateSoAssignData overloads fill assignment fields for regular and
 * spare-part pick data.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Piles;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Shipment.Models;
using CYVIVO.WMS.Shipment.Shipment;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : CYVIVO.DomainController, IShipmentService
    {
        /// <summary>
        /// Returns the ids of the assignments created in this call and of every assignment on the
        /// order. The warehouse's IsSameOnhand flag decides whether CancelConfirmAssign runs first
        /// and which detail states are accepted.
        /// </summary>
        private ManualPickRetData SubmitManualPickHandle(ShippingOrder so, List<ShippingOrderDetail> dtls, EntityList<ShippingOrderSn> soSns, EntityList<LotLpnOnhand> onhands, EntityList<StorageLocation> locs, EntityList<Lot> lots, List<SubmitMunualPickData> datas, WareHouseExt wareHouseExt)
        {
            var soCtl = Service.Resolve<ShippingOrderController>();

            ShippmentTransactionController shippmentTransactionController = Service.Resolve<ShippmentTransactionController>();
            List<InvCollectData> invCollectDataList = new List<InvCollectData>();

            // 是否同时上架
            var isSameOnhand = wareHouseExt.IsSameOnhand;
            var soDetailIdList = dtls.Select(p => p.Id).Distinct().ToList();
            EntityList<ShippingOrderAssign> soAssignList = new EntityList<ShippingOrderAssign>();
            // Captured once so every detail line that gets a pick receives the same UpdateDate.
            var dateTime = DateTime.Now;
            // All writes below share this scope, so a ValidationException thrown anywhere before
            // scope.Complete leaves none of them committed.
            using (SingleTransactionScope scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                DB.Update<ShippingOrderDetail>().Where(l => soDetailIdList.Contains(l.Id)).Execute();


                var allowOutQtyDataList = new List<AllowOutQtyData>();
                // Fills allowOutQtyDataList for the details, and its OutQty is added to each
                // line's unassigned quantity in the check below, so this must run before the
                // per-line loop.
                SetAllowOutQty(so, dtls, allowOutQtyDataList);
                if (!isSameOnhand)
                    CancelConfirmAssign(so, dtls);

                // Groups lines with a positive SampleDestructQty by their ASN delivery detail. The
                // summed picking quantity of all lines from one delivery detail is then validated
                // once through IAllocate, and groups with no submitted pick are skipped.
                var dictDtls = dtls.Where(p => p.SampleDestructQty is > 0 && p.AsnDeliveryDetailId != null).GroupBy(p => p.AsnDeliveryDetailId).ToDictionary(p => p.Key, s => s.ToList());

                foreach (var kv in dictDtls)
                {
                    var soDtl = kv.Value.First();
                    var soDetailIds = kv.Value.Select(p => p.Id).ToList();
                    var datasList = datas.SelectMany(p => p.Onhands).Where(p => soDetailIds.Contains(p.SoDtlId)).ToList();
                    if (!datasList.Any())
                    {
                        continue;
                    }
                    var pickingQty = datasList.Sum(p => p.PickingQty);
                    if (soDtl.SampleDestructQty is > 0)//送货单发货销毁的冗余行数量不为0，校验销毁+拣货数量要小于等于冗余销毁数量
                    {
                        //校验创建拣货销毁单时 发货的拣货数量小于等于销毁数量
                        Service.Resolve<IAllocate>().ValiPickSoDetailSampleQty(kv.Key.Value, pickingQty);
                    }
                }

                // Lines without submitted on-hand data are skipped entirely, so their quantities
                // and UpdateDate stay unchanged.
                foreach (var soDetail in dtls)
                {
                    //获取当前发运单明细行的拣货数据
                    var onhandDatas = datas.SelectMany(p => p.Onhands).Where(p => p.SoDtlId == soDetail.Id).ToList();
                    if (!onhandDatas.Any())
                        continue;

                    // The Assign state is accepted only in the branch where CancelConfirmAssign
                    // ran beforehand.
                    if (isSameOnhand)
                    {
                        if (soDetail.OrderState != ShippingOrderState.Audited && soDetail.OrderState != ShippingOrderState.PartAssign &&
                            soDetail.OrderState != ShippingOrderState.PartPicking && soDetail.OrderState != ShippingOrderState.PartDelivery)
                            throw new ValidationException("发运单明细行号:[{0}]状态不是审核、部分分配、部分拣货、部分发货之一,不能进行人工拣货操作".L10nFormat(new object[] { soDetail.LineNo }));
                    }
                    else
                    {
                        if (soDetail.OrderState != ShippingOrderState.Audited && soDetail.OrderState != ShippingOrderState.Assign && soDetail.OrderState != ShippingOrderState.PartAssign &&
                            soDetail.OrderState != ShippingOrderState.PartPicking && soDetail.OrderState != ShippingOrderState.PartDelivery)
                            throw new ValidationException("发运单明细行号:[{0}]状态不是审核、分配、部分分配、部分拣货、部分发货之一,不能进行人工拣货操作".L10nFormat(new object[] { soDetail.LineNo }));
                    }
                    // Worked example: ExpectQty 100, AssignQty 60 and OutQty 10 give 100 - 60 + 10
                    // = 50 pickable, so a submitted total of 55 throws while 50 passes.
                    var soDtlUnAssignQty = soDetail.ExpectQty - soDetail.AssignQty;
                    var soDtlPickingQty = onhandDatas.Sum(p => p.PickingQty);
                    var outQty = allowOutQtyDataList.FirstOrDefault(a => a.SourceId == soDetail.Id)?.OutQty ?? 0;
                    soDtlUnAssignQty = soDtlUnAssignQty + outQty;
                    if (soDtlUnAssignQty < soDtlPickingQty)
                        throw new ValidationException("拣货数量:[{0}]超过了待拣数:[{1}]".L10nFormat(new object[] { soDtlPickingQty, soDtlUnAssignQty }));

                    // Submitted on-hand ids must match records in the preloaded onhands list, and
                    // available quantity is compared as a sum over all matched records rather than
                    // per record.
                    List<double> dtlOnhandIds = onhandDatas.Select(p => p.Id).Distinct().ToList();
                    List<LotLpnOnhand> dtlOnhands = onhands.Where(p => dtlOnhandIds.Contains(p.Id)).ToList();
                    if (dtlOnhands.Count == 0)
                    {
                        throw new ValidationException("当前拣货位置没有库存".L10N());
                    }

                    var dtlOnhandTotalQty = dtlOnhands.Sum(p => p.AvailableQty);
                    if (dtlOnhandTotalQty < soDtlPickingQty)
                    {
                        throw new ValidationException("当前拣货位置库存可用数为:{0},小于拣货数".L10nFormat(new object[] { dtlOnhandTotalQty }));
                    }

                    foreach (var onhandData in onhandDatas)
                    {
                        // Locations are matched by code within the order's shipping warehouse and
                        // lots by code only. GenerateSoAssignData reads Id from the source
                        // location, target location and lot, so each must be found in the
                        // preloaded lists.
                        var sourceLocation = locs.FirstOrDefault(l => l.WarehouseId == so.ShippingWareHouseId && l.Code == onhandData.SourceLocCode);
                        var targetLocation = locs.FirstOrDefault(l => l.WarehouseId == so.ShippingWareHouseId && l.Code == onhandData.TargetLocCode);
                        var lotBox = lots.FirstOrDefault(l => l.Code == onhandData.Lot);

                        ShippingOrderAssign so1 = new ShippingOrderAssign();
                        GenerateSoAssignData(so, soDetail, so1, onhandData, lotBox, sourceLocation, targetLocation);

                        // Assigned and picked quantities grow by the same amount because the new
                        // assignment is created already confirmed and picked.
                        soDetail.AssignQty += onhandData.PickingQty;
                        soDetail.PickingQty += onhandData.PickingQty;
                        soDetail.SourceErpWarehouseId = sourceLocation?.ErpWarehouseId;
                        // Adding it here, before the next GenerateSoAssignData call, lets the next
                        // AssignId number count this entry.
                        so.ShippingOrderAssignList.Add(so1);

                        soAssignList.Add(so1);
                        // Unconfirmed assignments of this line are flagged Deleted rather than
                        // removed from the list, and the new assignment is confirmed, so it is
                        // kept.
                        so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == soDetail.Id && !a.IsConfirm).ForEach(a => a.PersistenceStatus = PersistenceStatus.Deleted);

                        // Checked after every pick so CheckPickingLotCount sees the line's
                        // assignments including the one just added.
                        var dtls1 = so.ShippingOrderDetailList.Where(q => q.Id == onhandData.SoDtlId).ToList();
                        soCtl.CheckPickingLotCount(dtls1, so.ShippingOrderAssignList.ToList());
                    }

                    soDetail.UpdateDate = dateTime;
                }



                // Employee code of the current identity, passed to the inventory transactions and
                // to the task data.
                var picker = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

                var soList = new List<ShippingOrder>() { so };

                //更新订单状态
                Service.Resolve<ShippingOrderService>().UpdateShippingOrderDetailState(soList, soDetailIdList);

                //循环行，卡板号的发运单明细分配处理

                HandleManualPkgAssignData(so, soAssignList, soSns, onhands);


                //循环行，存储需要送检的发运单明细
                List<double> oqcSoDtlIds = new List<double>();

                // Only assignments still in state New, which are the ones created in this call,
                // produce inventory transaction data. The data is collected here and posted in one
                // batch after the order is saved.
                dtls.Where(d => soDetailIdList.Contains(d.Id)).ForEach(d =>
                {
                    //循环库存分配
                    so.ShippingOrderAssignList.Where(q => q.ShippingOrderDetailId == d.Id && q.PersistenceStatus == PersistenceStatus.New)
                        .ForEach(
                            q =>
                            {
                                invCollectDataList.Add(soCtl.PickingInvTransaction(so, d, q, picker, isFromAllottedQty: false,0,false));
                            });

                    // Lines that reached Picking with an inspection state in a quarantine-type
                    // warehouse are queued for an automatic inspection request, which is sent
                    // later by AutoSentSoDtlOqcData.
                    if (d.OrderState == ShippingOrderState.Picking && d.QuaInspectionState != null && so.ShippingWareHouse.LibraryType == LibraryType.Quarantine)
                    {
                        //质量隔离的发运明细自动发送送检单
                        oqcSoDtlIds.Add(d.Id);
                    }
                });

                //套件合并发运单按拣货比例同步大件明细的分配数量和拣货数量
                if (so.MarkVal == MarkVal.Suite && so.OrderType == OrderType.GNRLDLVORD)
                {
                    // Takes the first bulky-cargo line and scales it by the pick ratio of the last
                    // passed line, rounding up. For example, bulky ExpectQty 10 with the last line
                    // picked 3 of 4 gives 10 × 3 / 4 = 7.5, so 8.
                    var soHjDtl = so.ShippingOrderDetailList.Where(p => p.ProductType == CYVIVO.ShipPlan.DeliveryPlans.ProductType.BulkyCargo).FirstOrDefault();
                    var soDtDtl = dtls.LastOrDefault();
                    soHjDtl.AssignQty = Math.Ceiling(soHjDtl.ExpectQty * soDtDtl.PickingQty / soDtDtl.ExpectQty);
                    soHjDtl.PickingQty = Math.Ceiling(soHjDtl.ExpectQty * soDtDtl.PickingQty / soDtDtl.ExpectQty);
                    var listSo = new List<ShippingOrder>() { so };
                    var listDtlId = new List<double>() { soHjDtl.Id };
                    Service.Resolve<ShippingOrderService>().UpdateShippingOrderDetailState(listSo, listDtlId);
                }


                // Runs after the suite adjustment so the order state includes the bulky line's
                // recalculated detail state.
                Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(soList);

                // Order SNs are saved first, then the order aggregate that carries the changed
                // details and assignments.
                RepositoryFactory.Save(soSns);
                RepositoryFactory.Save(so);

                // The task covers only this call's new assignments, whose ids already exist
                // because GenerateSoAssignData generates them before saving.
                var ids = soAssignList.Select(p => p.Id).ToList();
                var pickerIds = new List<double>() { AppRuntime.IdentityId };
                var td = CreateTaskData(soList, soDetailIdList, ids, picker, pickerIds);
                Service.Resolve<TaskController>().CreateAutoFinishTask(td);

                //调用事务控制器
                shippmentTransactionController.InvTransaction(invCollectDataList);

                // The id list is built from all passed lines, so it may include null ids from
                // lines that have no ASN delivery detail.
                Service.Resolve<IAllocate>().UpdatePickSoDetailSampleQty(dtls.Select(p => p.AsnDeliveryDetailId).ToList(), DbTableType.发货单拣货);

                // Sends the quarantine lines collected in the loop above, after inventory
                // transactions have been posted.
                soCtl.AutoSentSoDtlOqcData(oqcSoDtlIds);

                //拣货完成释放线外件指定库存
                var lpnList = new List<string>();
                // Picking LPNs are added only where they differ from the source LPN, and every
                // target LPN is always added. The combined list is passed to UpdatePiles with the
                // order number.
                var pickingLpnList = soAssignList.Where(p => p.PickingLpn.IsNotEmpty() && p.PickingLpn != p.Lpn).Select(p => p.PickingLpn).ToList();
                if (pickingLpnList.Any()) //线外件转线内卡板
                {
                    lpnList.AddRange(pickingLpnList);
                }
                lpnList.AddRange(soAssignList.Select(p => p.TargetLpn).ToList());
                var soNo = so.No;
                Service.Resolve<PileController>().UpdatePiles(lpnList, soNo, BusinessType.整车发运);

                // Everything above commits as one transaction when the scope is disposed. The ERP
                // upload below starts only after that, so its query sees the committed state.
                scope.Complete();
            }

            // Runs outside the transaction and reloads the order by id. The upload happens only
            // when ERP upload is enabled and the reloaded order is in Picking state, is a
            // GRSNORDER with IsRecBillReturn set, and carries the fixed transaction code shown.
            AsyncHelper.InvokeSafe(() =>
            {
                var con = Service.Resolve<IErpUpload>();
                var b = con.GetErpIsUpLoad();
                if (b == true)
                {
                    var soList1 = Query<ShippingOrder>().Where(s => s.Id == so.Id).ToList(loadOptions => loadOptions.LoadWithViewProperty());
                    var soList2 = soList1.Where(s => s.OrderState == ShippingOrderState.Picking && s.OrderType == OrderType.GRSNORDER && s.IsRecBillReturn == true && s.TransactionCode == "库存退货").ToList();
                    Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf<ShippingOrder>(soList2, OrderType.GRSNORDER, 1);
                }
            });

            // AllSoAssignIds includes every entry still in the order's list, including those
            // flagged Deleted above.
            return new ManualPickRetData()
            {
                CurrentSoAssignIds = soAssignList.Select(t => t.Id).ToList(),
                AllSoAssignIds = so.ShippingOrderAssignList.Select(t => t.Id).ToList(),
            };
        }


        /// <summary>
        /// Fills a new assignment from regular pick data. Assignment and picking fields get the
        /// same location, lot, on-hand and LPN, the state is marked confirmed and picked, and both
        /// assigner and picker are the current identity. Throws if the detail's item cannot be
        /// loaded.
        /// </summary>
        private void GenerateSoAssignData(ShippingOrder so, ShippingOrderDetail soDetail, ShippingOrderAssign soAssign, SubmitOnhandData onhandData, Lot lot, StorageLocation sourceLocation, StorageLocation targetLocation)
        {
            var item = RF.GetById<Items.Item>(soDetail.ItemId);
            if (item == null) throw new ValidationException($"找不到物料{soDetail.ItemId}相关信息");
            var toolCtl = Service.Resolve<ToolController>();

            soAssign.GenerateId();
            soAssign.ShippingOrderId = so.Id;
            soAssign.ShippingOrderDetailId = soDetail.Id;
            soAssign.ItemId = soDetail.ItemId;
            // The next AssignId is the largest numeric suffix after the leading character plus
            // one. For example, existing D3 and D7 give D8, and an empty list uses default 0,
            // giving D1.
            var soCount = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : default;
            soAssign.AssignId = "D" + (soCount + 1).ToString().Trim();
            soAssign.SourceStorageLocationId = sourceLocation.Id;
            soAssign.LotId = lot.Id;
            soAssign.Lpn = onhandData.SourceLpn;
            soAssign.LotLpnOnhandId = onhandData.Id;
            soAssign.AssignQty = onhandData.PickingQty;

            soAssign.PickingStorageLocationId = sourceLocation.Id;
            soAssign.PickingLotId = lot.Id;
            soAssign.PickingLotLpnOnhandId = onhandData.Id;
            soAssign.PickingLpn = onhandData.SourceLpn;
            soAssign.PickingQty = onhandData.PickingQty;

            soAssign.TargetStorageLocationId = targetLocation.Id;
            soAssign.TargetLpn = onhandData.TargetLpn;
            soAssign.IsConfirm = true;
            soAssign.IsPicking = true;
            // GetCurrentTime is called separately for AssignDate and PickingDate, so the two
            // values may differ slightly.
            soAssign.AssignDate = toolCtl.GetCurrentTime();
            soAssign.AssignerId = AppRuntime.IdentityId;
            soAssign.PickingDate = toolCtl.GetCurrentTime();
            soAssign.PickerId = AppRuntime.IdentityId;
            soAssign.ProjectNo = string.Empty;
            soAssign.ItemExtPropName = onhandData.ItemExtPropName;
            soAssign.ItemExtProp = onhandData.ItemExtProp;
            // Registration and expiry attributes are copied from the item loaded at the top of
            // this method.
            soAssign.FEvtatroZczh1 = item?.FEvtatroZczh1;
            soAssign.FEvtatroYxqx = item?.FEvtatroYxqx;
            soAssign.LotAtt08 = lot.LotAtt08;
        }

        /// <summary>
        /// Uses the same field mapping as the overload above, but for spare-part pick data. No item
        /// is loaded here: the expiry and registration fields come from soDetail.Item and are set
        /// to null when that navigation is not loaded.
        /// </summary>
        private void GenerateSoAssignData(ShippingOrder so, ShippingOrderDetail soDetail, ShippingOrderAssign soAssign, SubmitSparePartOnhandData onhandData, Lot lot, StorageLocation sourceLocation, StorageLocation targetLocation)
        {
            var toolCtl = Service.Resolve<ToolController>();

            soAssign.GenerateId();
            soAssign.ShippingOrderId = so.Id;
            soAssign.ShippingOrderDetailId = soDetail.Id;
            soAssign.ItemId = soDetail.ItemId;
            // Same AssignId numbering as the regular overload: the largest numeric suffix plus
            // one, or D1 for an empty list.
            var soCount = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : default;
            soAssign.AssignId = "D" + (soCount + 1).ToString().Trim();
            soAssign.SourceStorageLocationId = sourceLocation.Id;
            soAssign.LotId = lot.Id;
            soAssign.Lpn = onhandData.SourceLpn;
            soAssign.LotLpnOnhandId = onhandData.Id;
            soAssign.AssignQty = onhandData.PickingQty;

            soAssign.PickingStorageLocationId = sourceLocation.Id;
            soAssign.PickingLotId = lot.Id;
            soAssign.PickingLotLpnOnhandId = onhandData.Id;
            soAssign.PickingLpn = onhandData.SourceLpn;
            soAssign.PickingQty = onhandData.PickingQty;

            soAssign.TargetStorageLocationId = targetLocation.Id;
            soAssign.TargetLpn = onhandData.TargetLpn;
            soAssign.IsConfirm = true;
            soAssign.IsPicking = true;
            soAssign.AssignDate = toolCtl.GetCurrentTime();
            soAssign.AssignerId = AppRuntime.IdentityId;
            soAssign.PickingDate = toolCtl.GetCurrentTime();
            soAssign.PickerId = AppRuntime.IdentityId;
            soAssign.ProjectNo = string.Empty;
            soAssign.ItemExtPropName = onhandData.ItemExtPropName;
            soAssign.ItemExtProp = onhandData.ItemExtProp;
            soAssign.FEvtatroYxqx = soDetail?.Item?.FEvtatroYxqx;
            soAssign.FEvtatroZczh1 = soDetail?.Item?.FEvtatroZczh1;
            soAssign.LotAtt08 = lot.LotAtt08;
        }
    }
}
