/*
 * Serves the handheld manual-picking and stock-return screens for shipping orders. The order list
 * turns a free-text filter into either a date or an ERP subinventory id, fetches one page of
 * orders and reduces each to a summary row. The item-group view keeps an order's details that
 * still have quantity left to pick, builds a header, then fills one shared result object with two
 * parts: per-item detail lines that carry a suggested location and quantity, and rows for
 * assignments already picked. The private helpers roll back confirmed-but-unpicked assignments
 * with their serial and inventory effects, and append allow-out quantity entries to a caller's
 * list. The scan endpoints check a label against stock and ASN state, and look up suppliers by
 * code or name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Resources.Employees;
using CYVIVO.Api;
using CYVIVO.CSM.Suppliers;
using CYVIVO.CSM.Customers;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.EventMessages;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Interfaces.Data;
using CYVIVO.WMS.Labels;
using CYVIVO.WMS.Receipt;
namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// 发运单服务
    /// </summary>
    public partial class ShipmentController : DomainController, IShipmentService
    {
        /// <summary>
        /// 获取可以人工拣货的发运单
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">关键字（SO单）</param>
        /// <param name="condition">筛选条件</param>
        /// <param name="pageNumber">页号</param>
        /// <param name="pageSize">页码</param>
        /// <param name="isSupplierReturn">是否为供应商退货</param>
        /// <param name="isEnableItemManager">是否按物料管理员查看</param>
        /// <returns>返回发运单列表：List<PickingOrderData></returns>
        [ApiService("人工拣货：获取可以人工拣货的发运单")]
        [return: ApiReturn("返回发运单列表：List<PickingOrderData>")]
        public virtual List<PickingOrderData> GetManualPickingOrder([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("关键字（SO单）")] string keyword,
                                                                    [ApiParameter("筛选条件")] string condition, [ApiParameter("页号")] int pageNumber,
                                                                    [ApiParameter("页码")] int pageSize, [ApiParameter("是否为供应商退货")] bool isSupplierReturn = false,
                                                                    [ApiParameter("是否按物料管理员查看")] bool isEnableItemManager = false)
        {
            // The two filters are exclusive: a non-empty condition sets exactly one of them or
            // throws, and an empty condition sets neither.
            DateTime? createDate = null;
            double? erpSubInvId = null;
            if (!string.IsNullOrEmpty(condition))
            {
                DateTime createDt;
                // The condition is first tried as a date in the DateTimeFormat.YYYMMdd2 format
                // under the current culture. Only when that fails is it read as a number and used
                // as the ERP subinventory id, so a numeric string that does not match the date
                // format becomes erpSubInvId. Any other text raises a validation error.
                if (DateTime.TryParseExact(condition, DateTimeFormat.YYYMMdd2, System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out createDt))
                {
                    createDate = createDt;
                }
                else
                {
                    double erpId;
                    if (double.TryParse(condition, out erpId))
                        erpSubInvId = erpId;
                    else
                        throw new ValidationException("过滤条件必须是日期或者Erp子库Id");
                }
            }
           // The overload applies the paging, so data holds one page of orders and
           // pageNumber/pageSize pass straight through.
           var data= GetManualPickingOrder(warehouseId, keyword, createDate, erpSubInvId, isSupplierReturn, isEnableItemManager, new PagingInfo(pageNumber, pageSize));
            var pickingOrderList = new List<PickingOrderData>();
            foreach (var sO in data)
            {
                // Counts lines that still need assignment: ExpectQty minus AssignQty must be
                // positive, and the line state must be Audited, PartPicking, PartAssign or
                // PartDelivery (the double negation reduces to this). For example, Expect 10 and
                // Assign 4 in PartAssign is kept, while Expect 10 and Assign 10 is dropped.
                var list = sO.ShippingOrderDetailList.Where(q => q.ExpectQty - q.AssignQty > 0.0M && (!(q.OrderState!=ShippingOrderState.Audited&&q.OrderState!=ShippingOrderState.PartPicking&&q.OrderState!=ShippingOrderState.PartAssign) ||q.OrderState==ShippingOrderState.PartDelivery)).ToList();
                 // Sample-type lines are excluded from both counts, and lines with no product type
                 // are kept.
                 list = list.Where(TempN => TempN.ProductType != ProductType.样品 || TempN.ProductType == null).ToList();
                // soDetails ignores quantity and state. It feeds DetailCount, while the filtered
                // list feeds PickingQty, so PickingQty is a number of lines, not a quantity.
                var soDetails = sO.ShippingOrderDetailList.Where(TempN => TempN.ProductType != ProductType.样品 || TempN.ProductType == null).ToList();


                var pickingOrder = new PickingOrderData();
                pickingOrder.ShippingOrderId = sO.Id;
                pickingOrder.No = sO.No;
                // The display name is picked by priority from supplier, then customer, then
                // enterprise, based on which id is set. The navigation is read null-conditionally,
                // so Name can stay null.
                if (sO.SupplierId != null)
                {
                    pickingOrder.Name = sO.Supplier?.Name;
                }
                else if (sO.CustomerId != null)
                {
                    pickingOrder.Name = sO.Customer?.Name;
                }
                else if (sO.EnterpriseId != null)
                {
                    pickingOrder.Name = sO.Enterprise?.Name;
                }
                pickingOrder.CreateDate = sO.CreateDate;

                pickingOrder.OrderType = sO.OrderType.ToLabel();
                pickingOrder.DetailCount = soDetails.Count;
                pickingOrder.PickingQty = list.Count;
                pickingOrder.OrderState = sO.OrderState.ToLabel();
                pickingOrder.MarkVal = sO.MarkVal.ToLabel();
                pickingOrder.DeliveryDate = sO.DeliveryDate;
                // This is null when the order has no outsource bill.
                pickingOrder.OutWorkFeedPoNo = sO.OutSourceItemBill?.PoNo;
                pickingOrderList.Add(pickingOrder);
            }
            return pickingOrderList;

        }

        /// <summary>
        /// 库存退货--清除确认待拣货
        /// </summary>
        /// <param name="so">发运单</param>
        /// <param name="dtls">发运单明细</param>
        private void CancelConfirmAssign(ShippingOrder so,List<ShippingOrderDetail> dtls)
        {
            // The current user's employee code is stamped on every inventory collect record built
            // below.
            string employeeCode = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);

            List<double> closeAssignIds = new List<double>();
            List<InvCollectData> pInvCollectDataList = new List<InvCollectData>();

            // Serial rows for all given details are loaded up front, so the ones tied to removed
            // assignments can be flagged and saved together later.
            var soSns = AppRuntime.Service.Resolve<ShippingOrderService>()
                .GetShippingOrderSnByDetail(dtls.Select(a => a.Id).ToList());

            // 确认待拣货的分配数据
            so.ShippingOrderAssignList.Where(p => dtls.Select(a => a.Id).Contains(p.ShippingOrderDetailId) && p.IsConfirm && !p.IsPicking).GroupBy(p => p.ShippingOrderDetailId).ForEach(f =>
            {
                // The groups hold only confirmed, not-yet-picked assignments of the given details.
                // Because the filter uses the ids in dtls, the lookup here always finds the
                // detail.
                var dtl = dtls.FirstOrDefault(a => a.Id == f.Key);
                // The detail's AssignQty is reduced by the group total. For example, AssignQty 10
                // with confirmed assignments of 3 and 4 leaves 3.
                dtl.AssignQty = dtl.AssignQty - f.Sum(a => a.AssignQty);
                // For each assignment the code marks it deleted, records its id for closing the
                // confirm task, flags serial rows with the same AssignId as deleted, builds an
                // inventory collect record and drops it from the order's in-memory list.
                f.ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Deleted;
                    closeAssignIds.Add(p.Id);
                    soSns.Where(a => a.AssignId == p.AssignId).ForEach(a => a.PersistenceStatus=PersistenceStatus.Deleted);
                    pInvCollectDataList.Add(AppRuntime.Service.Resolve<ShippingOrderController>().AddSoCollectData(so, dtl, p, 1, employeeCode));
                    so.ShippingOrderAssignList.Remove(p);
                });

            });

            // Confirm tasks are closed only when at least one assignment was removed.
            if (closeAssignIds.Any())
            {
                //清除预配
                AppRuntime.Service.Resolve<ShippingOrderController>().CloseConfirmTask(new EntityList<ShippingOrder> {so}, closeAssignIds);
            }

            // The serial numbers flagged above are saved, and their label state goes back to 入库 so
            // they count as stock again. Nothing is saved when none were flagged.
            var stateList = soSns.Where(a => a.PersistenceStatus == PersistenceStatus.Deleted).Select(a => a.SN).ToList();
            if (stateList.Any())
            {
                RepositoryFactory.Save(soSns);
                //更新序列号状态为【入库】
                AppRuntime.Service.Resolve<PackingLabelSnService>().UpdatePackingLabelSnState(stateList, SNState.入库);
            }

            // Pick-by-package orders also hold container pre-allocations keyed by the order
            // number, and these are deleted under TransType.容器预配.
            if (so.IsPickByPackage)
            {
                AppRuntime.Service.Resolve<PackingLabelAssignController>().DeletePackingAssign(new List<string>(){ so.No}, typeof(ShippingOrder).FullName, TransType.容器预配);
            }
            // The inventory transactions are posted last, from the collect records gathered above.
            // The call is made even when the list is empty.
            AppRuntime.Service.Resolve<InvTransactionController>().AllotInvTransaction(pInvCollectDataList);
        }

        /// <summary>
        /// 设置在库数量(退货和销退调用)
        /// </summary>
        /// <param name="so">发运单</param>
        /// <param name="dtls">发运单明细</param>
        /// <param name="allowOutQtyDatas">在库数量</param>
        private void SetAllowOutQty(ShippingOrder so, List<ShippingOrderDetail> dtls, List<AllowOutQtyData> allowOutQtyDatas)
        {
            // Only order types whose transaction function has IsAllowOut add entries. Otherwise
            // the caller's list is left untouched.
            var function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(so.OrderType);
            if (function != null && function.IsAllowOut)
            {
                // Adds one entry per detail with its item, expected quantity and the detail id as
                // SourceId. The caller's list is the output.
                dtls.ForEach(a =>
                {
                    AllowOutQtyData data = new AllowOutQtyData()
                    {
                        ItemId = a.ItemId,
                        Qty = a.ExpectQty,
                        SourceId = a.Id
                    };
                    allowOutQtyDatas.Add(data);
                });
                // GetMinPartitionDatas receives the whole list, including any entries the caller
                // had already added.
                AppRuntime.Service.Resolve<ItemExtController>().GetMinPartitionDatas(allowOutQtyDatas);
            }            
        }
        
        /// <summary>
        /// 供应商退货拣货：获取指定发运单中可以人工拣货的物料明细组
        /// </summary> 
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="soNo">发运单号</param>
        /// <returns>返回发运单物料明细组：MunualPickingOrderData</returns>
        [ApiService("供应商退货拣货：获取指定发运单中可以人工拣货的物料明细组")]
        [return: ApiReturn("返回发运单物料明细组：MunualPickingOrderData")]
        public virtual MunualPickOrderItemGroupData GetManualPickingOrderItemGroupData([ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("发运单号")]  string soNo)
        {
            // Thin API wrapper. All the logic is in GetPickingOrderItemGroupData.
            return GetPickingOrderItemGroupData(warehouseId, soNo);
        }

        /// <summary>
        /// 采购退货拣货：获取指定发运单中可以人工拣货的物料明细组
        /// </summary> 
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="soNo">发运单号</param>
        /// <returns>返回发运单物料明细组：MunualPickingOrderData</returns>
        public virtual MunualPickOrderItemGroupData GetPickingOrderItemGroupData(double warehouseId,
            string soNo)
        {
            MunualPickOrderItemGroupData munualPickOrderItemGroupData = new MunualPickOrderItemGroupData();

            //获取指定发运单中可以人工拣货的物料明细组
            EntityList<ShippingOrderDetail> soDetailList = AppRuntime.Service.Resolve<ShippingOrderService>().GetManualOrderDetail(warehouseId, soNo);

            // Remaining = ExpectQty − PickingQty − SampleDestructQty, with a null destruct
            // quantity taken as 0, and only lines with remaining > 0 are kept. For example, Expect
            // 10, Picked 6 and Destruct 4 gives 0, so the line is dropped.
            soDetailList = soDetailList.Where(p => p.ExpectQty - p.PickingQty-(p.SampleDestructQty!=null?p.SampleDestructQty.Value:0)  > 0).AsEntityList();

            if (!soDetailList.Any())
            {
                // This error is also raised when the order number matches nothing.
                throw new ValidationException("发运单不存在可拣货明细".L10N());
            }

            // The header comes from the first remaining detail's order, because every detail was
            // fetched for the single soNo.
            ShippingOrder shippingOrder = soDetailList.FirstOrDefault().ShippingOrder;
            PickingOrderData pickingOrderData = new PickingOrderData();
            pickingOrderData.ShippingOrderId = shippingOrder.Id;
            pickingOrderData.No = shippingOrder.No;
            // IsAllowOut keeps its default when no transaction function is configured for the
            // order type.
            var function = AppRuntime.Service.Resolve<TransactionController>().GetFunctionByType(shippingOrder.OrderType);
            if (function!=null)
            {
                pickingOrderData.IsAllowOut = function.IsAllowOut;
            }
            // Unlike the list endpoint, these navigations are read without null checks once the
            // matching id is set.
            if (shippingOrder.SupplierId != null)
            {
                pickingOrderData.Name = shippingOrder.Supplier.Name;
            }
            else if (shippingOrder.CustomerId != null)
            {
                pickingOrderData.Name = shippingOrder.Customer.Name;
            }
            else if (shippingOrder.EnterpriseId != null)
            {
                pickingOrderData.Name = shippingOrder.Enterprise.Name;
            }
          
            munualPickOrderItemGroupData.ShippingOrder = pickingOrderData;

            List<double> shippingOrderDetailItemIds = soDetailList.Select(p => p.ItemId).ToList();
            // Stock settings for every remaining item decide the serial-number and location flags
            // on the detail lines.
            EntityList<ItemStockData> itemStockDataList = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(shippingOrderDetailItemIds);

            // Both fillers write into the same result object: the first adds to Details and the
            // second to Assigneds.
            GetPickingOrderDtlExtItemGroupData(shippingOrder, soDetailList, itemStockDataList, ref munualPickOrderItemGroupData);
            GetPickingOrderAssignExtItemGroupData(shippingOrder, soDetailList, ref munualPickOrderItemGroupData);
            return munualPickOrderItemGroupData;
        }

        /// <summary>
        /// 获取指定发运单中可以人工拣货的物料明细组
        /// </summary>
        /// <param name="so">发运单</param>
        /// <param name="detailList">发运单明细集合</param>
        /// <param name="itemStockDataList">物料库存集合</param>
        /// <param name="result">指定发运单中可以人工拣货的物料明细组</param>
        public virtual void GetPickingOrderDtlExtItemGroupData(ShippingOrder so, EntityList<ShippingOrderDetail> detailList,  EntityList<ItemStockData> itemStockDataList, ref MunualPickOrderItemGroupData result)
        {
            //发运单分配的集合
            EntityList<ShippingOrderAssign> assigns = so.ShippingOrderAssignList;

            // Detail lines are grouped per item, and each item id becomes a key of result.Details.
            Dictionary<double, List<ShippingOrderDetail>> soDetailGroups = detailList.GroupBy(p => p.ItemId).ToDictionary(s => s.Key, p => p.ToList());

            List<string> orderNos = detailList.Select(p => p.OrderNo).Distinct().ToList();

            // ASN lines are fetched by the details' source order numbers so that gift lines can be
            // flagged below.
            List<AsnDetailData> asnDetailDataList = AppRuntime.Service.Resolve<IReceipt>().GetAsnDetailDataList(orderNos,null,null);
            foreach (var soDetailGroup in soDetailGroups)
            {
                List<MunualPickOrderDtlData> pickingOrderItemDatas = new List<MunualPickOrderDtlData>();
                foreach (ShippingOrderDetail soDetail in soDetailGroup.Value)
                {
                    MunualPickOrderDtlData pickingOrderItemData = new MunualPickOrderDtlData();
                    pickingOrderItemData.ShippingOrderId = soDetail.ShippingOrderId;
                    pickingOrderItemData.ShippingOrderDetailId = soDetail.Id;
                    pickingOrderItemData.ItemId = soDetail.ItemId;
                    pickingOrderItemData.ItemCode = soDetail.Item.Code;
                    pickingOrderItemData.ItemName = soDetail.Item.Name;
                    // ExpectQty is shown net of sample destruction, and the PickingQty field
                    // carries the quantity still to pick. For example, Expect 10, picked 3 and
                    // destruct 2 gives ExpectQty 8 and PickingQty 5.
                    pickingOrderItemData.ExpectQty = soDetail.ExpectQty - (soDetail.SampleDestructQty==null?0:soDetail.SampleDestructQty.Value);
                    pickingOrderItemData.PickingQty = soDetail.ExpectQty - soDetail.PickingQty- (soDetail.SampleDestructQty == null ? 0 : soDetail.SampleDestructQty.Value);
                    pickingOrderItemData.IsLocation = false;
                    pickingOrderItemData.ItemExtProp = soDetail.ItemExtProp;
                    pickingOrderItemData.ItemExtPropName = soDetail.ItemExtPropName;
                    pickingOrderItemData.IsIgnoreItemExtProp = soDetail.IsIgnoreItemExtProp;
                    // An empty shipper code is shown as "*".
                    pickingOrderItemData.StorerCode = string.IsNullOrEmpty(soDetail.ShipperCode)?"*":soDetail.ShipperCode;
                    pickingOrderItemData.ProjectNo = soDetail.AppointProject;
                    pickingOrderItemData.TaskNo = soDetail.AppointTaskNo;
                    // The serial and location flags are set only for serial-numbered items. Other
                    // lines keep IsLocation false.
                    ItemStockData itemStockData = itemStockDataList.FirstOrDefault(q => q.ItemId == soDetail.ItemId);
                    if (itemStockData != null && itemStockData.CheckIsSerialNumber())
                    {
                        pickingOrderItemData.IsSerialNumber = true;
                        pickingOrderItemData.IsLocation = itemStockData.CheckIsLocation();
                    }

                    //有确认待拣货数据则不再去获取库存数据
                    if (assigns.Any(a => a.ShippingOrderDetailId == soDetail.Id && a.IsConfirm && !a.IsPicking))
                    {
                        // With a confirmed pending assignment, no stock lookup is done. The
                        // location comes from the first unpicked assignment of the line, and the
                        // quantity comes from the line's assigned-but-unpicked amount.
                        var assign = assigns.FirstOrDefault(a => a.ShippingOrderDetailId == soDetail.Id && !a.IsPicking);
                        pickingOrderItemData.AssignLocCode = assign.PickingStorageLocation?.Code;
                        // AssignQty = AssignQty − PickingQty − destruct. For example, 8 − 3 − 1
                        // gives 4.
                        pickingOrderItemData.AssignQty = soDetail.AssignQty - soDetail.PickingQty - (soDetail.SampleDestructQty == null ? 0 : soDetail.SampleDestructQty.Value);                        
                    }
                    else
                    {
                        // Otherwise a stock row is proposed for the line. When none is found, the
                        // location and AssignQty stay unset.
                        LotLpnOnhand onhand = GetAssignOnhand(so, soDetail,false);
                        if (onhand != null)
                        {
                            // qty is the still-unassigned amount. The suggestion is min(available,
                            // qty) − destruct. For example, Expect 10 and Assign 2 give qty 8, and
                            // with 5 available and destruct 1 the suggestion is 4.
                            decimal qty = soDetail.ExpectQty - soDetail.AssignQty;
                            pickingOrderItemData.AssignLocCode = onhand.StorageLocationCode;
                            //一个库位有两行库存(一般为管控与非管控),取一行
                            pickingOrderItemData.AssignQty = (onhand.AvailableQty > qty ? qty : onhand.AvailableQty) - (soDetail.SampleDestructQty == null ? 0 : soDetail.SampleDestructQty.Value);
                        }
                    }
                    // ASN lines are matched by both the order number and the order line number.
                    var asnDetailData = asnDetailDataList.FirstOrDefault(s => s.AsnNo == soDetail.OrderNo && s.LineNo == soDetail.OrderLineNo);
                    if (asnDetailData != null && asnDetailData.IsGift)
                        pickingOrderItemData.IsGift = true;
                    pickingOrderItemDatas.Add(pickingOrderItemData);
                }
                if (pickingOrderItemDatas.Any())
                {
                    // Within one item, lines with the most left to pick come first.
                    pickingOrderItemDatas = pickingOrderItemDatas.OrderByDescending(p => p.PickingQty).ToList();
                    result.Details.Add(soDetailGroup.Key, pickingOrderItemDatas);
                }
            }
        }

        /// <summary>
        /// 获取发运单下已完成拣货数据的物料组
        /// </summary>
        /// <param name="so">发运单</param>
        /// <param name="detailList">发运单明细集合</param>
        /// <param name="result">发运单下已完成拣货数据的物料组</param>
        public virtual void GetPickingOrderAssignExtItemGroupData(ShippingOrder so, EntityList<ShippingOrderDetail> detailList, ref MunualPickOrderItemGroupData result)
        {
            ShippingOrderService soService = AppRuntime.Service.Resolve<ShippingOrderService>();
            // Assignments are reloaded with view properties rather than taken from
            // so.ShippingOrderAssignList, so that item names, specifications, manager and unit are
            // filled in.
            EntityList<ShippingOrderAssign> soAssignList = soService.GetShippingOrderAssigns(detailList.Select(p => p.Id).Distinct().ToList(), new EagerLoadOptions().LoadWithViewProperty());
            EntityList<ShippingOrderSn> soSnList = AppRuntime.Service.Resolve<ShippingOrderService>()
                .GetShippingOrderSns(so.Id);
            // Only assignments already picked become rows here. Pending ones are shown through the
            // detail lines.
            foreach (ShippingOrderAssign assign in soAssignList.Where(p => p.IsPicking))
            {
                MunualPickAssignData pickAssign = new MunualPickAssignData();
                pickAssign.Id = assign.Id;
                pickAssign.ShippingOrderId = assign.ShippingOrderId;
                pickAssign.ShippingOrderDetailId = assign.ShippingOrderDetailId;
                pickAssign.AssignId = assign.AssignId;
                pickAssign.ItemId = assign.ItemId;
                pickAssign.ItemCode = assign.ItemCode;
                pickAssign.ItemName = assign.ItemName;
                pickAssign.ItemSpecificationModel = assign.ItemSpecificationModel;
                pickAssign.ItemManagerName = assign.ItemManagerName;
                pickAssign.ItemUnitName = assign.ItemUnitName;
                pickAssign.PickingQty = assign.PickingQty;
                pickAssign.ItemUnitName = assign.ItemUnitName;
                // RidCount counts the order's serial rows that share this AssignId.
                pickAssign.RidCount = soSnList.Count(p => p.AssignId == assign.AssignId);
                result.Assigneds.Add(pickAssign);
            }
        }

        /// <summary>
        /// 库存退货：扫描标签
        /// </summary>
        /// <param name="warehouseId">仓库Id</param>
        /// <param name="keyword">关键字（标签号）</param>
        /// <param name="isRecReturn">是否按原单退</param>
        /// <returns>扫描数据：StockReturnLabelData</returns>
        [ApiService("库存退货：扫描标签")]
        [return: ApiReturn("扫描数据：StockReturnLabelData")]
        public virtual StockReturnLabelData ScanStockReturnLabel([ApiParameter("仓库Id")] double warehouseId,
            [ApiParameter("关键字（标签号）")] string keyword,
            [ApiParameter("是否按原单退")] bool isRecReturn)
        {
            // A label qualifies only through a serial row in this warehouse that is in state 入库
            // and OnhandState 合格, on a label that is not scrapped. The first such row is enough.
            var lpn = Query<PackingLabelSn>().Where(p => p.PackingLabel.No == keyword &&
                                                         p.WarehouseId == warehouseId &&
                                                         p.SNState == SNState.入库 &&
                                                         p.OnhandState == OnhandState.合格 &&
                                                         !p.PackingLabel.IsScrapped).FirstOrDefault();

            if (lpn == null)
                throw new ValidationException("标签【{0}】《序列号状态》不存在 或 非入库状态 或不合格 或 不属于当前仓库".L10nFormat(keyword));

            // The ASN lookup always runs, but its result is enforced only when isRecReturn is
            // true.
            var isExist = AppRuntime.Service.Resolve<IReceipt>().DetermineLabelFromAsn(keyword);
            if (isRecReturn && !isExist)
                throw new ValidationException("启用按原单退，当前标签【{0}】无匹配ASN".L10nFormat(keyword));

            // The returned data is built by the receipt service from the same three arguments.
            return AppRuntime.Service.Resolve<IReceipt>().GetStockReturnLabelData(warehouseId, keyword, isRecReturn);
        }
        /// <summary>
        /// 库存退货：扫描供应商
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="keyword">关键字（供应商）</param>
        /// <returns>返回供应商数据：List<SupplierInfo></returns>
        [ApiService("库存退货：扫描供应商")]
        [return: ApiReturn("返回供应商数据：List<SupplierInfo>")]
        public virtual List<SupplierInfo> ScanStockReturnSupplier(
            [ApiParameter("物料Id")] double itemId,
            [ApiParameter("关键字（供应商）")] string keyword)
        {
            // Only suppliers whose State has integer value 1 are searched.
            var query = Query<Supplier>().Where(p => (int)p.State == 1);

            if (keyword.IsNotEmpty())
            {
                // The keyword gets a "%" added at each end where one is missing. For example, "AB"
                // becomes "%AB%".
                if (!keyword.StartsWith("%")) keyword = "%" + keyword;
                if (!keyword.EndsWith("%")) keyword += "%";
                query.Where(p => p.Code.Contains(keyword) || p.Name.Contains(keyword));
            }

            // Only Id, Code and Name are projected, and they are mapped into SupplierInfo.
            return
                query.Select(p => new { p.Id, p.Code, p.Name }).ToList<SupplierInfo>()
                    .ToList();
        }
    }
}
