/*
 * Handles manual picking for a shipping order. ValidateSubmitSOSn checks each submitted
 * serial-number list against label data and builds unsaved ShippingOrderSn records, and
 * ValidateLotLpnOnhandData checks that stock exists and is available. ManualPickingShippingOrder
 * then works inside one "WMS" transaction: it creates confirmed assigns through
 * CreateManualPickingSoAssign, raises detail quantities and states, links serial numbers to the
 * new assigns, saves, creates auto-finished tasks and posts inventory transactions. The
 * ShippingOrderSn list that ValidateSubmitSOSn returns matches the snList parameter that
 * ManualPickingShippingOrder takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using SSIEEventMessages = CYVIVO.EventMessages;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Interfaces.Datas;
using CYVIVO.Warehouses;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Shipment.Trans;

namespace CYVIVO.WMS.Shipment.Interfaces
{
	/// <summary>控制器</summary>
    public partial class ShipmentController: DomainController , SSIEEventMessages.WMS.Shipment.IShipmentService
    {
        #region 验证SubmitPickingOrder序列号
        /// <summary>
        /// Returns one ShippingOrderSn per submitted serial number. Entries without serial numbers
        /// add nothing, so an input without any serial numbers yields an empty list. The first
        /// failed check throws a ValidationException.
        /// </summary>
        private EntityList<ShippingOrderSn> ValidateSubmitSOSn(List<SubmitPickingOrderData> submitDataList)
        {
            EntityList<ShippingOrderSn> shippingOrderSnList = new EntityList<ShippingOrderSn>();
            submitDataList.ForEach(p =>
            {
                ShippingOrderDetail shippingOrderDetail = RF.GetById<ShippingOrderDetail>(p.ShippingOrderDetailId);
                ShippingOrder shippingOrder = RF.GetById<ShippingOrder>(p.ShippingOrderId);
                LotLpnOnhand lotLpnOnhand = RF.GetById<LotLpnOnhand>(p.LotLpnOnhandId);
                // Serial checks run only when the entry carries serial numbers; a null or empty
                // SNList skips all of them.
                if (p.SNList != null && p.SNList.Count > 0)
                {
                    var snList = p.SNList.Select(q => q.Sn).ToList();
                    var labelList = AppRuntime.Service.Resolve<PackingLabelExService>().GetLabelBaseDatas(snList, false);
                    var snCount = snList.Count;
                    var labelCount = labelList.Count;
                    // Every submitted serial number must resolve to label data. Any serial number
                    // the label service does not return makes the counts differ and fails the
                    // entry.
                    if (snCount != labelCount)
                        throw new ValidationException("序列号不存在或已作废!".L10N());
                    var labelSnlocation = AppRuntime.Service.Resolve<PackingLabelSnService>().GetLabelSnLocationDatas(snList);
                    // Each serial number must still be in the Stored state; one that is allocated
                    // or in any other state rejects the whole submission.
                    if (labelSnlocation.Any(c => c.SNState != SNState.Stored))
                        throw new ValidationException("序列号的状态不是入库状态".L10N());
                    // Checks the serial numbers' location data against the stock record the entry
                    // picks from.
                    ValidPickSoSnData(labelSnlocation, lotLpnOnhand);
                    var scanPickingQty = labelList.Sum(s => s.Qty);
                    // The label quantities must add up exactly to the picking quantity. For
                    // example, labels of 10 and 5 pass a PickingQty of 15 and fail 12.
                    if (scanPickingQty != p.PickingQty)
                        throw new ValidationException("序列号汇总的数量:{0}不等于拣货数量:{1}".L10nFormat(labelList.Sum(s=>s.Qty), p.PickingQty));
                    // The records are built in memory only. They get their AssignId and are saved
                    // later in ManualPickingShippingOrder.
                    p.SNList.ForEach(q =>
                    {
                        ShippingOrderSn shippingOrderSn = new ShippingOrderSn();
                        shippingOrderSn.LineNo = shippingOrderDetail.LineNo;
                        shippingOrderSn.SN = q.Sn;
                        shippingOrderSn.ShippingOrderId = shippingOrder.Id;
                        shippingOrderSn.SourceType = SourceType.Manual;
                        shippingOrderSn.ItemId = shippingOrderDetail.ItemId;
                        shippingOrderSn.ShippingOrderDetailId = shippingOrderDetail.Id;
                        // The quantity comes from the submitted serial entry, not from the label
                        // data read above.
                        shippingOrderSn.Qty = q.Qty;
                        shippingOrderSnList.Add(shippingOrderSn);
                    });
                    
                }
            });
            return shippingOrderSnList;
        }
        #endregion
        
        #region 验证手动拣货LotLpnOnhand
        /// <summary>
        /// Each entry is compared on its own against the stock's current AvailableQty. For example,
        /// an available quantity of 10 with a picking quantity of 12 throws.
        /// </summary>
        private void ValidateLotLpnOnhandData(List<SubmitPickingOrderData> submitDataList)
        {
            submitDataList.ForEach(p =>
            {
                LotLpnOnhand lotLpnOnhand = RF.GetById<LotLpnOnhand>(p.LotLpnOnhandId);
                if (lotLpnOnhand == null)
                    throw new ValidationException("库存不存在".L10N());
                if (lotLpnOnhand.AvailableQty < p.PickingQty)
                    throw new ValidationException("库存可用数:{0}小于拣货数:{1}".L10nFormat(lotLpnOnhand.AvailableQty, p.PickingQty));
            });
        }
        #endregion

        #region 手动拣货
        /// <summary>手动拣货</summary>
        private void ManualPickingShippingOrder(List<SubmitPickingOrderData> submitDataList, ShippingOrder shippingOrder, EntityList<StorageLocation> locationList, EntityList<Lot> lotList, 
            EntityList<ShippingOrderSn> snList)
        {
            PackingLabelSnService labelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            InvOnhandController invOnhandCtl = AppRuntime.Service.Resolve<InvOnhandController>();
            ShippingOrderController soCtl = AppRuntime.Service.Resolve<ShippingOrderController>();
            ShippmentTransactionController trans = AppRuntime.Service.Resolve<ShippmentTransactionController>();
            List<InvCollectData> invCollectDataList = new List<InvCollectData>();
            // Distinct detail ids are used for the row update, the state refresh and the
            // inventory-transaction loop below.
            List<double> soDetailIdList = submitDataList.Select(p => p.ShippingOrderDetailId).Distinct().ToList();
            // Entries whose target LPN is "*" are left out of the target stock lookup. The
            // resulting records are passed to ValiateManualPicking for every entry.
            List<string> targetLpnList = submitDataList.Where(p => p.TargetLpn != "*").Select(p => p.TargetLpn).ToList();
            EntityList<LotLpnOnhand> targetLotLpnOnHands = invOnhandCtl.GetLotLpnOnHands(targetLpnList);
            EntityList<ShippingOrderAssign> shippingOrderAssignList = new EntityList<ShippingOrderAssign>();
            // Every write below shares this transaction. It is completed only if no exception
            // occurs.
            using (var scope = DbAccesserFactory.TransactionScope("WMS"))
            {
                try
                {
                    // Issues an update against the submitted detail rows inside the transaction
                    // before the order is reloaded.
                    DB.Update<ShippingOrderDetail>().Where(l => soDetailIdList.Contains(l.Id)).Execute();
                    // Reloads the order inside the transaction. All later changes apply to this
                    // copy, not to the shippingOrder argument.
                    ShippingOrder so = RF.GetById<ShippingOrder>(shippingOrder.Id);
                    // Groups the details that carry a SampleDestructQty by their delivery detail,
                    // so the sample quantity is checked once for the summed pick. For example, two
                    // details of one delivery detail picked at 3 and 4 are checked with 7.
                    var soDetailDic = so.ShippingOrderDetailList.Where(p => p.SampleDestructQty > 0).GroupBy(p => p.AsnDeliveryDetailId).ToDictionary(p => p.Key, s => s.ToList());
                    foreach (KeyValuePair<double?, List<ShippingOrderDetail>> keyValuePair in soDetailDic)
                    {
                        ShippingOrderDetail soDetail = keyValuePair.Value.First();
                        var detailIds = keyValuePair.Value.Select(p => p.Id).ToList();
                        var pickingDataList = submitDataList.Where(p => detailIds.Contains(p.ShippingOrderDetailId)).ToList();
                        // Delivery-detail groups with no submitted picks are skipped.
                        if (!pickingDataList.Any())
                            continue;
                        var pickingQty = pickingDataList.Sum(p => p.PickingQty);
                        if (soDetail.SampleDestructQty > 0)
                        {
                            AppRuntime.Service.Resolve<IAllocate>().ValiPickSoDetailSampleQty(keyValuePair.Key.Value, pickingQty);
                        }
                    }
                    // Each submitted entry becomes one new confirmed assign on its detail.
                    foreach (var submitData in submitDataList)
                    {
                        ShippingOrderDetail soDetail = so.ShippingOrderDetailList.FirstOrDefault(d => d.Id == submitData.ShippingOrderDetailId);
                        // Both locations are looked up by code, restricted to the order's shipping
                        // warehouse.
                        StorageLocation sourceLocation = locationList.FirstOrDefault(l => l.WarehouseId == so.ShippingWareHouseId && l.Code == submitData.SourceLocationCode);
                        StorageLocation targetLocation = locationList.FirstOrDefault(l => l.WarehouseId == so.ShippingWareHouseId && l.Code == submitData.TargetLocationCode);
                        Lot lot = lotList.FirstOrDefault(l => l.Code == submitData.SourceLotCode);
                        LotLpnOnhand lotLpnOnhand = RF.GetById<LotLpnOnhand>(submitData.LotLpnOnhandId);
                        // Validation runs before any quantity on the detail changes.
                        ValiateManualPicking(submitData, so, soDetail, lotLpnOnhand, targetLotLpnOnHands, targetLocation);
                        ShippingOrderAssign soAssign = new ShippingOrderAssign();
                        // Runs before the new assign is added to the order, so its AssignId is
                        // numbered from the assigns that already exist.
                        CreateManualPickingSoAssign(so, soDetail, soAssign, submitData, lotLpnOnhand, sourceLocation, targetLocation, lot);
                        // Assigned and picked quantities both grow by the picked amount. Several
                        // entries for one detail add up.
                        soDetail.AssignQty += submitData.PickingQty;
                        soDetail.PickingQty += submitData.PickingQty;
                        soDetail.SourceErpWarehouseId = sourceLocation.ErpWarehouseId;
                        // The unconfirmed-assign cleanup below leaves this assign alone, because
                        // CreateManualPickingSoAssign sets IsConfirm to true.
                        so.ShippingOrderAssignList.Add(soAssign);
                        shippingOrderAssignList.Add(soAssign);
                        //删除之前未确认的Assign
                        so.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == soDetail.Id && !a.IsConfirm).ForEach(a => a.PersistenceStatus = PersistenceStatus.Deleted);
                        List<ShippingOrderDetail> details = so.ShippingOrderDetailList.Where(q => q.Id == submitData.ShippingOrderDetailId).ToList();
                        // Checks lot counts for this detail against all of the order's assigns,
                        // including those just added.
                        soCtl.CheckPickingLotCount(details, so.ShippingOrderAssignList.ToList());
                    }
                    var picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
                    List<ShippingOrder> soList = new List<ShippingOrder>() { so };
                    // Detail states are refreshed first, then the order state, from the quantities
                    // changed above.
                    AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderDetailState(soList, soDetailIdList);
                    AppRuntime.Service.Resolve<ShippingOrderService>().UpdateShippingOrderState(soList);
                    
                    List<double> itemIds = shippingOrderAssignList.Select(p=>p.ItemId).Distinct().ToList();
                    var dataHandle = new ItemStockDataHandle(itemIds);
                    // Holds the item ids that have serial-tracked stock; only these items get
                    // serial numbers linked and moved below.
                    var locationItemIds = dataHandle.GetLocationItems();
                  
                    snList.ForEach(p =>
                    {
                        // Takes the first new assign for the serial number's detail. If one detail
                        // was picked several times, its serial numbers all get that assign's
                        // AssignId.
                        var shippingAssignData = shippingOrderAssignList.FirstOrDefault(c => c.ShippingOrderDetailId == p.ShippingOrderDetailId);
                        if (shippingAssignData != null)
                        {
                            //限定SN仓库，没有库存SN的不执行更新
                            if (locationItemIds.ContainsKey(shippingAssignData.ItemId))
                                p.AssignId = shippingAssignData.AssignId;
                        }
                    });
                    List<string> snStrList = snList.Select(p => p.SN).ToList();
                    // Marks every submitted serial number Allocated, whether or not its item is
                    // serial-tracked.
                    if (snStrList.Count > 0)
                        AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(snStrList, SNState.Allocated);
                    so.ShippingOrderDetailList.Where(d => soDetailIdList.Contains(d.Id)).ForEach(d =>
                    {
                        // Only assigns whose PersistenceStatus is Modified produce an inventory
                        // transaction record. Assigns marked Deleted above are skipped.
                        so.ShippingOrderAssignList.Where(q => q.ShippingOrderDetailId == d.Id && q.PersistenceStatus == PersistenceStatus.Modified).ForEach(q => 
                        {
                            invCollectDataList.Add(soCtl.PickingInvTransaction(so, d, q, picker, false, 0m, false));                           
                        });
                    });
                    // For serial-tracked items, moves each assign's serial numbers to that
                    // assign's target location and LPN.
                    foreach (var s in shippingOrderAssignList)
                    {
                        if (locationItemIds.ContainsKey(s.ItemId))
                        {
                            var updateSnList = snList.Where(c => c.ShippingOrderId == so.Id && c.AssignId == s.AssignId).Select(c => c.SN).ToList();
                            labelSnService.UpdatePackingLabelSns(updateSnList, targetStorageLocationId: s.TargetStorageLocationId, targetLpn: s.TargetLpn, isUpdateLpn: true);
                        }
                    }
              
                    // Serial records are saved before the order, which cascades its details and
                    // assigns.
                    RepositoryFactory.Save(snList);
                    RepositoryFactory.Save(so);
                    var soDetailIds = submitDataList.Select(p => p.ShippingOrderDetailId).ToList();
                    var assignIds = shippingOrderAssignList.Select(p => p.Id).ToList();
                    List<double> taskUserIds = new List<double>() { AppRuntime.IdentityId };
                    // Builds task data from the order, the submitted detail ids, the new assign
                    // ids and the current user. CreateAutoFinishTask then creates the tasks.
                    var taskList = CreateTaskData(soList, soDetailIds, assignIds, picker, taskUserIds);
                    AppRuntime.Service.Resolve<TaskController>().CreateAutoFinishTask(taskList);
                    // Inventory transactions are posted after the order and serial data are saved,
                    // within the same transaction.
                    trans.InvTransaction(invCollectDataList);
                    AppRuntime.Service.Resolve<IAllocate>().UpdatePickSoDetailSampleQty(so.ShippingOrderDetailList.Select(p => p.AsnDeliveryDetailId).ToList(), 60);
                }
                catch (Exception e)
                {
                    // Any failure is rethrown as a ValidationException that keeps only the
                    // message. Because this rethrow comes before scope.Complete, the transaction
                    // is never completed.
                    throw new ValidationException(e.Message);
                }
                scope.Complete();
            }
        }
        #endregion
        
        #region 创建手动拣货出库订单ASSIGN
        private void CreateManualPickingSoAssign(ShippingOrder so, ShippingOrderDetail soDetail, ShippingOrderAssign soAssign, 
                    SubmitPickingOrderData submitData, LotLpnOnhand lotLpnOnhand, StorageLocation location, StorageLocation targetLocation, Lot lot)
        {
            // Fills a new, confirmed and already-picked assign from the submitted entry. Source
            // and picking fields both take the submitted location, lot, LPN and quantity.
            soAssign.GenerateId();
            soAssign.ShippingOrderId = so.Id;
            soAssign.ShippingOrderDetailId = soDetail.Id;
            soAssign.ItemId = soDetail.ItemId;
            // AssignIds are "D" followed by a number. The highest existing number is found by
            // parsing the text after the first character; an order without assigns starts from 0.
            var maxNo = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            // For example, existing assigns D3 and D7 make the new one D8, and an order with none
            // gets D1.
            soAssign.AssignId = "D" + (maxNo + 1).ToString().Trim();
            soAssign.SourceStorageLocationId = location.Id;
            soAssign.LotId = lot.Id;
            soAssign.Lpn = submitData.SourceLpn;
            soAssign.LotLpnOnhandId = lotLpnOnhand.Id;
            soAssign.AssignQty = submitData.PickingQty;
            soAssign.PickingStorageLocationId = location.Id;
            soAssign.PickingLotId = lot.Id;
            soAssign.PickingLotLpnOnhandId = submitData.LotLpnOnhandId;
            soAssign.PickingLpn = submitData.SourceLpn;
            soAssign.PickingQty = submitData.PickingQty;
            soAssign.TargetStorageLocationId = targetLocation.Id;
            // A null or empty target LPN is stored as "*".
            soAssign.TargetLpn = submitData.TargetLpn.IsNullOrEmpty() ? "*" : submitData.TargetLpn;
            soAssign.IsConfirm = true;
            soAssign.IsPicking = true;
            // Assign and pick dates and users are the same, because assigning and picking happen
            // in one step.
            soAssign.AssignDate = DateTime.Now;
            soAssign.AssignerId = AppRuntime.IdentityId;
            soAssign.PickingDate = DateTime.Now;
            soAssign.PickerId = AppRuntime.IdentityId;
            soAssign.ProjectNo = string.Empty;
            soAssign.ItemExtPropName = soDetail.ItemExtPropName;
            soAssign.ItemExtProp = soDetail.ItemExtProp;
            // Null-conditional access leaves both fields null when the detail's Item is not
            // loaded.
            soAssign.FEvtatroYxqx = soDetail.Item?.FEvtatroYxqx;
            soAssign.FEvtatroZczh1 = soDetail.Item?.FEvtatroZczh1;
            soAssign.LotAtt08 = lot.LotAtt08;
        }
        #endregion
    }
}
