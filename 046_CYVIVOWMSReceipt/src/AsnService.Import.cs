/*
 * Turns an audited outsource-move ASN into a received, grounded, shipped movement in one WMS
 * transaction. AutoMoveAsn checks the ASN, passes the bill lines of both the ASN's outsource item
 * bill and its source bill to ReverseOutSourceItemBillDtls, and validates them against the
 * delivery details. It then builds, for each delivery detail, an ASN detail, a lot, a packing
 * label and an ASN serial, plus a released shipping order with a detail, an assignment and a
 * serial that all draw on a virtual move lot's onhand record. After the transaction commits, it
 * uploads the ASN to ERP, then uploads the shipping order asynchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Common.NumberRules;
using CYVIVO.MES.OutSourceReturnBills;
using CYVIVO.WMS.Shipment;
using CYVIVO.Common;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Core.Enums;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.ItemBatch;
using CYVIVO.Inventory.Commom;
using CYVIVO.Data;
using CYVIVO.Threading;
using CYVIVO.Logging;
using CYVIVO.Services;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Common.Service;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Common.Enums;
using CYVIVO.WMS.Inspections;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;



using SourceType = CYVIVO.Inventory.Task.SourceType;
namespace CYVIVO.WMS.Receipt
{
    public partial class AsnService : DomainService
    {
        /// <summary>
        ///  一键挪料
        /// </summary>
        /// <param name="asnId"></param>
        public virtual void AutoMoveAsn(double asnId)
        {
            // The ASN comes from a container-resolved AsnService. Its navigation properties
            // (OutSourceItemBill, SourceOSItemBill, Supplier) feed the rest of the method, and
            // this same object is saved at the end.
            var asn = AppRuntime.Service.Resolve<AsnService>().GetAsn(asnId);

            // The three guards (exists, Audit state, Move business type) run before the
            // transaction opens, so a rejected ASN leaves nothing written.
            if (asn == null)
                throw new ValidationException(
                    "您想退料的ASN单不存在于系统！".L10N());


            if (asn.AsnState != AsnState.Audit)
                throw new ValidationException("ASN单状态不为【审核】，不允许一键退料！".L10N());

            if (asn.OutBusinessType != OutBusinessType.Move)

                throw new ValidationException("ASN单业务类型不为【委外挪料】，不允许一键挪料！".L10N());

            // Declared outside the using block so the id outlives the scope and can reach the
            // asynchronous ERP upload after the commit.
            double shippingOrderId;
            // Every write from here to Complete shares one "WMS" transaction. Any exception thrown
            // inside, including each ValidationException below, disposes the scope without
            // Complete, so all saves made inside it are discarded.
            using (var scope =
                DbAccesserFactory.TransactionScope("WMS", System.Data.IsolationLevel.Unspecified))
            {
                // Writes UpdateDate back to its own value, so the ASN row is updated as the first
                // step inside the transaction, before anything else is read or saved.
                DB.Update<Asn>()
                    .Set(p => p.UpdateDate, s => s.UpdateDate)
                    .Where(p => p.Id == asnId)
                    .Execute();

                //ASN中间档
                var deliveryDetals = GetAsnDeliveryDetailByAsnIds(
                    new List<double> { asnId },
                    new EagerLoadOptions().LoadWith(BaseAsnDeliveryDetail.ItemPackageRuleDetailProperty).LoadWithViewProperty());
                //委外领料单明细ID
                var outSourceItemBillDtlIds =
                    deliveryDetals.Select(p => p.OutSourceItemBillDtlId).Distinct().ToList();

                // Return bills are fetched by the distinct outsource item bill detail ids of the
                // delivery details. ValidateOutSourceReturn checks them against those details, and
                // the loop later finds each delivery's bill in this list by OutSourceReturnBillId.
                var osrBills =
                    AppRuntime.Service.Resolve<OutSourceReturnBillController>().
                    GetOutSourceReturnBillByOSIDtlIds(outSourceItemBillDtlIds,
                    new EagerLoadOptions().LoadWithViewProperty());
                //检查委外退料单残量
                ValidateOutSourceReturn(deliveryDetals, osrBills);

                //委外领料单
                var outSourceItemBill = asn.OutSourceItemBill;
                // These are the BOM lines of the ASN's own outsource item bill, as opposed to the
                // source bill handled further down.
                var bomList =
                    outSourceItemBill.BomList.AsEntityList();
                var deliveryItemIds =
                    deliveryDetals.Select(p => p.ItemId).Distinct().ToList();

                // Keeps only the BOM lines whose item appears in at least one delivery detail. For
                // example, BOM items A, B and C with deliveries of A, A and C give deliveryItemIds
                // {A, C}, so only lines A and C are passed on.
                var outSourceItemBillDtlsForDelivery =
                    bomList.Where(p => deliveryItemIds.Contains(p.ItemId)).AsEntityList();
                // Only the filtered lines are handed to ReverseOutSourceItemBillDtls; lines for
                // items not being delivered are not passed.
                AppRuntime.Service.Resolve<AsnController>().
                    ReverseOutSourceItemBillDtls(outSourceItemBill,
                    outSourceItemBillDtlsForDelivery);

                // bomList is reloaded by bill id after the reverse call. Validation, the save and
                // the SourceKey lookup in the loop then work on the reloaded lines, not on the
                // list built above.
                bomList = AppRuntime.Service.Resolve<OutSourceItemBillController>().
                    GetOSItemBillDtlById(outSourceItemBill.Id);
                // ValidateOutSourceMove runs before the save, so a failed check throws before the
                // reloaded lines are written.
                ValidateOutSourceMove(deliveryDetals, bomList);

                RepositoryFactory.Save(bomList);

                // The source bill's lines are fetched by the same detail ids used for the return
                // bill lookup.
                var sourceBomList =
                    AppRuntime.Service.Resolve<OutSourceItemBillController>().
                        GetOSItemBillDtlsByIdList(outSourceItemBillDtlIds);
                //来源委外领料单
                var outSourceItemBillForJJQ = asn.SourceOSItemBill;

                // The reverse call runs on the source bill, asn.SourceOSItemBill, with its lines.
                AppRuntime.Service.Resolve<AsnController>().
                    ReverseOutSourceItemBillDtls(outSourceItemBillForJJQ,
                    sourceBomList);
                // The source lines are reloaded after the reverse call. The loop increments these
                // reloaded objects, and they are the ones saved after the loop.
                sourceBomList =
                    AppRuntime.Service.Resolve<OutSourceItemBillController>().
                        GetOSItemBillDtlsByIdList(outSourceItemBillDtlIds);

                #region 生成 标签明细 发货任务 账户

                // Each of these lists collects one element per delivery detail, and each is saved
                // as a batch only after the loop finishes.
                EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
                EntityList<AsnDetail> asnDetails = new EntityList<AsnDetail>();
                EntityList<AsnSn> asnSns = new EntityList<AsnSn>();
                EntityList<ShippingOrderDetail> shippingOrderDetails = new EntityList<ShippingOrderDetail>();
                EntityList<ShippingOrderAssign> shippingOrderAssigns = new EntityList<ShippingOrderAssign>();
                EntityList<ShippingOrderSn> shippingOrderSns = new EntityList<ShippingOrderSn>();

                EntityList<Lot> lots = new EntityList<Lot>();
                // Holds the same ids as deliveryItemIds. itemIds[0] alone selects the item for a
                // new virtual onhand record and for the assign and turnover rule lookups.
                List<double> itemIds = deliveryDetals.Select(p => p.ItemId).Distinct().ToList();
                //物料对应的默认包装规则
                var itemPackageRules = AppRuntime.Service.Resolve<PackageController>().GetDefaultItemPackageRuleByItemId(itemIds);

                //物料对应的库存资料
                var itemStockDatas = AppRuntime.Service.Resolve<ItemExtController>().
                    GetItemStockData(itemIds);

                // Only one item among the delivered ones needs a batch program. That program's lot
                // number rule then generates lot codes for every line, whatever its item.
                var itemStockData = itemStockDatas.Where(p => p.ItemBatchProgramId != null).FirstOrDefault();
                if (itemStockData == null)
                    throw new ValidationException(
                   "选择的物料均不存在物料批次方案，不允许一键退料！".L10N());

                // Takes the item code of deliveryDetals[0], so at least one delivery detail must
                // exist from here on. This parameter feeds GenerateSegment for all lot codes.
                LotRuleEntityParam param = new LotRuleEntityParam()
                {
                    ItemCode = deliveryDetals[0].ItemCode, 
                    SupplierCode = asn.Supplier.Code
                };

                // The state change is in memory only; it reaches the database through Save(asn)
                // after the loop.
                asn.AsnState = AsnState.Grounding;


                 // SupplierId.Value throws if the ASN has no supplier. The storage location and
                 // ERP warehouse found here are stamped on every detail, assignment and serial
                 // built below.
                 var supplierErpWarehouse =AppRuntime.Service.Resolve<SupplierController>().GetSupplierErpWarehouseBySupplierId(asn.SupplierId.Value);
                if (supplierErpWarehouse == null || supplierErpWarehouse.StorageLocation == null)
                    throw new ValidationException(
                    "供应商【{0}】未维护库位，不允许一键退料！".L10nFormat(asn.Supplier.Code));

                //虚拟货位
                var moveLot = AppRuntime.Service.Resolve<LotController>().
                    GetAppointLot("OutMaterialMoveLot");
                //虚拟货位库存
                var moveLotlpnOnhand = AppRuntime.Service.Resolve<InvOnhandController>().
                    GetLotLpnOnhandByLot(moveLot);
                // When the virtual lot has no onhand record, a placeholder is made with "*"
                // storer, LPN, project and task, qualified state, and the first item. It is saved
                // here, before the assignments take its Id.
                if (moveLotlpnOnhand == null)
                {
                    moveLotlpnOnhand = new LotLpnOnhand()
                    {
                        LotId = moveLot.Id,
                        LotCode = moveLot.Code,
                        StorerCode = "*",
                        Lpn = "*",
                        ProjectNo = "*",
                        TaskNo = "*",
                        State = OnhandState.Qualified,
                        WarehouseId = asn.WarehouseId,
                        StorageAreaId = supplierErpWarehouse.StorageLocation.AreaId,
                        StorageLocationId = supplierErpWarehouse.StorageLocationId.Value,
                        ItemId = itemIds[0]
                    };
                    RepositoryFactory.Save(moveLotlpnOnhand);

                }
                //获取过账事物
                var transaction = AppRuntime.Service.Resolve<TransactionController>()
                    .GetTransactionByName("普通委外领料");
                // The posting transaction supplies the shipping order's TransactionId. If it is
                // missing, the method throws and the whole scope rolls back.
                if (transaction == null)
                    throw new ValidationException(
                    "不存在单据小类【普通委外领料】，不允许一键挪料！".L10N());

                //获取item的 assignRule
                var assignRule = AppRuntime.Service.Resolve<StrategyCommonController>()
                    .GetEnabelAssignRuleData(itemIds[0], asn.WarehouseId, OrderType.DemolitionAssign);
                // The assign and turnover rules are looked up for the first item, the ASN
                // warehouse and DemolitionAssign. The same two rule ids go on every shipping order
                // detail, whatever each line's item.
                if (assignRule == null)
                    throw new ValidationException(
                    "不存在符合的分配规则，不允许一键挪料！".L10N());
                //获取item的 turnoverRule
                var turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>()
                    .GetEnabelTurnOverRuleData(itemIds[0], asn.WarehouseId, OrderType.DemolitionAssign);
                if (turnOverRule == null)
                    throw new ValidationException(
                    "不存在符合的周转规则，不允许一键挪料！".L10N());
                // The shipping order starts out Released, with release and delivery dates set to
                // now and the current user as releaser. Its source is the ASN's outsource item
                // bill.
                ShippingOrder shippingOrder = new ShippingOrder()
                {
                    IsPartShipping = true,
                    IsRelease = true,
                    No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(OrderType.DemolitionAssign),
                    OrderState = ShippingOrderState.Released,
                    OrderType = OrderType.DemolitionAssign,
                    ReleaseDate = DateTime.Now,
                    ReleaserId = AppRuntime.IdentityId,
                    DeliveryDate = DateTime.Now,
                    PriorityType = PriorityType.None,
                    ShipperCode = "*",
                    ShipperName = "*",
                    ShippingWareHouseId = asn.WarehouseId,
                    SourceNo = outSourceItemBill.No,
                    SourceType = SourceType.OutSourceItemBillSource,
                    SupplierId = asn.SupplierId,
                    TransactionId = transaction.Id,
                    OutSourceItemBillId = asn.OutSourceItemBillId
                };
                // The Id is generated before the loop because each detail, assignment and serial
                // copies shipping order.Id.
                shippingOrder.GenerateId();


                // no is a 1-based line counter: index no-1 picks the pre-allocated id and lot code
                // for the current delivery. For the third delivery, no = 3, so index 2 is used,
                // LineNo is "3" and AssignId is "D3".
                int no = 1;
                // Each id batch, like the lot codes, is sized to deliveryDetals.Count, so every
                // delivery gets exactly one id of each kind.
                IList<double> ids = AppRuntime.Service.Resolve<CommonController>().
                    GetBatchIdList<AsnDetail>(deliveryDetals.Count);
                IList<double> asnsnids = AppRuntime.Service.Resolve<CommonController>().
                    GetBatchIdList<AsnSn>(deliveryDetals.Count);
                IList<double> barcodeids = AppRuntime.Service.Resolve<CommonController>().
                    GetBatchIdList<PackingLabelEx>(deliveryDetals.Count);
                IList<double> sodids = AppRuntime.Service.Resolve<CommonController>().
                    GetBatchIdList<ShippingOrderDetail>(deliveryDetals.Count);
                IList<double> soaids = AppRuntime.Service.Resolve<CommonController>().
                    GetBatchIdList<ShippingOrderAssign>(deliveryDetals.Count);
                IList<double> sosids = AppRuntime.Service.Resolve<CommonController>().
                    GetBatchIdList<ShippingOrderSn>(deliveryDetals.Count);
                IList<double> lotids = AppRuntime.Service.Resolve<CommonController>().
                    GetBatchIdList<Lot>(deliveryDetals.Count);
                // All lot codes come from one GenerateSegment call, in order, using the rule of
                // the batch program chosen above.
                IList<string> lotcodes = AppRuntime.Service.Resolve<NumberRuleController>()
                    .GenerateSegment(itemStockData.ItemBatchProgram.LotNumberRuleId, deliveryDetals.Count, param).ToList();
                foreach (AsnDeliveryDetail delivery in deliveryDetals)
                {
                    // Several deliveries may point to the same return bill. They share one object
                    // from osrBills, so their quantities accumulate.
                    var osrBill = osrBills.FirstOrDefault(p => p.Id == delivery.OutSourceReturnBillId);
                    osrBill.ReturnQty += delivery.ExpectQty;
                    osrBill.RemainQty -= delivery.ExpectQty;
                    // The bill closes once its remainder reaches zero or below. For example, with
                    // remainder 10, a delivery of 4 leaves 6 and the bill stays open; a further 6
                    // leaves 0 and the bill closes.
                    if (osrBill.RemainQty <= 0)
                        osrBill.OutItemState = OutItemState.Closed;

                    // The source BOM line is found through the return bill's
                    // OutSourceItemBillDtlId. Both its ReturnQty and BuildQty rise by the
                    // delivered quantity.
                    var bom = sourceBomList.FirstOrDefault(p => p.Id == osrBill.OutSourceItemBillDtlId);
                    bom.ReturnQty += delivery.ExpectQty;
                    bom.BuildQty += delivery.ExpectQty;

                    // The delivery is marked fully received and passed: group, pass and receive
                    // quantities all equal ExpectQty, and fail and return are zero. With ExpectQty
                    // 5, each of the three becomes 5.
                    delivery.FailQty = 0;
                    delivery.GroupQty = delivery.ExpectQty;
                    delivery.PassQty = delivery.ExpectQty;
                    delivery.ReceiveQty = delivery.ExpectQty;
                    delivery.ReturnQty = 0;

                    delivery.ToErpWarehouseId = supplierErpWarehouse.ErpWarehouseId;
                    // The delivery Remark also becomes LotAtt04 on the detail and lot, and
                    // ProductBatch on the label.
                    delivery.LotCode = delivery.Remark;

                    // Both per-item checks run inside the loop. A missing package rule or missing
                    // stock data on any line throws, and all earlier saves in the scope, including
                    // the virtual onhand record and the BOM lines, are rolled back.
                    var itemPackageRule = itemPackageRules.FirstOrDefault(p => p.ItemId == delivery.ItemId);
                    if (itemPackageRule == null)
                        throw new ValidationException(
                            "物料【{0}】不存在默认的包装规则！".L10nFormat(delivery.ItemCode));

                    var itemStockData1 = itemStockDatas.FirstOrDefault(p => p.ItemId == delivery.ItemId);
                    if (itemStockData1 == null)
                        throw new ValidationException(
                             "物料【{0}】的库存资料不存在！".L10nFormat(delivery.ItemCode));

                    // The ASN detail is created already grounded and qualified: actual, grounding
                    // and qualified quantities equal ExpectQty, and ungrounded and unqualified are
                    // zero. LotAtt01 is now, and LotAtt02 is ComputeEndDate applied to the item's
                    // stock data and now.
                    AsnDetail asnDetail = new AsnDetail()
                    {
                        Id = ids[no - 1],
                        ActualQty = delivery.ExpectQty,
                        AsnId = asn.Id,
                        AsnState = AsnState.Grounding,
                        CollectById = AppRuntime.IdentityId,
                        CollectDate = DateTime.Now,
                        ExpectQty = delivery.ExpectQty,
                        GroudingStorageLocationId = supplierErpWarehouse.StorageLocationId,
                        GroundingQty = delivery.ExpectQty,
                        InspectionResult = InspectionResult.NoInspection,
                        ItemId = delivery.ItemId,
                        ItemPackQty = delivery.ItemPackQty,
                        ItemPackageRuleDetailId = delivery.ItemPackageRuleDetailId,
                        ItemPackageRuleId = delivery.ItemPackageRuleId,
                        LineNo = no.ToString(),
                        Lot = (lotcodes)[no - 1],
                        LotAtt01 = DateTime.Now,
                        LotAtt02 = AppRuntime.Service.Resolve<ItemExtController>().
                        ComputeEndDate(itemStockData1, DateTime.Now),
                        LotAtt04 = delivery.Remark,
                        Lpn = "*",
                        QuaInspectionState = QuaInspectionState.Qualified,
                        QualifiedQty = delivery.ExpectQty,
                        ReceiveStorageLocationId = supplierErpWarehouse.StorageLocationId.Value,
                        UnGroundingQty = 0,
                        UnQualifiedQty = 0,
                        ToErpWarehouseId = supplierErpWarehouse.ErpWarehouseId,
                        IsGift =delivery.IsGift,
                        DeliveryLineNo = delivery.LineNo
                    };

                    asnDetails.Add(asnDetail);

                    // The lot uses the same generated code and the same two lot dates as the ASN
                    // detail, and carries the delivery quantity.
                    Lot lot = new Lot()
                    {
                        Id = lotids[no - 1],
                        AsnNo = asn.No,
                        Qty = delivery.ExpectQty,
                        LotAtt01 = asnDetail.LotAtt01,
                        LotAtt02 = asnDetail.LotAtt02,
                        LotAtt04 = delivery.Remark,
                        ItemId = delivery.ItemId,
                        Code = (lotcodes)[no - 1],
                        SupplierId = asn.SupplierId
                    };

                    lots.Add(lot);

                    // One label per delivery, numbered by a single GetLabelNos call on the
                    // delivery's package rule detail. RootId is the label's own Id, InBoxNo is
                    // "1/1", and IsSequence is false when the stock data leaves IsSerialNumber
                    // null.
                    PackingLabelEx packingLabel = new PackingLabelEx()
                    {
                        Id = barcodeids[no - 1],
                        InvalidDate = asnDetail.LotAtt02,
                        ItemId = delivery.ItemId,
                        Lot = lot.Code,
                        No = AppRuntime.Service.Resolve<PackingLabelExController>()
                        .GetLabelNos(delivery.ItemPackageRuleDetail, 1).First(),
                        ProductBatch = delivery.Remark,
                        ProductionDate = asnDetail.LotAtt01,
                        Qty = delivery.ExpectQty,
                        AsnNo = asn.No,
                        CollectTime = asnDetail.LotAtt01,
                        GenerateDate = (System.DateTime)asnDetail.LotAtt01,
                        IsPrinted = false,
                        IsScrapped = false,
                        IsSequence = itemStockData1.IsSerialNumber ?? false,
                        ItemPackageRuleId = delivery.ItemPackageRuleId,
                        PackedQty = 0,
                        PackingTypeId = delivery.ItemPackageRuleDetail.PackageUnitId,
                        RootId = barcodeids[no - 1],
                        SourceData = "1",
                        SourceId = delivery.Id,
                        SourceType = "OutSourceMove",
                        SupplierId = asn.SupplierId,
                        IsCollect = true,
                        DeliveryLineNo = delivery.LineNo,
                        BatchQty = delivery.ExpectQty,
                        InBoxNo = "1/1"
                    };
                    labels.Add(packingLabel);

                    // The ASN serial ties the label to the ASN detail: SN is the label number and
                    // Qty is the label quantity.
                    AsnSn asnSn = new AsnSn()
                    {
                        Id = asnsnids[no - 1],
                        AsnDetailId = asnDetail.Id,
                        AsnId = asn.Id,
                        GroudingConfirm = true,
                        GroudingStorageLocationId = supplierErpWarehouse.StorageLocationId,
                        InspectionResult = AsnSnInspectionResult.Pass,
                        ItemId = delivery.ItemId,
                        LineNo = asnDetail.LineNo,
                        Qty = packingLabel.Qty,
                        SN = packingLabel.No,
                        SourceType = SourceType.OutSourceReturnBillSource
                    };

                    asnSns.Add(asnSn);

                    // The line is matched by item in the reloaded bomList of the ASN's own bill.
                    // Only its SourceKey is copied onto the shipping detail.
                    var bomDtl = bomList.FirstOrDefault(p => p.ItemId == delivery.ItemId);
                    // The shipping detail is complete from the start: expected, assigned, picking
                    // and shipping quantities all equal ExpectQty, and cancel is zero.
                    ShippingOrderDetail shippingOrderDetail = new ShippingOrderDetail()
                    {
                        Id = sodids[no - 1],
                        ShippingOrderId = shippingOrder.Id,
                        AssignQty = delivery.ExpectQty,
                        AssignRuleId = assignRule.Id,
                        CancelQty = 0,
                        DontCancel = true,
                        ExpectQty = delivery.ExpectQty,
                        ItemId = delivery.ItemId,
                        LineNo = no.ToString(),
                        OrderLineNo = delivery.LineNo,
                        OrderNo = asn.No,
                        OrderState = ShippingOrderState.Released,
                        PickingQty = delivery.ExpectQty,
                        ShippingQty = delivery.ExpectQty,
                        SourceKey = bomDtl.SourceKey,
                        TurnOverRuleId = turnOverRule.Id,
                        SourceErpWarehouseId = supplierErpWarehouse.ErpWarehouseId,
                        ItemManagerName = delivery.ItemManagerName
                    };
                    shippingOrderDetails.Add(shippingOrderDetail);

                    // The source and picking sides both point at the new lot and the virtual
                    // onhand record in the supplier's storage location. Assign, pick and ship
                    // dates all take the detail's LotAtt01, and the current user fills every role.
                    ShippingOrderAssign shippingOrderAssign = new ShippingOrderAssign()
                    {
                        Id = soaids[no - 1],
                        ShippingOrderId = shippingOrder.Id,
                        AssignDate = asnDetail.LotAtt01,
                        AssignId = "D" + no.ToString(),
                        AssignQty = delivery.ExpectQty,
                        AssignerId = AppRuntime.IdentityId,
                        IsConfirm = true,
                        IsPicking = true,
                        ItemId = delivery.ItemId,
                        LotId = lot.Id,
                        LotLpnOnhandId = moveLotlpnOnhand.Id,
                        Lpn = "*",
                        OnhandState = OnhandState.Qualified,
                        PickerId = AppRuntime.IdentityId,
                        PickingDate = asnDetail.LotAtt01,
                        PickingLotId = lot.Id,
                        PickingLotLpnOnhandId = moveLotlpnOnhand.Id,
                        PickingLpn = "*",
                        PickingStorageLocationId = supplierErpWarehouse.StorageLocationId,
                        ShipperId = AppRuntime.IdentityId,
                        ShippingDate = asnDetail.LotAtt01,
                        ShippingOrderDetailId = shippingOrderDetail.Id,
                        ShippingQty = delivery.ExpectQty,
                        SourceStorageLocationId = supplierErpWarehouse.StorageLocationId.Value,
                        TargetLpn = "*",
                        TargetStorageLocationId = supplierErpWarehouse.StorageLocationId,
                        ShippingTimes = 1
                    };

                    shippingOrderAssigns.Add(shippingOrderAssign);

                    // The shipping serial reuses the label number and the assignment's AssignId.
                    // This links the label, ASN serial and shipment lines by the same SN.
                    ShippingOrderSn shippingOrderSn = new ShippingOrderSn()
                    {
                        Id = sosids[no - 1],
                        AssignId = shippingOrderAssign.AssignId,
                        IsShipment = true,
                        ItemId = delivery.ItemId,
                        LineNo = shippingOrderDetail.LineNo,
                        Qty = delivery.ExpectQty,
                        ShipperId = AppRuntime.IdentityId,
                        ShippingDate = asnDetail.LotAtt01,
                        ShippingOrderDetailId = shippingOrderDetail.Id,
                        ShippingOrderId = shippingOrder.Id,
                        SN = packingLabel.No,
                        SourceType = SourceType.OutSourceReturnBillSource
                    };

                    shippingOrderSns.Add(shippingOrderSn);

                    // Advanced only after a line finishes, so each pre-allocated id and lot code
                    // is used once.
                    no++;
                }

                #endregion

                // Saves run with the ASN side first, then the updated bills, then the shipping
                // order before its details, assignments and serials, which reference its Id.
                RepositoryFactory.Save(asn);
                RepositoryFactory.Save(deliveryDetals);
                RepositoryFactory.Save(asnDetails);
                RepositoryFactory.Save(labels);
                RepositoryFactory.Save(asnSns);
                RepositoryFactory.Save(lots);

                // Return bills and source BOM lines are saved only after the loop, so their
                // accumulated quantities are written once.
                RepositoryFactory.Save(osrBills);
                RepositoryFactory.Save(sourceBomList);

                // The shipping order header is saved ahead of the three child lists.
                RepositoryFactory.Save(shippingOrder);
                RepositoryFactory.Save(shippingOrderDetails);
                RepositoryFactory.Save(shippingOrderAssigns);
                RepositoryFactory.Save(shippingOrderSns);

                // The update runs after every save, inside the same scope. It receives the new
                // order, its detail ids and the label numbers used as serials.
                AppRuntime.Service.Resolve<ShippingOrderController>().UpdateOutSourceReturnBillByShipment(
                    new List<ShippingOrder>() { shippingOrder }, shippingOrderDetails.Select(p => p.Id).ToList(),
                    shippingOrderSns.Select(p => p.SN).ToList());
                // Complete commits every write above. Assigning shippingOrderId afterwards keeps
                // the id for use outside the scope.
                scope.Complete();
                shippingOrderId = shippingOrder.Id;
            }
            // Logging and both ERP uploads happen after the scope is disposed, so they see
            // committed data. An exception from the ASN upload reaches the caller even though the
            // transaction has already committed.
            LogManager.Logger.Info(
                "委外退料一键挪料上传ERP:ASN{0}".L10nFormat(asn.No));

            AppRuntime.Service.Resolve<AsnController>()
                .UploadAsnToErp(new List<double> { asn.Id });
            //调用过账上传ERP
            AsyncHelper.InvokeSafe(() =>
            {
                // The shipping order upload runs through AsyncHelper.InvokeSafe using the id
                // captured above, passing an empty second id list.
                AppRuntime.Service.Resolve<CYVIVO.WMS.Shipment.Interfaces.ShipmentController>().ShippingOrderUploadErp(new List<double> { shippingOrderId }, new List<double>());
            }, null);



        }
    }
}
