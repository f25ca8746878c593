/*
 * Turns a batch of returned stock labels into outbound return shipping orders for one supplier and
 * sends them straight to picking, all inside one WMS transaction. SumitStockReturn unbinds the
 * labels, splits them into groups and calls CreateReturnSo once per group. Each call saves one
 * audited, released order header, then one detail line per label built by CreateReturnSoDtl, along
 * with allocation and serial-number data taken from on-hand stock. When the return is made against
 * the original receipt, CreateReturnSo also writes requirement lines tied to purchase-order lines
 * and updates their returned quantities. After completion, those original-receipt orders are
 * passed to a background upload to the ERP interface when ERP upload is enabled.
 */
using CYVIVO.Api;
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Enums;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.ErpUpdaLoad;
using CYVIVO.EventMessages.Receipt;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;
using CYVIVO.Threading;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class ShipmentController : DomainController, IShipmentService
    {
        [ApiService("库存退货：提交")]
        public virtual void SumitStockReturn([ApiParameter("仓库Id")] double warehouseId, [ApiParameter("提交信息")] List<StockReturnLabelData> datas, [ApiParameter("供应商Id")] double supplierId, [ApiParameter("是否按原单退")] bool isRecReturn)
        {
            // Complete is reached only after every group has been created, assigned and sent to
            // picking, so a ValidationException from any group stops the whole batch before
            // completion.
            using (var tran = DbAccesserFactory.TransactionScope("WMS"))
            {
                // Collects the order ids from all groups, so that assignment and picking each run
                // once over the whole batch.
                var billIds = new List<double>();
                var lpnList = datas.Select(p => p.No).ToList();
                var lotList = datas.Select(p => p.No).ToList();

                // Both lists are built from each label's No value, and the labels are unbound
                // before any order is created.
                UnbindLabels(lpnList, lotList);

                if (isRecReturn)
                {
                    // Original-receipt return: one order per ASN number, so labels with ASN
                    // numbers A, A and B produce two orders, the first with two detail lines and
                    // the second with one.
                    var geroupDataDic =  datas.GroupBy(p => p.AsnNo).ToDictionary(p => p.Key, s => s.ToList());
                    foreach (var item in geroupDataDic)
                    {
                        // CreateReturnSo returns a one-element list holding the new order id.
                        // GroupBy never yields an empty group, so its First call always finds a
                        // label.
                        billIds.AddRange(CreateReturnSo(item.Value, warehouseId, supplierId,true));
                    }
                }
                else
                {
                    // Free return: labels are grouped by item source type instead, which again
                    // gives one order per distinct value.
                    var geroupDataDic = datas.GroupBy(p => p.ItemSourceType).ToDictionary(p => p.Key, s => s.ToList());
                    foreach (var item in geroupDataDic)
                    {
                        billIds.AddRange(CreateReturnSo(item.Value, warehouseId, supplierId, false));
                    }
                }

                // Assignment is confirmed first and the orders are moved to picking afterwards;
                // the upload filter below selects only orders in the Picking state.
                AppRuntime.Service.Resolve<IShippingOrder>().ConfirmAssignShippingOrderDetail(billIds, null);
                AppRuntime.Service.Resolve<ShippingOrderController>().PickingShippingOrder(billIds, false);

                tran.Complete();

                if (isRecReturn)
                {
                    // The ERP upload is handed to AsyncHelper.InvokeSafe after Complete has been
                    // called, and it reloads the orders by id instead of reusing the in-memory
                    // objects.
                    AsyncHelper.InvokeSafe(() =>
                    {
                        //判断是否需要发送出库交易
                        if (AppRuntime.Service.Resolve<IErpUpload>().GetErpIsUpLoad())
                        {
                            var billInfoList = this.Query<ShippingOrder>().Where(s => billIds.Contains(s.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                            // Only orders that are in Picking, of type PORT, flagged as
                            // original-receipt returns and carrying the 库存退货 transaction code are
                            // uploaded.
                            var returnBillInfos = billInfoList.Where(s => s.OrderState == ShippingOrderState.Picking && s.OrderType == OrderType.PORT && s.IsRecBillReturn == true && s.TransactionCode == "库存退货").ToList();
                            AppRuntime.Service.Resolve<ShippingOrderUploadController>().ShippingSaveInvTransactionsToInf(returnBillInfos, OrderType.PORT, 1);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Builds and saves one return order for a group of labels. Header values such as the
        /// storer code come from the first label only, and the method returns a list holding just
        /// that order's id.
        /// </summary>
        public virtual List<double> CreateReturnSo(List<StockReturnLabelData> returnSoParam, double warehouseId, double supplierId, bool isRecReturn)
        {
            var first = returnSoParam.First();
            var transactionController = AppRuntime.Service.Resolve<TransactionController>();

            var now = AppRuntime.Service.Resolve<ToolController>().GetCurrentTime();
            var pickToLoc = AppRuntime.Service.Resolve<WarehouseController>().GetPickToStorageLocation(warehouseId);

            // The customer lookup only fills ShipperName; an empty result leaves the dictionary
            // empty, so the name falls back to "*".
            var customerList = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(new List<string>() { first.StorerCode });
            var customDicts = new Dictionary<string, Customer>();
            if (customerList.Count > 0)
                customDicts = customerList.ToDictionary(p => p.Code, p => p);

            var itemIdList = returnSoParam.Select(p => p.ItemId).Distinct().ToList();
            var lotCodes = returnSoParam.Select(p => p.LotCode).Distinct().ToList();
            var itemDicts = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIdList, null).ToDictionary(p => p.Id);
            // Lots are keyed by code, and the first lot is kept when several lots share a code.
            var lotDict = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes).GroupBy(p => p.Code).ToDictionary(p => p.Key, p => p.FirstOrDefault());
            //单据物料是否启用序列号
            var stockItemDict = AppRuntime.Service.Resolve<ItemExtController>().GetItemStockData(itemIdList).ToDictionary(p => p.ItemId);
            // Ends up holding the ids of items whose stock data enables serial numbers, with a
            // null flag counted as disabled; the list is passed to SetSoAssignAndSnData for every
            // line.
            var stockItemIds = new List<double>();
            if (stockItemDict.Any() && stockItemDict.Any(f => f.Value.IsSerialNumber.GetValueOrDefault() == true))
            {
                stockItemDict.ForEach(f =>
                {
                    if (f.Value.IsSerialNumber.GetValueOrDefault() == true)
                        stockItemIds.Add(f.Key);
                });
            }

            // The header is saved as Audited and already released, carrying the current identity
            // and time, before any detail line is created.
            var so = new ShippingOrder();
            so.GenerateId();
            so.OrderType = OrderType.PORT;
            so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
            var transaction = transactionController.GetTransactionByCode("库存退货");
            if (transaction == null) throw new ValidationException("单据小类[库存退货]未维护".L10N());
            so.TransactionId = transaction.Id;
            so.OrderState = ShippingOrderState.Audited;
            so.IsRelease = true;
            so.ReleaserId = AppRuntime.IdentityId;
            so.ReleaseDate = AppRuntime.Service.Resolve<ToolController>().GetCurrentTime();
            so.ShippingWareHouseId = warehouseId;  //出库仓库
            so.DeliveryDate = now;   //期望发货时间 当前时间
            so.SupplierId = supplierId; //供应商
            // If the first label has no storer code, both shipper code and shipper name become
            // "*", and that "*" is also the storer value used below to match on-hand stock.
            so.ShipperCode = (first.StorerCode.IsNotEmpty()) ? first.StorerCode : "*";   //收货客户编码
            if (first.StorerCode.IsNotEmpty() && customDicts.ContainsKey(first.StorerCode))
                so.ShipperName = customDicts[first.StorerCode]?.Name;  //收货客户名称
            else
                so.ShipperName = "*";
            so.SourceType = SourceType.WLP;
            so.IsRecBillReturn = isRecReturn;//按原单退
            // Partial shipping is allowed only for free returns.
            so.IsPartShipping = !isRecReturn;
            RepositoryFactory.Save(so);

            var shipperCodeList = new List<string>() { so.ShipperCode };
            var toLocIdlist = returnSoParam.Select(p => p.LocationId).Distinct().ToList();
            var returnLpnList = returnSoParam.Select(p => p.Lpn).Distinct().ToList();
            var statList = new List<OnhandState>() { OnhandState.Available, OnhandState.Suspended };

            var projectNos = returnSoParam.Select(p => p.ProjectNo).Distinct().ToList();
            var taskNos = returnSoParam.Select(p => p.TaskNo).Distinct().ToList();
            var itemExtProps = returnSoParam.Where(p => p.ItemExtProp.IsNotEmpty()).Select(p => p.ItemExtProp).Distinct().ToList();

            // On-hand stock is read once for the whole group, limited to the Available and
            // Suspended states and to the labels' items, locations, LPNs, lots, projects, tasks
            // and extension properties.
            var onhandList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandByItemIds(so.ShippingWareHouseId, itemIdList, shipperCodeList, toLocIdlist, returnLpnList, statList, projectNos, taskNos,itemExtProps, lotCodes);
            var asnDtlIds= returnSoParam.Where(p => p.AsnDtlId.HasValue).Select(p => p.AsnDtlId.Value).Distinct().ToList();
            // Maps ASN detail ids to ERP warehouse ids; CreateReturnSoDtl uses this map to fill
            // each line's source ERP warehouse.
            var asnDtlErpWhDic = AppRuntime.Service.Resolve<IReceipt>().GetAsnDtlErpWhId(asnDtlIds);

            // Maps each ASN detail id to the first order detail created for it; later labels with
            // the same ASN detail keep that first mapping.
            var dicSoDtlDict = new Dictionary<double, double>();
            // Detail line numbers start at 1 and go up by one per label, so three labels give
            // lines "1", "2" and "3".
            var dtlLineNo = 1;
            returnSoParam.ForEach(p =>
            {
                var soDetail = new ShippingOrderDetail();

                if (!isRecReturn)
                {
                    // For free returns the purchase-order links are cleared on the caller's own
                    // label objects, so the detail lines carry no PO reference.
                    p.PoDtlId = null;
                    p.PoId = null;
                }
                CreateReturnSoDtl(p, so, soDetail, dtlLineNo, itemDicts, lotDict, null,asnDtlErpWhDic);

                if (p.AsnDtlId!=null && !dicSoDtlDict.ContainsKey(p.AsnDtlId.Value))
                {
                    dicSoDtlDict.Add(p.AsnDtlId.Value, soDetail.Id);
                }
                so.ShippingOrderDetailList.Add(soDetail);
                dtlLineNo++;
                RepositoryFactory.Save(soDetail);

                // Each line receives only the stock rows that match its item, extension property,
                // lot, storer, project and task; narrowing by location and LPN comes only from the
                // batch query above.
                var onhandListDt = onhandList.Where(t => t.ItemId == p.ItemId && t.ItemExtProp == p.ItemExtProp && t.LotCode == p.LotCode
                                && t.StorerCode == so.ShipperCode && t.ProjectNo == p.ProjectNo && t.TaskNo == p.TaskNo).ToList();

                // Runs after the detail is saved and uses the pick-to location id, which is null
                // when the warehouse has no pick-to location.
                SetSoAssignAndSnData(p, soDetail, so, onhandListDt, pickToLoc?.Id, stockItemIds);
            });

            EntityList<ShippingOrderRequireDetail> requireDtlList = new EntityList<ShippingOrderRequireDetail>();
            // Requirement lines are written only for original-receipt returns, one per label, and
            // are numbered from 1 separately from the detail lines.
            if (returnSoParam.Count > 0 && isRecReturn==true)
            {
                //出库挡新需求明细行
                int lineNo = 1;
                returnSoParam.ForEach((reqDtl) =>
                {
                    ShippingOrderRequireDetail soRequire = new ShippingOrderRequireDetail();
                    soRequire.GenerateId();
                    soRequire.LineNo = lineNo.ToString();
                    soRequire.ItemId = reqDtl.ItemId;
                    soRequire.ShippingOrderId = so.Id;
                    soRequire.PurchaseOrderDetailId = reqDtl.PoDtlId;
                    soRequire.RequireQty = reqDtl.Qty;
                    soRequire.AsnDeliveryDetailId = reqDtl.AsnDeliveryDetailId;
                    soRequire.ItemExtProp = reqDtl.ItemExtProp;
                    soRequire.ItemExtPropName = reqDtl.ItemExtPropName;
                    // Every label here must carry an AsnDtlId, because both Value and the
                    // dictionary indexer throw when it is missing.
                    soRequire.ShippingOrderDetailId = dicSoDtlDict[reqDtl.AsnDtlId.Value];
                    requireDtlList.Add(soRequire);
                    lineNo++;
                });
            }

            if (requireDtlList.Any())
            {
                // The requirements are saved first, and the purchase-order return quantities are
                // then updated from them.
                RepositoryFactory.Save(requireDtlList);
                //设置采购单反馈需求退货量
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdatePoDetailReturnQtyBySoReqDetail(requireDtlList);
            }

            return new List<double>() { so.Id };
        }


        /// <summary>
        /// Fills a new detail from one label and the saved header; CreateReturnSo always passes
        /// null for reasonId. Throws ValidationException when the assign-rule or turnover-rule
        /// lookup for the item, warehouse, order type and customer returns null.
        /// </summary>
        void CreateReturnSoDtl(StockReturnLabelData p, ShippingOrder so, ShippingOrderDetail soDetail, 
            int dtlLineNo, Dictionary<double, Item> itemDicts, Dictionary<string, Lot> lotDict, double? reasonId,Dictionary<double, double?> asnDtlErpWhDic)
        {
            soDetail.GenerateId();
            soDetail.LineNo = dtlLineNo.ToString();
            soDetail.ExpectQty = p.Qty;
            soDetail.ItemId = p.ItemId;
            soDetail.PurchaseOrderDetailId = p.PoDtlId;
            soDetail.PurchaseOrderId = p.PoId;
            soDetail.OrderState = ShippingOrderState.Audited;
            soDetail.ShippingOrderId = so.Id;
            soDetail.SupplierReturnReasonId = reasonId;
            //设置默认分配规则
            var assignRuleData = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
            if (assignRuleData == null) throw new ValidationException("未配置默认分配规则".L10N());
            soDetail.AssignRuleId = assignRuleData.Id;
            //设置默认周转规则
            var turnOverRuleData = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
            if (turnOverRuleData == null) throw new ValidationException("未配置默认周转规则".L10N());
            soDetail.TurnOverRuleId = turnOverRuleData.Id;

            soDetail.ItemExtProp = p.ItemExtProp;
            soDetail.ItemExtPropName = p.ItemExtPropName;
            soDetail.OrderNo = p.AsnNo;
            soDetail.OrderLineNo = p.LineNo;
            soDetail.AppointProject = p.ProjectNo;
            soDetail.AppointTaskNo = p.TaskNo;
            soDetail.AsnDeliveryDetailId = p.AsnDeliveryDetailId;
            soDetail.AsnDetailId = p.AsnDtlId;
            soDetail.AsnNo = p.AsnNo;
            soDetail.AsnDtlLineNo = p.LineNo;
            // A label that has a lot code must find that code in lotDict, because the indexer
            // throws on a missing key.
            if (p.LotCode.IsNotEmpty()) soDetail.AppointLotId = lotDict[p.LotCode]?.Id;

            if (itemDicts.TryGetValue(p.ItemId, out var item))
                soDetail.ItemManagerName = item.ItemManagerName;

            //总账出库仓库根据入库单明细仓库带出
            if (asnDtlErpWhDic.Any())
            {
                // When the ASN map has any entry, it is the only source. A label whose ASN detail
                // is absent from it gets no ERP warehouse and does not fall back to its location.
                if (p.AsnDtlId.HasValue && asnDtlErpWhDic.TryGetValue(p.AsnDtlId.Value, out var erpWhId))
                {
                    soDetail.SourceErpWarehouseId = erpWhId;
                }
            }
            else
            {
                //RF标签退货，需要根据库位匹配对应的总账仓库
                var storageLocation = Query<StorageLocation>().Where(t => t.Id == p.LocationId).FirstOrDefault();
                // With an empty ASN map, the ERP warehouse comes from the label's storage
                // location; an unknown location leaves it unset.
                if (storageLocation != null)
                {
                    soDetail.SourceErpWarehouseId = storageLocation.ErpWarehouseId;
                }
            }
        }

    }
}
