/*
 * Serves the spare-parts stocking flow for sale orders in a warehouse: loading a pickable sale
 * order, listing lot/LPN on-hand stock for its items, resolving a scanned label barcode into its
 * lowest-level labels, and submitting picks and reel-ID moves. GetStockModel relies on
 * GetSaleOrderDetails, which relies on ExistSaleOrder, so a missing order and an order with no
 * remaining lines fail with different validation messages. The warehouse's IsSameOnhand flag
 * changes the results in several places. It decides whether confirmed but unpicked assignments are
 * added back into on-hand availability, whether half-closed orders stay pickable, and how scanned
 * labels are validated.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.Core.Labels;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Data;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Packages.Packages;
using CYVIVO.Utils;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;
using System.Data;
using OnhandState = CYVIVO.Inventory.Onhands.OnhandState;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {

        /// <summary>
        /// Builds the stocking model for one sale order. It takes the header from the first
        /// pickable detail, then has the two helper calls below fill the per-line stock and
        /// assignment data into the same result by reference.
        /// </summary>
        [ApiService("配件备货：扫描销售订单")]
        [return: ApiReturn("配件备货model")]
        public virtual SparePartsStockModel GetStockModel([ApiParameter("仓库Id")]double warehouseId, [ApiParameter("销售单号")]string soNo)
        {
            SparePartsStockModel result = new SparePartsStockModel();
            EntityList<ShippingOrderDetail> saleOrderDetails = GetSaleOrderDetails(warehouseId, soNo);
            // GetSaleOrderDetails has already thrown if the order does not exist at all, so this
            // check only covers an existing order that has no lines with quantity still to pick.
            if (saleOrderDetails.Count == 0) throw new ValidationException("销售订单[{0}]不存在可拣货明细".L10nFormat(soNo));
            ShippingOrder saleOrder = saleOrderDetails.FirstOrDefault().ShippingOrder;
            SaleOrderModel saleOrderModel = new SaleOrderModel ();
            saleOrderModel.SaleOrderId = saleOrder.Id;
            saleOrderModel.No = saleOrder.No;
            // IsAllowOut comes from the transaction function configured for the order type; if no
            // function is found it keeps its default value.
            Function function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(saleOrder.OrderType);
            if (function != null)
            {
                saleOrderModel.IsAllowOut = function.IsAllowOut;
            }
            // The display name is taken from the first party present, in this order: supplier,
            // then customer, then enterprise. If none is set, Name stays unset.
            if(saleOrder.Supplier != null)
            {
                saleOrderModel.Name = saleOrder.Supplier.Name;
            }else if(saleOrder.CustomerId != null)
            {
                saleOrderModel.Name = saleOrder.Customer.Name;
            }else if(saleOrder.Enterprise != null)
            {
                saleOrderModel.Name = saleOrder.Enterprise.Name;
            }
            result.SaleOrder = saleOrderModel;
            // Stock data is fetched for the item of every pickable line in a single call; an item
            // that appears on several lines is passed more than once.
            List<double> itemIds = saleOrderDetails.Select(p => p.ItemId).ToList();
            EntityList<ItemStockData> itemStockDatas= AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIds);
            //获取销售订单明细备货信息
            GetSparePartsStockDtlExtData(saleOrder, saleOrderDetails, itemStockDatas, ref result);
            //获取明细配货信息
            GetSparePartStockAssignExtData(saleOrder, saleOrderDetails, ref result);
            return result;
        }

        /// <summary>
        /// Returns lot/LPN on-hand rows for the given query parameters. In a warehouse without
        /// IsSameOnhand, stock already assigned to this shipping order but not yet picked is added
        /// back, so the operator can pick it again.
        /// </summary>
        [ApiService("配件备货：获取库存信息")]
        [return: ApiReturn("返回库存信息列表")]
        public virtual List<LotLpnOnhandData> GetSparePartsOnhand([ApiParameter("库存查询参数")]List<OnhandParam> onhandParams,
            [ApiParameter("发运单号")]string no)
        {
            InvOnhandController invOnhandController = AppRuntime.Service.Resolve<InvOnhandController>();
            // When allocation is by appointment, project and task numbers must also match in the
            // assignment filter below.
            bool isAppoint = AppRuntime.Service.Resolve<ShippingOrderController>().GetIsAllotAppoint();
            List<LotLpnOnhandData> results = invOnhandController.GetLotLpnOnhandData(onhandParams, isAppoint);
            //替换已拣货的配件Data
            WareHouseExt warehouse = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(onhandParams.FirstOrDefault().WarehouseId);
            // Only the first parameter is used to match assignments, even when several parameters
            // were passed to the on-hand query.
            OnhandParam onhandParam = onhandParams.First();
            if (!warehouse.IsSameOnhand)
            {
                // With no state given, the state defaults to ValuableNonAllotable. That is the
                // same default ScanSn gives labels that have no serial location data.
                OnhandState onhandState = OnhandState.ValuableNonAllotable;
                if (onhandParam.OnhandState != null) 
                    onhandState = (OnhandState)EnumViewModel.LabelToEnum(onhandParam.OnhandState, typeof(OnhandState));
                // Blank project, task and storer values are set to the "*" wildcard on the
                // caller's parameter object itself, so that they compare equal to assignments
                // stored with "*".
                if (onhandParam.ProjectNo.IsNullOrEmpty()) onhandParam.ProjectNo = "*";
                if (onhandParam.TaskNo.IsNullOrEmpty()) onhandParam.TaskNo = "*";
                if (onhandParam.StorerCode.IsNullOrEmpty()) onhandParam.StorerCode = "*";
                EntityList<ShippingOrderAssign> soAssigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetSoAssignsBySoNo(no, new EagerLoadOptions().LoadWithViewProperty());
                // Keeps only assignments that are confirmed, not yet picked and on exactly the
                // same item, extension property, lot, storer, location, LPN and state as the first
                // parameter.
                IEnumerable<ShippingOrderAssign> shippingOrderAssigns = soAssigns.Where(a => a.IsConfirm
                           && a.IsPicking == false
                           && a.ItemId == onhandParam.ItemId
                           && a.ItemExtProp == onhandParam.ItemExtProp
                           && a.LotCode == onhandParam.Lot
                           && a.StorerCode == onhandParam.StorerCode
                           && a.LotLpnOnhandStorageLocationId == onhandParam.LocId
                           && a.Lpn == onhandParam.Lpn
                           && a.LotLpnOnhandState == onhandState
                           && (!isAppoint || (isAppoint && a.ProjectNo == onhandParam.ProjectNo && a.TaskNo == onhandParam.TaskNo)));
                if (shippingOrderAssigns.Any())
                {
                    shippingOrderAssigns.ForEach(a =>
                    {
                        // If the on-hand row is already in the results, the assigned quantity is
                        // added to its availability. For example, available 5 plus an assignment
                        // of 3 gives 8.
                        LotLpnOnhandData data = results.FirstOrDefault(b => b.Id == a.LotLpnOnhandId);
                        if (data != null)
                            data.AvailableQty += a.AssignQty;
                        else
                        {
                            // If the on-hand row is missing, a row is built from the assignment
                            // alone. Its total, allotted and available quantities all equal the
                            // assigned quantity.
                            LotLpnOnhandData lotMatrixLabelLoc = new LotLpnOnhandData()
                            {
                                Id = a.LotLpnOnhandId,
                                AvailableQty = a.AssignQty,
                                ItemExtProp = a.ItemExtProp,
                                ItemExtPropName = a.ItemExtPropName,
                                LocationId = a.LotLpnOnhandStorageLocationId,
                                LocationCode = a.LotLpnOnhandStorageLocationCode,
                                Lot = a.LotCode,
                                AllottedQty = a.AssignQty,
                                LPN = a.Lpn,
                                ProjectNo = a.ProjectNo,
                                TaskNo = a.TaskNo,
                                Qty = a.AssignQty,
                                OnhandState = a.OnhandState.ToLabel(),
                                StorerCode = a.StorerCode
                            };
                            results.Add(lotMatrixLabelLoc);
                        }
                    });                 
                }
            }
            return results;
        }

        /// <summary>
        /// Resolves a scanned barcode into one result row per lowest-level label, each tagged with
        /// the scanned number as ScanNo. It throws if no label exists for the barcode.
        /// </summary>
        [ApiService("配件备货：扫描标签条码获取标签信息")]
        [return: ApiReturn("扫描标签信息")]
        public virtual List<SaleOrderScanLabelModel> ScanSn([ApiParameter("仓库Id")]double warehouseId,
            [ApiParameter("条码")]string snNo,
            [ApiParameter("自动解绑")]bool isAutoUnBind)
        {
            PackingLabelSnService packingLabelSnService = AppRuntime.Service.Resolve<PackingLabelSnService>();
            WarehouseController wService = AppRuntime.Service.Resolve<WarehouseController>();
            List<SaleOrderScanLabelModel> results = new List<SaleOrderScanLabelModel>();
            PackingLabelEx label = AppRuntime.Service.Resolve<PackingLabelExService>().GetPackingLabel(snNo, true, new EagerLoadOptions().LoadWithViewProperty());
            if (label != null)
            {
                WareHouseExt warehouse = AppRuntime.Service.Resolve<WareHouseExtController>().GetWareHouseExt(warehouseId);
                EntityList<PackingLabelEx> labels = new EntityList<PackingLabelEx>();
                // Without auto-unbind, the scanned label is always traced down to its lowest
                // labels, whatever its package unit type.
                if(!isAutoUnBind)
                    labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());//sn往下追溯到最后，只有当sn状态为配置时需要追溯到最后
                else
                {
                    // With auto-unbind, a Piece label is used as it is and a SmallestUnit label is
                    // traced down. Any other unit type leaves the list empty, so no rows are
                    // produced unless ValidateSn throws first.
                    if (label.PackageUnitType == PackageUnitType.Piece) labels.Add(label);
                    else if (label.PackageUnitType == PackageUnitType.SmallestUnit)
                        labels = AppRuntime.Service.Resolve<PackingLabelExService>().GetLowestPackingLabelEx(label.No, new EagerLoadOptions().LoadWithViewProperty());//sn往下追溯到最后，只有当sn状态为配置时需要追溯到最后
                }
                this.ValidateSn(warehouseId, label, labels, warehouse.IsSameOnhand, isAutoUnBind);
                List<LabelSnLocationData> labelSns = null;
                Dictionary<double, CYVIVO.Warehouses.StorageLocation> locDic = new Dictionary<double, CYVIVO.Warehouses.StorageLocation>();
                // Serial location data is loaded only when at least one label is sequence-tracked.
                // The query covers every label number, including numbers of labels that are not
                // sequence-tracked.
                if (labels.Any(p => p.IsSequence))
                {
                    List<string> sns = labels.Select(p => p.No).ToList();
                    labelSns = packingLabelSnService.GetLabelSnLocationDatas(sns);
                    this.ValidatePackingLabelSns(labelSns, sns, warehouseId, label.No, warehouse.IsSameOnhand);
                    // Only positive location ids are looked up, and each id only once, so a single
                    // location query serves all labels.
                    List<double> locIds = labelSns.Where(p => p.StorageLocationId > 0).Select(p => p.StorageLocationId.Value).Distinct().ToList();
                    if (locIds.Any())
                    {
                        locDic = wService.GetStorageLocations(locIds)
                            .ToDictionary(p => p.Id, p => p);
                    }
                }
                labels.ForEach(p =>
                {
                    SaleOrderScanLabelModel saleOrderScanLabel = new SaleOrderScanLabelModel();
                    saleOrderScanLabel.Id = p.Id;
                    saleOrderScanLabel.No = p.No;
                    saleOrderScanLabel.ScanNo = label.No;
                    saleOrderScanLabel.ItemId = p.ItemId;
                    saleOrderScanLabel.ItemCode = p.ItemCode;
                    saleOrderScanLabel.ItemName = p.ItemName;
                    saleOrderScanLabel.Lot = p.Lot;
                    saleOrderScanLabel.ItemExtProp = p.ItemExtProp;
                    saleOrderScanLabel.ItemExtPropName = p.ItemExtPropName;
                    saleOrderScanLabel.Qty = p.Qty;
                    saleOrderScanLabel.ItemPackageRuleId = p.ItemPackageRuleId.Value;
                    saleOrderScanLabel.PackingTypeId = p.PackingTypeId.Value;
                    saleOrderScanLabel.ItemUnitName = p.ItemUnitName;
                    // Sequence-tracked labels take location, LPN, storer, project, task and
                    // on-hand state from their serial record. The location code is filled only
                    // when that location was found in the dictionary.
                    if (p.IsSequence && labelSns != null)
                    {
                        LabelSnLocationData labelSn = labelSns.FirstOrDefault(s => s.Sn == p.No);
                        saleOrderScanLabel.LocId = labelSn.StorageLocationId;
                        if (labelSn.StorageLocationId != null
                            && locDic.TryGetValue(labelSn.StorageLocationId.Value, out CYVIVO.Warehouses.StorageLocation loc))
                        {
                            saleOrderScanLabel.LocCode = loc.Code;
                        }
                        saleOrderScanLabel.Lpn = labelSn.Lpn;
                        saleOrderScanLabel.StorerCode = labelSn.StorerCode;
                        saleOrderScanLabel.ProjectNo = labelSn.ProjectNo;
                        saleOrderScanLabel.TaskNo = labelSn.TaskNo;
                        saleOrderScanLabel.OnhandState = labelSn.OnhandState.ToLabel();
                    }
                    else
                    {
                        // Labels without serial data get "*" wildcards and the
                        // ValuableNonAllotable state. These are the same defaults
                        // GetSparePartsOnhand uses when it matches assignments.
                        saleOrderScanLabel.StorerCode = "*";
                        saleOrderScanLabel.ProjectNo = "*";
                        saleOrderScanLabel.TaskNo = "*";
                        saleOrderScanLabel.OnhandState = OnhandState.ValuableNonAllotable.ToLabel();
                    }
                    results.Add(saleOrderScanLabel);
                });
            }
            else throw new ValidationException("扫描标签{0}不存在！".L10nFormat(snNo));
            return results;
        }

        /// <summary>
        /// Submits pick lines and reel-ID moves together inside one WMS transaction scope. Complete
        /// is reached only if validation and both submit steps return without throwing.
        /// </summary>
        [ApiService("配件备货：提交")]
        public virtual void SubmitSparePartsData([ApiParameter("拣货提交参数")]List<SparePartModelPickModel> datas, 
            [ApiParameter("按ReelID移动提交参数")]List<SparePartRIDMoveModelBase> models, [ApiParameter("自动解绑")]bool isAutoUnBind)
        {
            using (SingleTransactionScope stc = DbAccesserFactory.TransactionScope("WMS", IsolationLevel.Unspecified))
            {
                // Every on-hand line is directed to the PICKTO location with a "*" LPN. This is
                // done before ValidateBeforePick runs, so validation already sees the final
                // targets.
                datas.ForEach(data =>
                {
                    data.Onhands.ForEach(onhand =>
                    {
                        onhand.TargetLocCode = "PICKTO";
                        onhand.TargetLpn = "*";
                    });
                });
                ValidateBeforePick(datas);
                SubmitSparePartsPick(datas, isAutoUnBind);
                SubmitSparePartsReedIdData(models, isAutoUnBind);
                stc.Complete();
            }
        }

        /// <summary>
        /// Returns the sale-order-type shipping order with this number in this shipping warehouse,
        /// or null if there is none. Because of the inner join, an order with no require-detail
        /// rows is not found.
        /// </summary>
        public virtual ShippingOrder ExistSaleOrder(double warehouseId, string saleOrderNo)
        {
            ShippingOrder soRequire = this.Query<ShippingOrder>().Join<ShippingOrderRequireDetail>((y, z) => y.Id == z.ShippingOrderId).Where(p => p.OrderType == OrderType.SaleOrder
                                                                        && p.No == saleOrderNo
                                                                        && p.ShippingWareHouseId == warehouseId)
                                                                        .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
            return soRequire;
        }

        /// <summary>
        /// Returns the details of a released sale order that still have quantity left to pick. It
        /// throws a validation error when the order itself does not exist.
        /// </summary>
        public virtual EntityList<ShippingOrderDetail> GetSaleOrderDetails(double warehouseId, string saleOrderNo)
        {
            ShippingOrder soRequire = this.ExistSaleOrder(warehouseId, saleOrderNo);
            if (soRequire == null) throw new ValidationException("销售订单[{0}]不存在！".L10nFormat(saleOrderNo));
            // The order, the item and the item's unit are eager-loaded with the details, because
            // GetStockModel reads detail.ShippingOrder and the order's view properties.
            EagerLoadOptions eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ShippingOrderDetail.ShippingOrderProperty);
            eagerLoad.LoadWith(ShippingOrderDetail.ItemProperty);
            eagerLoad.LoadWith(Item.UnitProperty);
            eagerLoad.LoadWithViewProperty();

            EntityList<ShippingOrderDetail> result = this.Query<ShippingOrderDetail>()
               .Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
               .LeftJoin<ShippingOrder, WareHouseExt>((x, y) => x.ShippingWareHouseId == y.WarehouseId)
               .Where<ShippingOrder, WareHouseExt>((c, d, y) => d.ShippingWareHouseId == warehouseId
                       && d.No == saleOrderNo
                       && d.IsRelease == true
                       && c.ExpectQty > c.PickingQty
                       && (c.OrderState == ShippingOrderState.Open
                            || c.OrderState == ShippingOrderState.Released
                            || c.OrderState == ShippingOrderState.Closed
                            || c.OrderState == ShippingOrderState.TakingDelivery
                            || (c.OrderState == ShippingOrderState.HalfClosed && y.IsSameOnhand == false)
                            )
                ).ToList(eagerLoad);
            return result;
        }
    }
}
