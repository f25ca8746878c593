/*
 * Provides the shipping-order entry points used by other modules: paged and keyed lookups of
 * orders, lines, assignments and serial labels, creation of orders from delivery-plan and feed
 * parameters, and thin pass-throughs to the shipping-order controller and service for assigning,
 * confirming, picking, auditing and delivering. Order creation resolves customers, items, lots and
 * a transaction first, then builds each header with numbered lines and require details, taking
 * assignment and turnover rules per line from the strategy controller. The private builders fill
 * the header's detail list that the caller creates. Label queries join serial records to their
 * order and transaction, and the data-trace senders push sync messages per qualifying order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Warehouses;
using CYVIVO.CSM.Customers;
using CYVIVO.Core.Warehouses;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.Domain;
using CYVIVO.Packages;
using CYVIVO.Rbac;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment.Trans;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Inventory.TransactionProcessing;
using CYVIVO.Inventory.Task;
using CYVIVO.Core.Common.Controllers;
using CYVIVO.Core.Items;
using CYVIVO.Inventory.Strategy;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Inspections;
using CYVIVO.EventMessages;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using System.Transactions;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Shipment.Shipment;
using CYVIVO.Common;
using CYVIVO.MES.WorkOrders;
using NPOI.OpenXmlFormats.Dml.Diagram;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.WMS.Shipment.Shipment.Configs;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using SourceType = CYVIVO.Inventory.Task.SourceType;
using Transaction = CYVIVO.Inventory.Transactions.Transaction;
using CYVIVO.Items;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class IShippingOrderDetailController : DomainController, IShippingOrder
    {
        /// <summary>
        /// 查询发货单头表数据
        /// </summary>
        /// <param name="keywork"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="type">0:全部 1：领料 2：补料 3：客户退货</param>
        /// <returns></returns>
        public List<SoData> GetShippingOrderDatas(string keywork,PagingInfo pagingInfo, int type) {
            // Only orders already partly or fully delivered are listed. The keyword is matched as
            // a substring of the order number.
            List<SoData> soDatas = new List<SoData>();

            var query = Query<ShippingOrder>("T00").Where(p=>p.OrderState == ShippingOrderState.PartDelivery || p.OrderState == ShippingOrderState.Delivery);
            if (keywork.IsNotEmpty())
                query.Where(p => p.No.Contains(keywork));
            // Type 1, 2 and 3 each restrict to one order type; 0 or any other value adds no type
            // filter and returns all delivered orders.
            switch (type) {
                case 1:
                    query.Where(p => p.OrderType == OrderType.OutSOByWorkOrder);
                    break;
                case 2:
                    query.Where(p => p.OrderType == OrderType.OutSOByWorkFeed);
                    break;
                case 3:
                    query.Where(p => p.OrderType == OrderType.OutByCustomerReturn);
                    break;
            }

            // The view-property eager load lets the mapping below read display names such as
            // WarehouseName and CustomerName without another query per row.
            var datas = query.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            datas.ForEach(p => { soDatas.Add(new SoData()
            {
                ShippingOrderId = p.Id,
                ShippingOrderNo = p.No,
                OrderState = p.OrderState.ToLabel(),
                ShippingWarehouseName = p.WarehouseName,
                CustName = p.CustomerName,
                ProdDeptName = p.EnterpriseName

            }); });
            return soDatas;
        }
        /// <summary>
        /// 根据发货单号获取发货单行信息
        /// </summary>
        /// <param name="soNos"></param>
        /// <returns></returns>
        public virtual List<SoDetailData> GetSoDetailsBySoNos(List<string> soNos)
        {
            // Selects every detail line whose parent order number is in soNos, so lines of several
            // orders come back in one list. An empty list matches nothing.
            var datas = Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && soNos.Contains(y.No)).ToList();
            // OrderState is passed as its integer value here, unlike the list queries, which pass
            // a display label.
            return datas.Select(p=> new SoDetailData() {

                ShippingOrderId = p.ShippingOrderId,
                IsPartShip= p.IsPartShipping,
                ShippingOrderNo = p.ShippingOrderNo,
                OrderNo = p.OrderNo,
                OrderState = (int)p.OrderState,
                SoDetailLineNo = p.LineNo,
                ItemId = p.ItemId,
                ItemExtPropName = p.ItemExtPropName,
                SoDetailId = p.Id,
                ItemCode = p.ItemCode,
                PlanId=p.ShippingNoticePlanId

            }).ToList();
        }

        /// <summary>
        /// 根据物料ID/发运单号，从ASN送货单中 分配 发运单的方法
        /// </summary>
        public virtual void AssignShippingOrderFromAsn(List<double> soIds, List<double> soDtlIds, List<double> onhandIds, List<string> snNos) {

            // Details and existing assignments are loaded with the orders because the controller's
            // assignment logic reads and extends both lists.
            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soIds, eagerLoad);
            // Nothing happens when none of the order ids resolves to an order, or when no on-hand
            // ids are given; the detail ids and serial numbers alone are not enough to assign.
            if (shippingOrders.Count > 0)
            {
                if (onhandIds != null && onhandIds.Count > 0)
                {
                    //暂存库存
                    var onhands = AppRuntime.Service.Resolve<OnHandController>().GetLotLpnOnhands(onhandIds);
                    // The on-hand records fetched by id are the only stock the controller can
                    // assign from here; soDtlIds and snNos pass through unchanged.
                    AppRuntime.Service.Resolve<ShippingOrderController>().AssignShippingOrderFromAsn(shippingOrders, soDtlIds, onhands.ToList(), snNos);
                }
            }
        }

        /// <summary>
        /// 扫描接收收创建装箱单时确认分配
        /// </summary>
        /// <param name="soDtlIds"></param>
        public virtual void  ConfirmAssignShippingOrderDetail(List<double> soIds,List<double> soDtlIds)
        {
            // Detail ids take precedence: when any are given, only those lines are confirmed and
            // soIds is ignored. Whole orders are confirmed only when no detail ids are given.
            if (soDtlIds != null && soDtlIds.Count>0)
            {
                AppRuntime.Service.Resolve<ShippingOrderController>().ConfirmAssignShippingOrderDetail(soDtlIds, null);
            }
            else if (soIds != null && soIds.Count > 0)
            {
                AppRuntime.Service.Resolve<ShippingOrderController>().ConfirmAssignShippingOrder(soIds, null);
            }
        }

        /// <summary>
        /// 扫描接收收创建装箱单时拣货
        /// </summary>
        /// <param name="shippingOrderDetailIdList"></param>
        public virtual void PickingShippingOrderDetail(List<double> shippingOrderDetailIdList)
        {
            // The false flag is passed to the controller unchanged; this wrapper adds no checks of
            // its own.
            AppRuntime.Service.Resolve<ShippingOrderController>().PickingShippingOrderDetail(shippingOrderDetailIdList, false);
        }

        /// <summary>
        /// 删除分配
        /// </summary>
        /// <param name="soDetails"></param>
        public virtual void DeleteAssignFromSoDetailId(List<double> soDetails)
        {
            // Deletes straight in the database every assignment row of the given detail lines,
            // with no state check on the rows. An empty list deletes nothing.
            DB.Delete<ShippingOrderAssign>().Where(p => soDetails.Contains(p.ShippingOrderDetailId)).Execute();
        }


        /// <summary>
        /// 发货计划中创建发运指示
        /// </summary>
        /// <param name="soParams"></param>
        /// <returns></returns>
        public virtual List<double> CreateSoByDeliveryPlan(List<SoParam> soParams)
        {
            // Blank storer codes are dropped before the lookup; those orders later get "*" as
            // shipper code and name.
            var customerCodes = soParams.Where(p => !p.StorerCode.IsNullOrEmpty()).Select(p => p.StorerCode).Distinct().ToList();
            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(customerCodes);
            Dictionary<string, Customer> customerDicts = new Dictionary<string, Customer>();
            if (customers.Count > 0)
                customerDicts = customers.ToDictionary(p => p.Code, p => p);

            var trans = AppRuntime.Service.Resolve<TransactionController>();

            var itemIds = new List<double>();
            var lotCodes = new List<string>();
            // Item ids and lot codes of all parameters are gathered first, so items and lots are
            // each fetched in one call for the whole batch rather than once per order.
            soParams.ForEach(p =>
            {
                itemIds.AddRange( p.SoRequireDtlParams.Select(q => q.ItemId).Distinct().ToList());
                lotCodes.AddRange(p.SoRequireDtlParams.Select(q => q.LotCode).Distinct().ToList());
            });

            itemIds = itemIds.Distinct().ToList();
            // ToDictionary fails on duplicate keys, so the ids are de-duplicated across parameters
            // first; the lot codes are not, and a lot code used by two parameters reaches GetLot
            // twice.
            var itemDicts = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id, p => p);

            var lots = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes);
            var lotDict = lots.ToDictionary(p => p.Code, p => p);

            EntityList<ShippingOrderRequireDetail> requireDtlList = new EntityList<ShippingOrderRequireDetail>();
            EntityList<ShippingOrder> soList = new EntityList<ShippingOrder>();

            foreach (var soParam in soParams)
            {
                double tmpTransId = 0;
                var tmpOrderType = (OrderType)soParam.OrderType;
                // Orders driven by a work order or a work feed must carry their own transaction
                // id; every other order type takes the default transaction configured for that
                // type. Both paths throw the same validation error when no transaction is found.
                if (tmpOrderType == OrderType.OutSOByWorkOrder || tmpOrderType == OrderType.OutSOByWorkFeed)
                {
                    if (soParam.TransactionId == null)
                        throw new ValidationException("单据小类未维护".L10N());
                    tmpTransId = soParam.TransactionId.Value;
                }
                else
                {
                    var transaction = trans.GetDefaultTransactions((OrderType)soParam.OrderType);
                    if (transaction == null)
                    {
                        throw new ValidationException("单据小类未维护".L10N());
                    }
                    tmpTransId = transaction.Id;
                }

                // The resource's SourceId becomes the order's EnterpriseId; a missing resource
                // leaves it null.
                var wipResource = RF.GetById<WipResource>(soParam.ResourceId);
                double? sourceId = wipResource?.SourceId;

                ShippingOrder so = new ShippingOrder();
                // The id is generated up front because the require details and order lines built
                // below point at so.Id before anything is saved.
                so.GenerateId();
                so.OrderType = tmpOrderType;
                so.No =AppRuntime.Service.Resolve< ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
                so.TransactionId = tmpTransId;
                so.DeliveryDate = soParam.DeliveryDate;
                so.IsPartShipping = soParam.IsPartShipping;
                so.SupplierId = soParam.SupplierId;
                if(soParam.SourceType.HasValue)
                    so.SourceType = (SourceType)soParam.SourceType.Value;
                so.CustomerId = soParam.CustomerId;
                so.OrderState = ShippingOrderState.New;
                so.ShippingWareHouseId = soParam.WarehouseId;
                so.EnterpriseId = sourceId;
                // "*" stands for no storer when the parameter has none, and the shipper name
                // follows the same rule below.
                so.ShipperCode = soParam.StorerCode.IsNotEmpty()? soParam.StorerCode:"*";
                so.SourceNo = soParam.WorkNo;
                if (soParam.StorerCode.IsNotEmpty() && customerDicts.ContainsKey(soParam.StorerCode))
                {
                    so.ShipperName = customerDicts[soParam.StorerCode]?.Name;
                }
                else
                {
                    so.ShipperName = "*";
                }
                so.WorkOrderId = soParam.WorkOrderId;
                so.OutSourceItemBillId = soParam.OutSourceItemBillId;
                so.Remark = soParam.Remark;
                so.ItemManagerName = soParam.ItemManagerName;
                soList.Add(so);
                var reqDtglist = soParam.SoRequireDtlParams;

                // Each flag filters the full SoRequireDtlParams list, not the previous result, so
                // when several flags are true only the last one checked (item manager, then work
                // number, then order number, then sale order number) takes effect.
                if (soParam.IsSameNo)
                {
                    reqDtglist = soParam.SoRequireDtlParams.Where(p => p.SoRequireNo == soParam.SaleOrderNo).ToList();
                }
                if (soParam.IsSameOrderNo)
                {
                    reqDtglist = soParam.SoRequireDtlParams.Where(p => p.OrderNo == soParam.OrderNo).ToList();
                }
                if (soParam.IsSameWorkNo)
                {
                    reqDtglist = soParam.SoRequireDtlParams.Where(p => p.WorkNo == soParam.WorkNo).ToList();
                }
                if (soParam.IsSameItemManager)
                {
                    reqDtglist = soParam.SoRequireDtlParams.Where(p => p.ItemManagerName == soParam.ItemManagerName).ToList();
                }


                // Line numbers restart at 1 for every order and are stored as strings.
                int lineNo = 1;


                EntityList<ShippingOrderRequireDetail> soRequireDtlList = new EntityList<ShippingOrderRequireDetail>();
                reqDtglist.ForEach(reqDtl =>
                {
                    ShippingOrderRequireDetail dtl = new ShippingOrderRequireDetail();
                    dtl.GenerateId();
                    dtl.LineNo = lineNo.ToString();
                    dtl.ItemId = reqDtl.ItemId;
                    dtl.RequireQty = reqDtl.RequireQty;
                    dtl.AppointProject = reqDtl.ProjectNo;
                    dtl.AppointTaskNo = reqDtl.TaskNo;
                    dtl.LotCode = reqDtl.LotCode;
                    dtl.ProductBatch = reqDtl.ProductBatch;
                    dtl.SoRequireNo = reqDtl.SoRequireNo;
                    dtl.SoRequireDtlNo = reqDtl.SoRequireDtlNo;
                    dtl.ItemExtProp = reqDtl.ItemExtProp;
                    dtl.ItemExtPropName = reqDtl.ItemExtPropName;
                    dtl.ShippingOrderId = so.Id;
                    dtl.ShipPlanId = reqDtl.ShipPlanId;
                    dtl.SourceKey = reqDtl.ErpKey;
                    dtl.ItemManagerName = reqDtl.ItemManagerName;
                    dtl.ErpWarehouseId = reqDtl.ErpWarehouseId;
                    dtl.AddItemReson = reqDtl.AddItemReson;
                    soRequireDtlList.Add(dtl);
                    lineNo++;
                });

                // Builds one order line per require detail and records the line id back on each
                // require detail, so the require details must be numbered and filled before this
                // call.
                CreateDeliveryPlanSoDtl(so
                       , soRequireDtlList
                       , reqDtglist
                       , itemDicts
                       , lotDict
                       , soParam);
                requireDtlList.AddRange(soRequireDtlList);
            }

            // The headers are saved before the require details, which reference them through
            // ShippingOrderId.
            RepositoryFactory.Save(soList);
            RepositoryFactory.Save(requireDtlList);
            var ids = soList.Select(t => t.Id).ToList();
            return ids;
        }

        /// <summary>
        /// Turns each require detail into an order line on so.ShippingOrderDetailList, numbered
        /// from 1. Assignment and turnover rules are resolved per line from item, warehouse, order
        /// type and customer, and the first line without a rule throws, so no order is saved with
        /// lines missing rules.
        /// </summary>
        private void CreateDeliveryPlanSoDtl(ShippingOrder so
          , EntityList<ShippingOrderRequireDetail> requireDtlList
          ,List<SoRequireDtlParam> soRequireDtls
          , Dictionary<double, Item> itemDicts
          , Dictionary<string, Lot> lotDict
          ,SoParam soParam)
        {
            int dtlLineNo = 1;
            requireDtlList.ForEach(p =>
            {
                ShippingOrderDetail soDetail = new ShippingOrderDetail();
                soDetail.GenerateId();
                soDetail.LineNo = dtlLineNo.ToString();
                soDetail.ExpectQty = p.RequireQty;
                soDetail.ItemId = p.ItemId;
                soDetail.OrderState = ShippingOrderState.New;
                soDetail.ShippingOrderId = so.Id;
                //根据规则取得默认的
                AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, soParam.WarehouseId,so.OrderType, so.CustomerId);
                if (assignRule == null)
                    throw new ValidationException("未配置默认分配规则".L10N());
                soDetail.AssignRuleId = assignRule.Id;
                TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, soParam.WarehouseId, so.OrderType, so.CustomerId);
                if (turnOverRule == null)
                    throw new ValidationException("未配置默认周转规则".L10N());
                soDetail.TurnOverRuleId = turnOverRule.Id;
                soDetail.ItemExtProp = p.ItemExtProp;
                soDetail.ItemExtPropName = p.ItemExtPropName;
                soDetail.OrderNo = p.SoRequireNo;//需求单号判定依然存在
                soDetail.AppointProject = p.AppointProject;
                soDetail.AppointTaskNo = p.AppointTaskNo;
                soDetail.OrderLineNo = p.SoRequireDtlNo;
                // A lot code on the require detail is looked up in the batch lot dictionary built
                // by the caller.
                if (p.LotCode.IsNotEmpty())
                    soDetail.AppointLotId = lotDict[p.LotCode]?.Id;
                soDetail.LotAtt04 = p.ProductBatch;
                soDetail.DontCancel = true;
                // A line for an item with extended properties enabled but no property name given
                // is marked to ignore the extended property, so allocation is not limited to one
                // property value.
                if(p.ItemExtPropName.IsNullOrEmpty() && itemDicts[p.ItemId].EnableExtendProperty)
                {
                    soDetail.IsIgnoreItemExtProp = true;
                }
                soDetail.SourceKey = p.SourceKey;
                soDetail.ItemManagerName = p.ItemManagerName;
                soDetail.SourceErpWarehouseId = p.ErpWarehouseId;
                soDetail.AddItemReson = p.AddItemReson;

                // A batch specified on the parameter overrides the lot set from the lot code for
                // every line of the order, but only when that batch resolves to a lot.
                if (soParam.SpecifiedBatch.IsNotEmpty())
                {
                    var lot = AppRuntime.Service.Resolve<ShippingOrderController>().GetLot(soParam.SpecifiedBatch);
                    if(lot != null)
                    {
                        soDetail.AppointLotId = lot.Id;
                    }
                }
                soDetail.BlRemark = soParam.BlRemark;

                so.ShippingOrderDetailList.Add(soDetail);

                // The back-link lets the saved require detail point at the order line created from
                // it.
                p.ShippingOrderDetailId = soDetail.Id;

                dtlLineNo++;
            });
        }


        /// <summary>
        /// Creates one assignment per LPN entry that is already picked and shipped in the same
        /// step, with picker, shipper and dates set to the current user and time. Each entry must
        /// match exactly one available on-hand record on item, extended property, warehouse,
        /// location, LPN, lot, storer, project and task, or a validation error is thrown.
        /// </summary>
        private void SetSoAssignData(ReturnSoDtlData rtSoDtl, ShippingOrderDetail soDetail, ShippingOrder so,List<LotLpnOnhand> onhands, double? pickToLocId)
        {
            foreach (var asn in rtSoDtl.Lpns)
            {
                ShippingOrderAssign dtl = new ShippingOrderAssign();
                dtl.GenerateId();
                // Assignment ids take the form "D" plus a number: the highest number after the
                // first character among the order's assignments, plus one. With D1 and D3 present,
                // the next is D4; with none, D1. Adding each new row to the list keeps the next
                // iteration's count in step.
                int tmpId = so.ShippingOrderAssignList.Count > 0 ?
                     so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
                dtl.AssignId = "D" + (tmpId + 1).ToString().Trim();
                dtl.AssignDate = DateTime.Now;
                dtl.AssignerId = AppRuntime.IdentityId;
                dtl.AssignQty = asn.RecQty;
                dtl.IsConfirm = false;
                dtl.IsManual = true;
                dtl.IsPicking = false;
                dtl.ItemId = soDetail.ItemId;
                dtl.SourceStorageLocationId = asn.LocId;
                // An empty LPN is stored as "*" so it can match on-hand rows that use "*" for no
                // LPN.
                dtl.Lpn = asn.Lpn.IsNullOrEmpty()?"*":asn.Lpn;
                var onhand = onhands.FirstOrDefault(q => q.ItemId == dtl.ItemId  && q.ItemExtProp == rtSoDtl.ItemExtProp 
                 && q.WarehouseId == so.ShippingWareHouseId && q.StorageLocationId == dtl.SourceStorageLocationId && q.Lpn == dtl.Lpn 
                 && q.LotCode == rtSoDtl.LotCode && q.StorerCode == so.ShipperCode && q.ProjectNo == rtSoDtl.ProjectNo && q.TaskNo == rtSoDtl.TaskNo 
                 && q.State == OnhandState.Available);
                if (onhand == null)
                    throw new ValidationException("没有可用的库存!");
                dtl.LotId = onhand.LotId;
                dtl.LotLpnOnhandId = onhand.Id;
                dtl.PickerId = AppRuntime.IdentityId;
                dtl.PickingDate = DateTime.Now;
                dtl.PickingLotId = dtl.LotId;
                dtl.PickingLotLpnOnhandId = onhand.Id;
                dtl.PickingLpn = dtl.Lpn;
                dtl.PickingStorageLocationId = dtl.SourceStorageLocationId;
                dtl.PickingQty = asn.RecQty;
                dtl.ShipperId = AppRuntime.IdentityId;
                dtl.ShippingDate = DateTime.Now;
                dtl.ShippingOrderDetailId = soDetail.Id;
                dtl.ShippingOrderId = so.Id;
                dtl.ItemExtPropName = soDetail.ItemExtPropName;
                dtl.ItemExtProp = soDetail.ItemExtProp;
                dtl.TargetLpn = "*";
                dtl.TargetStorageLocationId =  pickToLocId;

                // The two extra attributes come from the lot's attributes first and fall back to
                // the item's values when the lot or the attribute is null.
                var lot = RF.GetById<Lot>(onhand.LotId);
                dtl.FEvtatroYxqx = lot?.LotAtt11 ?? soDetail?.Item?.FEvtatroYxqx;
                dtl.FEvtatroZczh1 = lot?.LotAtt06 ?? soDetail?.Item?.FEvtatroZczh1;
                so.ShippingOrderAssignList.Add(dtl);
                // Each assignment is saved on its own as it is created, so a failure on a later
                // LPN leaves earlier rows already saved.
                RepositoryFactory.Save(dtl);
            }
        }

        public virtual void AuditShippingOrderData(List<double> soIds)
        {
            // Auditing is done entirely by the service; this method only forwards the ids.
            AppRuntime.Service.Resolve<ShippingOrderService>().AuditShippingOrder(soIds);
        }

        /// <summary>
        /// 判断订单号 菜单送货
        /// </summary>
        /// <param name="orderNos"></param>
        /// <param name="orderLineNos"></param>
        /// <returns></returns>
        public bool GetIsHasOrderNoData(List<string> orderNos, List<string> orderLineNos)
        {
            // Looks only at lines of orders of type value 100 that are not cancelled. Returns true
            // when at least one such line matches the filters.
            bool isHasData = false;

            var query = Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && (int)y.OrderType == 100 && x.OrderState != ShippingOrderState.Cancel);
            // An empty list skips its filter; with both lists empty, any non-cancelled line of
            // that order type makes the result true.
            if (orderNos.Any())
                query.Where(p => orderNos.Contains(p.OrderNo));
            if (orderLineNos.Any())
                query.Where(p => orderLineNos.Contains(p.OrderLineNo));

            var details = query.ToList();
            if (details.Any())
                isHasData = true;

            return isHasData;
        }

        /// <summary>
        /// Returns the requested line numbers that have no non-cancelled line of an order of type
        /// value 100 under orderNo. For input "1","2","3" with only line "1" found, the result is
        /// "2","3". Except also drops duplicates, and an empty input list gives an empty result.
        /// </summary>
        public List<string> GetCheckOrderNoData(string orderNo, List<string> orderLineNos)
        {
            // 查询当前单号订单行号
            var query = Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && (int)y.OrderType == 100 && x.OrderState != ShippingOrderState.Cancel);
            query.Where(p => orderNo==p.OrderNo);
            if (orderLineNos.Any())
                query.Where(p => orderLineNos.Contains(p.OrderLineNo));

            var details = query.ToList();
            var selOrderLineNo = details.Select(TempN => TempN.OrderLineNo).ToList();
            var noOrderList = orderLineNos.Except(selOrderLineNo).ToList();
            return noOrderList;
        }

        public List<SoAssignData> GetSoAssignDatas(double shippingOrderId)
        {
            // Flattens every assignment of one order into display rows, using names and labels in
            // place of ids wherever the view properties give them.
            List<SoAssignData> rst = new List<SoAssignData>();
            var assigns = this.Query<ShippingOrderAssign>().Where(p => p.ShippingOrderId == shippingOrderId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var a in assigns)
            {
                SoAssignData d = new SoAssignData
                {
                    ShippingOrderDetailLineNo = a.ShippingOrderDetailLineNo,
                    AssignId = a.AssignId,
                    ItemId = a.ItemId.ToString(),
                    ItemName = a.ItemName,
                    ItemSpecificationModel = a.ItemSpecificationModel,
                    ItemExtPropName = a.ItemExtPropName,
                    SourceStorageLocationId = a.SourceStorageLocationName,
                    Lpn = a.Lpn,
                    LotId = a.Lot.Code.ToString(),
                    LotAtt01 = a.LotAtt01?.ToString(),
                    LotAtt02 = a.LotAtt02?.ToString(),
                    LotAtt04 = a.LotAtt04,
                    AssignQty = a.AssignQty,
                    LotLpnOnhandState  = a.LotLpnOnhandState.ToLabel(),
                    LotLpnOnhandStorerCode = a.LotLpnOnhandStorerCode,
                    LotLpnOnhandProjectNo = a.LotLpnOnhandProjectNo,
                    LotLpnOnhandTaskNo = a.LotLpnOnhandTaskNo,
                    PickingStorageLocationId = a.PickingStorageLocation?.Name,
                    PickingLpn = a.PickingLpn,
                    PickingLotId = a.PickingLotCode,
                    PickingLotLpnOnhandState = a.PickingLotLpnOnhandState?.ToLabel(),
                    PickingLotLpnOnhandStorerCode = a.PickingLotLpnOnhandStorerCode,
                    PickingLotLpnOnhandProjectNo = a.PickingLotLpnOnhandProjectNo,
                    PickingLotLpnOnhandTaskNo = a.PickingLotLpnOnhandTaskNo,
                    TargetStorageLocationId = a.TargetStorageLocation?.Name,
                    TargetLpn = a.TargetLpn,
                    PickingQty = a.PickingQty.GetValueOrDefault(),
                    ShippingQty = a.ShippingQty.GetValueOrDefault(),
                    IsConfirm = a.IsConfirm,
                    IsPicking = a.IsPicking,
                    IsUnconfirmAssigning = a.IsUnconfirmAssigning,
                    AssignDate = a.AssignDate ?? DateTime.MinValue,
                    AssignerId = a.AssignerName,
                    PickingDate =  a.PickingDate ?? DateTime.MinValue,
                    PickerId = a.PickerName,
                    ShippingDate = a.ShippingDate ?? DateTime.MinValue,
                    ShipperId = a.ShipperName?.ToString(),
                    IsManual = a.IsManual,
                    Remark = a.Remark
                };
                rst.Add(d);
            }
            return rst;
        }

        public virtual List<SoData> GetSoDatas(List<string> soNos)
        {
            // Orders are loaded by number with view properties so names, transaction and work
            // order can be read below.
            var soList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soNos, new EagerLoadOptions().LoadWithViewProperty());
            List<SoData> soDatas = new List<SoData>();
            // Resource ids are collected across all orders and their names fetched in one query
            // instead of once per order.
            var resouceIds = soList.Select(t => t.WorkOrder?.ResourceId).Where(t => t != null).Distinct();
            var resouces = Query<WipResource>().Where(t => resouceIds.Contains(t.Id)).Select(t => new { Id = t.Id, Name = t.Name }).ToList();
            soList.ForEach(so =>
            {
                var wipResourceName = "";
                // Orders without a work order or resource get an empty resource name.
                if (so.WorkOrder?.ResourceId != null)
                {
                    wipResourceName = resouces.FirstOrDefault(t => t.Id == so.WorkOrder?.ResourceId)?.Name ?? "";
                }

                soDatas.Add(new SoData()
                {
                    ShippingOrderId = so.Id,
                    ShippingOrderNo = so.No,
                    ShippingWarehouseName = so.WarehouseName,
                    OrderState = so.OrderState.ToLabel(),
                    CustName = so.CustomerName,
                    ProdDeptName = so.EnterpriseName,
                    PriorityType = (int)so.PriorityType,
                    ErpNo =so.ErpNo,
                    UseSplitTemplate = so.Transaction?.UseSplitTemplate ?? false,
                    TransactionCode = so.Transaction?.Code,
                    TransactionName = so.Transaction?.Name,
                    WorkOrderNo = so.WorkOrder?.No,
                    WorkOrderPlanBeginDate = so.WorkOrder?.PlanBeginDate.ToString("yyyy-MM-dd"),
                    UpdateDate = so.UpdateDate.ToString("yyyy-MM-dd HH:mm:ss"),
                    ResouceName = wipResourceName,
                    No = so.No,
                    OrderType = so.OrderType.ToLabel()
                });

            });
            return soDatas;
        }

        public virtual string GetTransactionByShippingSn(string sn)
        {
            // Takes the first serial record with this SN and returns the code of its order's
            // transaction.
            var shippingOrderSn = Query<ShippingOrderSn>().Where(o => o.SN == sn).FirstOrDefault();
            return shippingOrderSn.ShippingOrder.Transaction.Code;
        }

        /// <summary>
        /// Links each order line to each packing-require bill listed on its order.
        /// PackingRequireBillNo holds comma-separated bill numbers: an order with bills "A,B" and
        /// three lines yields six link rows. Orders with a null or empty bill number are skipped.
        /// </summary>
        public virtual void GreatePackingDeliveryDetails(EntityList<ShippingOrder> soList)
        {
            EntityList<PackingDeliveryDetail> packingDeliveryDetails = new EntityList<PackingDeliveryDetail>();
            var billNos = soList.Where(p => p.PackingRequireBillNo!= null && p.PackingRequireBillNo != "").Select(p=>p.PackingRequireBillNo).Distinct().ToList();
            soList.Where(p => p.PackingRequireBillNo != null && p.PackingRequireBillNo != "").ForEach(so =>
            {
                
                var billNo = so.PackingRequireBillNo.Split(',').ToList();
                // Bills are queried once per order, and numbers with no matching bill add no rows.
                var packingRequireBills = Query<PackingRequireBill>().Where(p=>billNo.Contains(p.No)).ToList();
                packingRequireBills.ForEach(t =>
                {
                    foreach(var soDetail in so.ShippingOrderDetailList)
                    {
                        PackingDeliveryDetail packingDeliveryDetail = new PackingDeliveryDetail();
                        packingDeliveryDetail.ShippingOrderId = so.Id;
                        packingDeliveryDetail.ShippingOrderDetailId = soDetail.Id;
                        packingDeliveryDetail.PackingRequireBillId = t.Id;
                        packingDeliveryDetails.Add(packingDeliveryDetail);
                    }
                });
            });
            // All link rows of the batch are saved in a single call at the end.
            RepositoryFactory.Save(packingDeliveryDetails);
        }
        /// <summary>
        /// Builds order lines from shipping-notice plan details, with each line already in Audited
        /// state. Besides rules and lot, it copies the sale, recipient, gift and ERP row fields,
        /// sets serial checking for normal delivery from configuration, and marks lines as
        /// inspected when the order type's function has outgoing quality inspection enabled.
        /// </summary>
        private void CreateShippingNoticePlanSoDtl(ShippingOrder so
          , EntityList<ShippingOrderRequireDetail> requireDtlList
          , List<SoRequireDtlParam> soRequireDtls
          , Dictionary<double, Item> itemDicts
          , Dictionary<string, Lot> lotDict
          , SoParam soParam)
        {
            // The function list is fetched once for the order type and reused for every line.
            List<string> keyList = new List<string> { so.OrderType.ToString() };
            var fucns = AppRuntime.Service.Resolve<TransactionController>().GetFunctions(keyList);

            int dtlLineNo = 1;
            soRequireDtls.ForEach(p =>
            {
                ShippingOrderDetail soDetail = new ShippingOrderDetail();
                soDetail.GenerateId();
                soDetail.LineNo = dtlLineNo.ToString();
                soDetail.ShippingNoticePlanId = p.ShipPlanId;
                soDetail.ExpectQty = p.RequireQty;
                soDetail.ItemId = p.ItemId;
                soDetail.OrderState = ShippingOrderState.Audited;
                soDetail.ShippingOrderId = so.Id;
                //根据规则取得默认的
                AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, soParam.WarehouseId, so.OrderType, so.CustomerId);
                if (assignRule == null)
                    throw new ValidationException("未配置默认分配规则".L10N());
                soDetail.AssignRuleId = assignRule.Id;
                TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, soParam.WarehouseId, so.OrderType, so.CustomerId);
                if (turnOverRule == null)
                    throw new ValidationException("未配置默认周转规则".L10N());
                soDetail.TurnOverRuleId = turnOverRule.Id;
                soDetail.ItemExtProp = p.ItemExtProp;
                soDetail.ItemExtPropName = p.ItemExtPropName;
                soDetail.ItemManagerName = p.ItemManagerName;
                soDetail.OrderNo = p.SoRequireNo;//需求单号判定依然存在
                soDetail.AppointProject = p.ProjectNo;
                soDetail.AppointTaskNo = p.TaskNo;
                soDetail.OrderLineNo = p.SoRequireDtlNo;
                if (p.LotCode.IsNotEmpty())
                    soDetail.AppointLotId = lotDict[p.LotCode]?.Id;
                soDetail.LotAtt04 = p.ProductBatch;
                soDetail.DontCancel = true;
                if (p.ItemExtPropName.IsNullOrEmpty() && itemDicts[p.ItemId].EnableExtendProperty)
                {
                    soDetail.IsIgnoreItemExtProp = true;
                }
                soDetail.SourceKey = p.ErpKey;
                soDetail.Remark = p.DtlRemark;
                soDetail.ParentRemark = p.Remark;
                soDetail.SaleUnitCode = p.SaleUnitCode;
                soDetail.SaleQty = p.SaleQty;
                soDetail.ConsigneeName = p.ConsigneeName;
                soDetail.ETailerId = p.ETailerId;
                soDetail.ETailerName = p.ETailerName;
                soDetail.ETailerAddress = p.ETailerAddress;
                soDetail.Phone = p.Phone;
                soDetail.IsGift = p.IsGift;
                soDetail.FParentRowId = p.FParentRowId;
                soDetail.FRowId = p.FRowId;
                soDetail.SaleOrderNo = p.SaleOrderNo;
                soDetail.LotAtt08 = p.FBomIdFNumber;
                soDetail.LotAtt09 = p.FSaleOrderNo;
                soDetail.FBomId = p.FBomId;
                soDetail.FSaleOrderEntryld = p.FSaleOrderEntryld;
                // Only a normal delivery type reads the sale-out configuration; IsCheckSn is true
                // only when the configured value is Check, and stays unset for other delivery
                // types.
                if(p.DeliveryType != null)
                {
                    soDetail.DeliveryType = (DeliveryType?)p.DeliveryType;
                    if(soDetail.DeliveryType == DeliveryType.Normal)
                    {
                        var configValue = CYVIVO.Common.Configs.ConfigService.GetConfig<SaleOutSORuleValue>(new SaleOutSORuleConfig());
                        SaleOutEnum boxUnitValue = configValue.SaleOutEnum.Value;
                        soDetail.IsCheckSn = boxUnitValue == SaleOutEnum.Check ? true : false;
                    }
                }
                var fun = fucns.FirstOrDefault(f => f.Code == so.OrderType.ToString());
                if(fun != null && fun.IsOqc == true)
                {
                    soDetail.QuaInspectionState = QuaInspectionState.Inspected;
                }
                soDetail.SourceErpWarehouseId = p.ErpWarehouseId;
                soDetail.ProductType = (CYVIVO.ShipPlan.DeliveryPlans.ProductType)p.ProductType;
                so.ShippingOrderDetailList.Add(soDetail);
                // Require details are matched by the id they were created with, and the new line
                // id is written back to each match.
                requireDtlList.Where(t => t.Id == p.CreateRequireId).ForEach(t => t.ShippingOrderDetailId = soDetail.Id);
                dtlLineNo++;
            });
        }

        /// <summary>
        /// 发送数据追溯送货单消息到中间件
        /// </summary>
        /// <param name="soDatas"></param>
        public virtual void SendDataTraceSupplyBillMsg(List<UpdateSoReciveData> soDatas)
        {
            // An empty list sends nothing. Only orders whose transaction has the fixed name and
            // whose number is in the list are considered.
            if (soDatas.Count <= 0)
                return;
            List<string> soNos = soDatas.Select(s => s.SoNo).Distinct().ToList();
            EntityList<ShippingOrder> sos = Query<ShippingOrder>().Join<Transaction>((a,b)=>a.TransactionId==b.Id).Where<Transaction>((a,b)=>b.Name== "普通生产补料"&&soNos.Contains(a.No)).ToList();
            foreach(ShippingOrder so in sos)
            {
                // Orders without a work order are skipped; each remaining order sends two
                // messages, the supply-bill message first and then the receive message.
                if(so.WorkOrderId != null)
                {
                    CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill.SupplyBillReceiveMsg supplyBillReceiveMsg = new CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill.SupplyBillReceiveMsg() {
                        WorkOrderId = so.WorkOrderId.Value,
                        ReceiveBy = AppRuntime.IdentityId,
                        SupplyBillId = so.Id
                    };
                    CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill.SupplyBillMsg supplyBillMsg = new CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill.SupplyBillMsg()
                    {
                        WorkOrderId = so.WorkOrderId.Value,
                        SupplyBillId = so.Id,
                    };

                    AppRuntime.Service.Resolve<CYVIVO.DataSync.DataSyncPush.DataSyncPushController>().SendDataSyncPushMsg(supplyBillMsg);
                    AppRuntime.Service.Resolve<CYVIVO.DataSync.DataSyncPush.DataSyncPushController>().SendDataSyncPushMsg(supplyBillReceiveMsg);
                }
            }
        }

        /// <summary>
        /// 发送数据追溯投料出库单签收消息到中间件：签收的标签按出库单汇总，每张有工单的投料出库单发一条
        /// </summary>
        /// <param name="soDatas"></param>
        public virtual void SendDataTraceWorkFeedSOMsg(List<UpdateSoReciveData> soDatas)
        {
            // Considers only orders with a work order, and of those only the ones for which
            // GetEnterpriseRequire returns true.
            if (soDatas.Count <= 0)
                return;
            List<string> soNos = soDatas.Select(s => s.SoNo).Distinct().ToList();
            var sos = Query<ShippingOrder>().Where(p => soNos.Contains(p.No) && p.WorkOrderId != null).ToList();
            foreach (ShippingOrder so in sos.Where(p => ShippingOrderBase.GetEnterpriseRequire(p)))
            {
                var msg = new CYVIVO.EventMessages.DataTrace.PushMsg.WorkFeedSO.WorkFeedSOMsg()
                {
                    WorkOrderId = so.WorkOrderId.Value,
                    WorkFeedSOId = so.Id,
                    ReceiveSignById = AppRuntime.IdentityId,
                    AssignIds = soDatas.Where(s => s.SoNo == so.No).Select(s => s.LabelNo).Distinct().ToList()
                };
                AppRuntime.Service.Resolve<CYVIVO.DataSync.DataSyncPush.DataSyncPushController>().SendDataSyncPushMsg(msg);
            }
        }

        /// <summary>
        /// 验证运输需求计划是否可以生成 发运指示 单 用于指示队列表创建有效性判断
        /// </summary>
        /// <param name="shipPlanIds"></param>
        /// <returns></returns>
        public virtual bool ValidationShippingOrderNoticePlanState(List<double> shipPlanIds)
        {
            // Returns true when every plan with one of the given ids has no state, or a state of
            // Cancel or Delivery. Ids that match no plan do not count, so an empty list returns
            // true.
            var states = new List<ShippingOrderState?> { null,ShippingOrderState.Cancel,ShippingOrderState.Delivery };
            return Query<ShippingOrderNoticePlan>().Where(p => shipPlanIds.Contains(p.Id) && !states.Contains(p.OrderState)).Count() <= 0;
        }


        public void DeliverShippingOrderDetail(List<double> ids, int type, bool flag)
        {
            ShippingOrderController controller = AppRuntime.Service.Resolve<ShippingOrderController>();
            // The type and flag are passed through to the controller unchanged.
            controller.DeliverShippingOrderDetail(ids, type, flag);
        }

        public void DeliverShippingOrder(List<double> ids, int type)
        {
            ShippingOrderController controller = AppRuntime.Service.Resolve<ShippingOrderController>();
            // Whole-order delivery always passes true as the controller's third argument, unlike
            // the line-level method, which lets the caller choose.
            controller.DeliverShippingOrder(ids, type, true);
        }
      
        public virtual void CreateWorkFeedSo(List<SoParam> soParams)
        {
            // Both rules are looked up once by a fixed name and used for every line of every order
            // created here.
            var ruleController = AppRuntime.Service.Resolve<RuleController>();
            var assignRule = ruleController.GetAssignRule("默认标准规则");
            var turnOverRule = ruleController.GetTurnOverRule("默认标准规则");

          
            List<double> ids = new List<double>();
            foreach (var soParam in soParams)
            {
                ShippingOrder so = new ShippingOrder()
                {
                    No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType((OrderType)soParam.OrderType),
                    DeliveryDate = soParam.DeliveryDate,
                    OrderType = (OrderType)soParam.OrderType,
                    TransactionId = soParam.TransactionId.Value,
                    ShippingWareHouseId = soParam.WarehouseId,
                    WorkOrderId = soParam.WorkOrderId,
                    CustomerId = soParam.CustomerId,
                    EnterpriseId = soParam.EnterpriseId,
                    IsPartShipping = soParam.IsPartShipping,
                    SourceType = SourceType.FeedSO
                };
                so.GenerateId();
                EntityList<ShippingOrderDetail> soDtlList = new EntityList<ShippingOrderDetail>();
                var shippingOrderDetails = soParam.SoRequireDtlParams.Select(t => new ShippingOrderDetail()
                {
                    ShippingOrderId = so.Id,
                    ItemId = t.ItemId,
                    ExpectQty = t.RequireQty,
                    SourceKey = t.SourceKey,
                    AddItemReson = t.AddItemReson,
                    OrderNo = t.OrderNo,
                    OrderLineNo = t.OrderLineNo,
                    AssignRuleId = assignRule.Id,
                    TurnOverRuleId = turnOverRule.Id,
                    DontCancel = true,
                    Remark = t.Remark,
                    ItemManagerName = t.ItemManagerName
                }).ToList();
                // Lines are numbered 1 to n in the order of the require parameters.
                for (int i = 0; i < shippingOrderDetails.Count(); i++)
                {
                    shippingOrderDetails[i].LineNo = (i + 1).ToString();
                }
                soDtlList.AddRange(shippingOrderDetails);
                // Each header is saved with its lines before the next parameter is handled, so an
                // error on a later parameter leaves the earlier orders saved.
                RepositoryFactory.Save(so);
                RepositoryFactory.Save(soDtlList);
               
                ids.Add(so.Id);
            }
            // All orders created in this call are audited together once creation is complete.
            AppRuntime.Service.Resolve<ShippingOrderService>().AuditShippingOrder(ids);
        }

        public virtual ReceiveLabelInfo GetBLReceiveLabelInfo(string sn)
        {
            // Finds a label that is shipped but not yet received and whose order's transaction has
            // the fixed name; returns null when there is none.
            var soSn = Query<ShippingOrderSn>().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                .Join<ShippingOrder, Transaction>((c, d) => c.TransactionId == d.Id)
                .Where<ShippingOrder, Transaction>((a, b, c) => a.SN == sn && a.IsReceive != true && a.IsShipment == true && c.Name == "普通生产补料").FirstOrDefault();
            if (soSn == null)
                return null;

            var dtl = soSn.ShippingOrder;
            var elo = soSn.ShippingOrderDetail;
            // The assignment is matched on order id and assignment id; its lot and picking
            // location fill the batch and receiving location of the result.
            var assign = Query<ShippingOrderAssign>().Where(p => p.ShippingOrderId == soSn.ShippingOrderId && p.AssignId == soSn.AssignId).FirstOrDefault<ShippingOrderAssign>(); ;
            ReceiveLabelInfo box = new ReceiveLabelInfo
            {
                Label = soSn.SN,
                ItemId = soSn.ItemId,
                ItemCode = soSn.Item?.Code,
                ItemName = soSn.Item?.Name,
                SpecificationModel = soSn.Item?.SpecificationModel,
                FactoryId = dtl.WorkOrder?.FactoryId,
                WorkOrderId = dtl.WorkOrderId ?? 0,
                WorkOrderNo = dtl.WorkOrder?.No,
                BillId = dtl.Id,
                BillNo = dtl.No,
                BillDtlId = soSn.ShippingOrderDetailId,
                Qty = soSn.Qty,
                BatchNo = assign.Lot?.Code,
                ResourceId = dtl.WorkOrder?.ResourceId ?? 0,
                ResourceName = dtl.WorkOrder?.Resource?.Name,
                ReceiveWarehouseName = dtl.ShippingWareHouse?.Name,
                ReceiveStorageLocationName = assign.PickingStorageLocation?.Name,
                SoNo = dtl.No,
                soLineNo = elo.LineNo,
                UnitName = soSn.Item?.Unit?.Name,
                ItemType = soSn.Item?.Type.ToLabel(),
                ReceiveBy = AppRuntime.IdentityId,
                Result = (int)OpResult.NoOp,
                Message = "接收成功".L10N(),
                ReceiveType = 1
            };
            return box;
        }


        public virtual List<BLReceiptSnInfo> GetBLReceiptSnInfo(string no)
        {
            List<BLReceiptSnInfo> infos = new List<BLReceiptSnInfo>();
            // Lists every shipped, not yet received label of the order numbered no, restricted to
            // the same fixed transaction name; an order with no such label returns an empty list.
            var query = Query<ShippingOrderSn>().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                 .Join<ShippingOrder, Transaction>((c, d) => c.TransactionId == d.Id)
                 .Where<ShippingOrder, Transaction>((a, b, c) => b.No == no && a.IsReceive != true && a.IsShipment == true && c.Name == "普通生产补料");
            var soSns = query.ToList(null, new EagerLoadOptions()
                  .LoadWith(ShippingOrderSn.ShippingOrderDetailProperty)
                   .LoadWith(ShippingOrderSn.ItemProperty)
                );
            if (!soSns.Any())
                return infos;

            var so = Query<ShippingOrder>().Where(p => p.No == no).FirstOrDefault<ShippingOrder>();
            // All assignments of the order are loaded once and matched in memory to each label by
            // assignment id.
            var soAssigns = Query<ShippingOrderAssign>().Where(p => p.ShippingOrderId == so.Id).ToList<ShippingOrderAssign>();
            int i = 1;
            foreach (var soSn in soSns)
            {
                var assign = soAssigns.FirstOrDefault(p => p.AssignId == soSn.AssignId);
                var info = new BLReceiptSnInfo()
                {
                    Id = soSn.Id,
                    FactoryId = so.WorkOrder?.FactoryId ?? 0,
                    WorkOrderId = so.WorkOrderId,
                    WorkOrderNo = so.WorkOrder?.No,
                    BillId = soSn.ShippingOrderId,
                    BillNo = no,
                    BillDtlId = soSn.ShippingOrderDetailId,
                    Index = i.ToString(),
                    ResourceId = so.WorkOrder?.ResourceId ?? 0,
                    ResourceName = so.WorkOrder?.Resource?.Name,
                    ReceiveBy = AppRuntime.IdentityId,
                    Factory = so.WorkOrder?.Factory?.Name,
                    Qty = soSn.Qty,
                    StayQty = soSn.Qty,
                    ShipQty = soSn.Qty,
                    Label = soSn.SN,
                    SoNo = so.No,
                    LineNo = soSn.ShippingOrderDetail?.LineNo,
                    SoLineNo = soSn.ShippingOrderDetail?.LineNo,
                    ItemId = soSn.ItemId,
                    ItemCode = soSn.Item?.Code,
                    ItemName = soSn.Item?.Name,
                    SpecificationModel = soSn.Item?.SpecificationModel,
                    BatchNo = assign.Lot?.Code,
                    ProductBatch = assign.Lot?.LotAtt04,
                    ScanType = 0,
                    IsSerialNumberControl = true

                };
                infos.Add(info);
                i++;
            }
            return infos;
        }

        public Dictionary<double, decimal> GetShipmentQty(List<double> woIds, double itemId, string productLot)
        {
            // The ids are converted to nullable so they can be compared with the nullable
            // WorkOrderId in the join.
            var workOrderIds = woIds.Select(p => (double?)p).ToList();
            // Sums shipped quantity for one item and product batch (lot attribute 04) over orders
            // of the given work orders whose transaction has one of the two fixed names.
            var sos = Query<ShippingOrderAssign>().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id && workOrderIds.Contains(b.WorkOrderId) && b.WorkOrderId != null)
            .Join<ShippingOrder, Transaction>((c, d) => c.TransactionId == d.Id && (d.Name == "普通生产领料" || d.Name == "普通生产补料"))
            .Where((s) => s.ItemId == itemId && s.Lot.LotAtt04 == productLot)
            .ToList();
            // Work orders without any matching assignment are missing from the result, and a null
            // shipped quantity counts as 0. For example, assignments shipping 5 and 3 on one work
            // order give an entry of 8 for it.
            return sos.GroupBy(p => p.ShippingOrder.WorkOrderId.Value)
                .Select(g=>new {Key = g.Key,Sum = g.Sum(x=>x.ShippingQty.GetValueOrDefault())})
                .ToDictionary(k=>k.Key,v=>v.Sum);
        }

        public Dictionary<string, string> GetTop1ShippingOrderNoBySn(List<string> sn)
        {
            // Ordering newest first places the latest record for each SN at the front before
            // DistinctBy reduces the list to one record per SN.
            var j = Query<ShippingOrderSn>().OrderByDescending(t => t.CreateDate).Where(t => sn.Contains(t.SN))
                .ToList(null, new EagerLoadOptions()
                .LoadWith(ShippingOrderSn.ShippingOrderProperty));
            // SNs with no record are missing from the dictionary, and each present SN maps to the
            // number of its record's order.
            return IEnumerableExtension.DistinctBy(j, t => t.SN).ToDictionary(t => t.SN, t => t.ShippingOrder.No);
        }
    }
}
