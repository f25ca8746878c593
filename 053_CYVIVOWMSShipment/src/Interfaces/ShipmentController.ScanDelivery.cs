/*
 * Serves the handheld shipping flows of whole-bill picking and scan delivery. Each API method
 * resolves the controller or service it needs through AppRuntime.Service, loads or checks
 * entities, and maps them into flat data objects for the caller. Picking first lists usable stock
 * at one pick location, then hands the chosen picks to ShippingOrderController. Scan delivery keys
 * on one shipping order: one method lists its deliverable lines with their assignments, another
 * checks a scanned label's lowest-level codes against that order, and the submit method passes its
 * data on to SubmitScanDeliveryData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.Resources;
using CYVIVO.CSM;
using CYVIVO.MES;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Events;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.Packages;
using Item = CYVIVO.Items.Item;
using LotLpnOnhandState = CYVIVO.Inventory.Onhands.OnhandState;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 出货WMS控制器接口
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 整单拣货获取库存
        /// </summary>
        /// <param name="onhandParams">取库存参数</param>
        /// <returns>库存LotLpnOnhand</returns>
        [ApiService("整单拣货：获取库存")]
        [return: ApiReturn("返回库存数据：List<LpnOnHandData>")]
        public virtual List<LpnOnHandData> WholeBillGetOnhands([ApiParameter("取库存参数")]GetOnhandParams onhandParams)
        {
            List<LpnOnHandData> rst = new List<LpnOnHandData>();
            // Item, item property, lot code, pick location and a non-frozen state are passed as
            // conditions on every call. Project, task and storer are only filtered on when the
            // parameter is non-empty and not the '*' wildcard, so '*' means any value.
            List<LotLpnOnhand> lotLpnOnhandList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhands(onhandParams.WareHouseId, a =>
            {
                a.Where(p => p.ItemId == onhandParams.ItemId && p.ItemExtPropName == onhandParams.ItemExtPropName && p.Lot.Code == onhandParams.LotCode && p.StorageLocation.Code == onhandParams.PickLocationCode && p.State != LotLpnOnhandState.Frozen);
                if (onhandParams.ProjectNo.IsNotEmpty() && onhandParams.ProjectNo != "*")
                    a.Where(p => p.ProjectNo == onhandParams.ProjectNo);
                if (onhandParams.TaskNo.IsNotEmpty() && onhandParams.TaskNo != "*")
                    a.Where(p => p.TaskNo == onhandParams.TaskNo);
                if (onhandParams.StorerCode.IsNotEmpty() && onhandParams.StorerCode != "*")
                    a.Where(p => p.StorerCode == onhandParams.StorerCode);
            });
            // Each onhand row becomes one result row, with its state turned into its display label
            // rather than the enum value.
            lotLpnOnhandList.ForEach(p =>
            {
                rst.Add(new LpnOnHandData { 
                    AllottedQty = p.AllottedQty,
                    AvailableQty = p.AvailableQty,
                    LotLpnOnhandId = p.Id, 
                    OnhandState = p.State.ToLabel(),
                    StorerCode = p.StorerCode,
                    TaskNo = p.TaskNo, 
                    ProjectNo = p.ProjectNo,
                    ItemExtProp = p.ItemExtPropName,
                    LotCode = p.LotCode,
                });
            });
            return rst;
        }
        /// <summary> 整单拣货提交数据 </summary>
        /// <param name="submmitDatas">提交数据</param>
        /// <param name="type">整单拣获类型</param>
        [ApiService("整单拣货：提交数据")]
        public virtual string WholeBillSubmmit([ApiParameter("提交数据")] List<PickSubmitData> submmitDatas,int type)
        {
            var controller = AppRuntime.Service.Resolve<ShippingOrderController>();
            string label = string.Empty;
           // The picking itself is done by ShippingOrderController, which receives the submitted
           // rows and the type unchanged; this method returns the string held in label.
           controller.WholePickingShippingOrder(submmitDatas,type);
           return label;
        }

        /// <summary> 扫描发货：获取发运单明细数据 </summary>
        /// <param name="shippingOrderId">发运单Id</param>
        [ApiService("扫描发货：获取发运单明细数据")]
        [return: ApiReturn("返回发运单明细数据：List<DeliveryDetailData>")]
        public virtual List<DeliveryDetailData> GetScanDeliveryDetailDatas([ApiParameter("发运单Id")] double shippingOrderId)
        {
            List<DeliveryDetailData> rst = new List<DeliveryDetailData>();
            // Items on the details, the detail list and the assignment list are eager-loaded so
            // the state checks below can read them from the loaded order.
            EagerLoadOptions eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ShippingOrderDetailBase.ItemProperty);
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            ShippingOrder shippingOrder = RF.GetById<ShippingOrder>(shippingOrderId, eagerLoad.LoadWithViewProperty());
            if (shippingOrder == null)
                throw new ValidationException("发运单ID:[{0}]不存在".L10nFormat(shippingOrderId));
            // A partial-shipping order in PartPicking, Picking or PartDelivery state must still
            // have at least one deliverable line. Deliverable means it needs no inspection or was
            // inspected and qualified, and picked quantity exceeds shipped quantity. For example,
            // a line picked 10 and shipped 10 has 0 left and does not count.
            if (shippingOrder.IsPartShipping)
            {
                if ((shippingOrder.OrderState == ShippingOrderState.PartPicking || shippingOrder.OrderState == ShippingOrderState.Picking || shippingOrder.OrderState == ShippingOrderState.PartDelivery) 
                    && !shippingOrder.ShippingOrderDetailList.Any(p => (!p.QuaInspectionState.HasValue || (p.QuaInspectionState== QuaInspectionState.Inspected && p.InspectionResult == InspectionResult.Qualified)) && p.PickingQty - p.ShippingQty > 0))
                    throw new ValidationException("发运单:[{0}]已变更,请重新刷新再操作".L10nFormat(shippingOrder.No));
            }
            else
            {
                // A full-shipping order in Picking state is rejected unless every line needs no
                // inspection or passed it; quantities are not checked on this path.
                if (shippingOrder.OrderState == ShippingOrderState.Picking && !shippingOrder.ShippingOrderDetailList.All(p => !p.QuaInspectionState.HasValue || (p.QuaInspectionState == QuaInspectionState.Inspected && p.InspectionResult == InspectionResult.Qualified)))
                    throw new ValidationException("发运单:[{0}]已变更,请重新刷新再操作".L10nFormat(shippingOrder.No));
            }
            // Uses the same deliverable rule as the partial-shipping check, so only lines with
            // unshipped picked quantity and no pending or failed inspection are returned.
            List<double> soids = shippingOrder.ShippingOrderDetailList.Where(p => (!p.QuaInspectionState.HasValue || (p.QuaInspectionState == QuaInspectionState.Inspected && p.InspectionResult == InspectionResult.Qualified)) && p.PickingQty - p.ShippingQty > 0).Select(p => p.Id).Distinct().ToList();
            // Details and assignments are fetched again by these ids through ShippingOrderService
            // instead of being read from the order loaded above.
            EntityList<ShippingOrderDetail> shippingOrderDetailList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderDetailList(soids,new EagerLoadOptions().LoadWithViewProperty());
            EntityList<ShippingOrderAssign> shippingOrderAssigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(soids,new EagerLoadOptions().LoadWithViewProperty());
            foreach (ShippingOrderDetail soDtl in shippingOrderDetailList)
            {
                DeliveryDetailData elem = new DeliveryDetailData();
                elem.ShippingOrderDetailId = soDtl.Id;
                elem.LineNo = soDtl.LineNo;
                elem.OrderNo = soDtl.OrderNo;
                elem.ItemCode = soDtl.ItemCode;
                elem.ItemName = soDtl.ItemName;
                elem.ItemId = soDtl.ItemId;
                elem.ItemUnitName = soDtl.ItemUnitName;
                elem.OrderState = soDtl.OrderState.ToLabel();
                elem.ExpectQty = soDtl.ExpectQty;
                elem.PickingQty = soDtl.PickingQty;
                elem.ShippingQty = soDtl.ShippingQty;
                // The order-level partial-shipping flag is copied onto every line.
                elem.IsPartShipping = shippingOrder.IsPartShipping;
                // Only assignments belonging to this detail are attached; a null picking or
                // shipping quantity is reported as 0.
                elem.DeliverySoAssignDatas.AddRange(shippingOrderAssigns.Where(p => p.ShippingOrderDetailId == soDtl.Id).Select(p => new DeliverySoAssignData
                {
                    SoAssignId = p.Id,
                    AssignId=p.AssignId,
                    ItemId= p.ItemId,
                    ItemCode = p.ItemCode,
                    ItemExtProp = p.ItemExtPropName,
                    LotCode = p.PickingLotCode,
                    PickingQty = p.PickingQty == null ? 0 : p.PickingQty.Value,
                    ShippingQty = p.ShippingQty == null ? 0 : p.ShippingQty.Value
                }).ToList());
                rst.Add(elem);
            }
            return rst;
        }

        /// <summary> 扫描发货：获取扫描发货序列号信息数据 </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="scanNo">标签条码</param>
        /// <param name="soId">SoId</param>
        [ApiService("扫描发货：获取扫描发货序列号信息数据")]
        [return: ApiReturn("返回发货序列号信息：List<ScanDeliverySnData>")]
        public virtual List<ScanDeliverySnData> GetScanDeliverySnDatas([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("标签条码")] string scanNo,[ApiParameter("SoId")]double soId)
        {
            List<ScanDeliverySnData> snDatas = new List<ScanDeliverySnData>();
            // The order must exist and its shipping warehouse must be the given warehouse; both
            // failures raise the same message.
            ShippingOrder soHeader = RF.GetById<ShippingOrder>(soId, new EagerLoadOptions().LoadWithViewProperty());
            if (soHeader == null || soHeader.ShippingWareHouseId != warehouseId)
                throw new ValidationException("发运单不存在或不存在当前登录仓库下");
            // The order's serial-number records and the lowest-level labels under the scanned code
            // are both needed for the checks below.
            EntityList<ShippingOrderSn> soSnList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderSns(soId);
            var labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestLabelBaseDataExts(scanNo);
            // When any lowest-level label is a serial number, every serial label must be among the
            // order's serials not yet shipped. For example, labels A and B against unshipped
            // serials {A} fail on B. Non-serial labels in the same scan are not checked on this
            // path.
            if (labels.Any(p=>p.IsSequence))
            {
                List<string> soSns = labels.Where(p => p.IsSequence).Select(p => p.No).Distinct().ToList();
                List<string> nSns = soSnList.Where(p=>p.IsShipment==false).Select(p=>p.SN).Distinct().ToList();
                if (soSns.Any(p=>!nSns.Contains(p)))
                    throw new ValidationException("标签条码:[{0}]最下级条码有不存在发运单号:[{1}]的序列号页签的数据".L10nFormat(scanNo,soHeader.No));
            }
            else
            {
                // Non-serial labels are checked against the assignment lines instead, and each
                // label needs a picked assignment with unshipped quantity left.
                // Item, property and lot of every label must together match one assignment.
                if (labels.Any(l => !soHeader.ShippingOrderAssignList.Any(p=>p.ItemId == l.ItemId && p.ItemExtPropName == l.ItemExtPropName && p.PickingLot.Code == l.Lot 
                                                             && p.IsPicking && p.ShippingQty.GetValueOrDefault() < p.PickingQty)))
                    throw new ValidationException("标签条码:[{0}]最下级条码未找到符合条件的订单分配明细".L10nFormat(scanNo));
            }
            
            // Only labels with a positive item id are looked up, and all items are fetched in one
            // call and keyed by id.
            List<double> itemIds2 = labels.Where(a => a.ItemId > 0).Select(a => a.ItemId.Value).Distinct().ToList();
            var itemDic = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds2).ToDictionary(p => p.Id, p => p);
            labels.ForEach(p =>
            {
                // A label whose item is not found gets null item code, name and unit instead of
                // failing.
                Item item = itemDic.GetValue<Item>(p.ItemId, null);
                // One result row is built per lowest-level label. AssignId comes from the first
                // serial record whose SN equals the label number, and stays null when none
                // matches.
                snDatas.Add(new ScanDeliverySnData
                {
                    ScanNo = scanNo,
                    Sn = p.No,
                    ItemId = p.ItemId.GetValueOrDefault(),
                    ItemCode = item?.Code,
                    ItemName = item?.Name,
                    ItemExtProp = p.ItemExtPropName,
                    ItemUnitName = item?.UnitName,
                    IsSequence = p.IsSequence,
                    LotCode = p.Lot,
                    Qty = p.Qty,
                    AssignId = soSnList.FirstOrDefault(q => q.SN == p.No)?.AssignId ?? null
                });
            });
            return snDatas;
        }

        /// <summary> 扫描发货：提交扫描发货数据 </summary>
        /// <param name="submitData">提交扫描发货数据</param>
        [ApiService("扫描发货：提交扫描发货数据")]
        public virtual void SubmitScanDelivery([ApiParameter("提交扫描发货数据")]SubmitScanDeliveryData submitData)
        {
            // Submission is handled by SubmitScanDeliveryData, which receives the submitted data
            // unchanged.
            SubmitScanDeliveryData(submitData);
        }
    }
}
