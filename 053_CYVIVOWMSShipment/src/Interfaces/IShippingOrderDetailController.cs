using System;
using System.Collections.Generic;
using System.Linq;
using ExpFunc;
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
using CYVIVO.Core.Distribution;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.Common;
using CYVIVO.Core.Enums;
using CYVIVO.WMS.Shipment.Controllers;
using CYVIVO.WMS.Shipment.Shipment.Dto;
using CYVIVO.Common.LogMessages;
using CYVIVO.LES.Shipment;
using CYVIVO.Core.Calendars;
using CYVIVO.Resources.WorkCalendars;
using CYVIVO.Resources.Groups;
using CYVIVO.WMS.Inspections;
using CYVIVO.Core.Shippers;
using CYVIVO.WMS.Shipment.Shipment.Service;
using CYVIVO.EventMessages;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Shipment.Trans.Querys;
using CYVIVO.Resources.WipResources;
using System.Transactions;
using CYVIVO.Inventory.Masks;
using CYVIVO.ShipPlan;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.WMS.Shipment.Shippment.ErpTransfer;
using CYVIVO.WMS.Shipment.Interfaces.Querys;
using CYVIVO.Inventory.Task.Querys;
using CYVIVO.Warehouses.Querys;
using CYVIVO.WMS.Shipment.Dao;
using CYVIVO.WMS.Shipment.Shipment;
using CYVIVO.WMS.Shipment.Shippment.Helpers;
using CYVIVO.Inventory.Transactions.Querys;
using OutSoParam = CYVIVO.EventMessages.Shipment.OutSoParam;
using CYVIVO.Common;
using CYVIVO.MES.WorkOrders;
using CYVIVO.WMS.Shipment.Shipment.PackStd;
using CYVIVO.WMS.Shipment.PI.Common;
using CYVIVO.WMS.Shipment.Shipment.Helpers;
using CYVIVO.WMS.Shipment.Shippment.ErpTransfer.JMQSoMsg;
using CYVIVO.Core.LocationRules;
using NPOI.OpenXmlFormats.Dml.Diagram;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.Containers;
using CYVIVO.WMS.Shipment.Shipment.Controllers;
using CYVIVO.WMS.Shipment.Shipment.Configs;
using CYVIVO.WMS.Shipment.PackingRequireBills;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    /// <summary>
    /// Entry points for other modules on shipping orders. Most work is handed to
    /// ShippingOrderController and ShippingOrderService, which are resolved at call time.
    /// </summary>
    public class IShippingOrderDetailController : DomainController, IShippingOrder
    {
        /// <summary>
        /// 查询发货单头表数据
        /// </summary>
        /// <param name="keywork"></param>
        /// <param name="pagingInfo"></param>
        /// <param name="type">0:全部 1：领料 2：补料 3：客户退货</param>
        /// <returns></returns>
        public List<SoData> GetShippingOrderDatas(string keywork,PagingInfo pagingInfo, int type) {
            List<SoData> soDatas = new List<SoData>();

            // Only partly delivered or delivered orders are listed.
            var query = Query<ShippingOrder>("T00").Where(p=>p.OrderState == ShippingOrderState.PartDelivery || p.OrderState == ShippingOrderState.Delivery);
            if (keywork.IsNotEmpty())
                query.Where(p => p.No.Contains(keywork));
            // Type 0, or any value not listed, adds no order-type filter.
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
            var datas = Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && soNos.Contains(y.No)).ToList();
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
        /// 获取发运明细
        /// </summary>
        /// <param name="ShippingOrderNos"></param>
        /// <returns></returns>
        public virtual  List<SoDetailData> GetSoDetailDatas(List<string> ShippingOrderNos, List<double> itemIds,string projectNo,string taskNo)
        {
            var query = Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && ShippingOrderNos.Contains(y.No));
            // An empty string or "*" means no project filter. taskNo follows the same rule.
            if (projectNo != string.Empty && projectNo != "*")
                query.Where(p => p.AppointProject == projectNo);
            if (taskNo != string.Empty && taskNo != "*")
                query.Where(p => p.AppointTaskNo == taskNo);
            // Only lines still in Audited, PartAssign or PartPicking state are returned.
            var datas = query.Where(p => p.OrderState == ShippingOrderState.Audited || p.OrderState == ShippingOrderState.PartAssign || p.OrderState == ShippingOrderState.PartPicking).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            List<SoDetailData> rst = new List<SoDetailData>();
            if (datas.Count>0) {
                // Assignments for all lines are fetched in one call and then matched per line.
                var assigns = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(datas.Select(f => f.Id).ToList());
                datas.ForEach(p =>
                {
                    // ExceptQty is the expected quantity minus everything already assigned to the
                    // line. Expected 100 with assignments of 30 and 20 gives 50.
                    SoDetailData d = new SoDetailData()
                    {
                        ShippingOrderId = p.ShippingOrderId,
                        IsPartShip = p.IsPartShipping,
                        ShippingOrderNo = p.ShippingOrderNo,
                        OrderNo = p.OrderNo,
                        OrderState = (int)p.OrderState,
                        SoDetailLineNo = p.LineNo,
                        ItemId = p.ItemId,
                        ItemExtPropName = p.ItemExtPropName,
                        SoDetailId = p.Id,
                        ItemCode = p.ItemCode,
                        ExceptQty = p.ExpectQty - assigns.Where(a=>a.ShippingOrderDetailId == p.Id).Sum(a=>a.AssignQty)
                    };
                    rst.Add(d);
                });
            }
          
            return rst;
        }

        /// <summary>
        /// 根据物料ID/发运单号，从ASN送货单中 分配 发运单的方法
        /// </summary>
        public virtual void AssignShippingOrderFromAsn(List<double> soIds, List<double> soDtlIds, List<double> onhandIds, List<string> snNos) {

            var eagerLoad = new EagerLoadOptions();
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderDetailListProperty);
            eagerLoad.LoadWith(ShippingOrder.ShippingOrderAssignListProperty);
            var shippingOrders = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soIds, eagerLoad);
            if (shippingOrders.Count > 0)
            {
                // Without on-hand ids nothing is assigned, even when orders are found.
                if (onhandIds != null && onhandIds.Count > 0)
                {
                    //暂存库存
                    var onhands = AppRuntime.Service.Resolve<OnHandController>().GetLotLpnOnhands(onhandIds);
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
            // Detail ids take precedence, and soIds are used only when no detail ids are given.
            // With neither, nothing happens.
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
            AppRuntime.Service.Resolve<ShippingOrderController>().PickingShippingOrderDetail(shippingOrderDetailIdList, false);
        }

        /// <summary>
        /// 删除分配
        /// </summary>
        /// <param name="soDetails"></param>
        public virtual void DeleteAssignFromSoDetailId(List<double> soDetails)
        {
            // Removes every assignment of the given details directly in the database, without
            // loading them first.
            DB.Delete<ShippingOrderAssign>().Where(p => soDetails.Contains(p.ShippingOrderDetailId)).Execute();
        }


        /// <summary>
        /// 发货计划中创建发运指示
        /// </summary>
        /// <param name="soParams"></param>
        /// <returns></returns>
        public virtual List<double> CreateSoByDeliveryPlan(List<SoParam> soParams)
        {
            var customerCodes = soParams.Where(p => !p.StorerCode.IsNullOrEmpty()).Select(p => p.StorerCode).Distinct().ToList();
            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(customerCodes);
            Dictionary<string, Customer> customerDicts = new Dictionary<string, Customer>();
            // Codes must be unique among the returned customers, or ToDictionary throws.
            if (customers.Count > 0)
                customerDicts = customers.ToDictionary(p => p.Code, p => p);

            var trans = AppRuntime.Service.Resolve<TransactionController>();

            var itemIds = new List<double>();
            var lotCodes = new List<string>();
            soParams.ForEach(p =>
            {
                itemIds.AddRange( p.SoRequireDtlParams.Select(q => q.ItemId).Distinct().ToList());
                lotCodes.AddRange(p.SoRequireDtlParams.Select(q => q.LotCode).Distinct().ToList());
            });

            itemIds = itemIds.Distinct().ToList();
            var itemDicts = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id, p => p);

            var lots = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes);
            // Codes must be unique among the returned lots, or ToDictionary throws.
            var lotDict = lots.ToDictionary(p => p.Code, p => p);

            EntityList<ShippingOrderRequireDetail> requireDtlList = new EntityList<ShippingOrderRequireDetail>();
            EntityList<ShippingOrder> soList = new EntityList<ShippingOrder>();

            foreach (var soParam in soParams)
            {
                double tmpTransId = 0;
                var tmpOrderType = (OrderType)soParam.OrderType;
                // Work-order and feed orders must carry their own transaction id. Other types use
                // the default transaction for their order type. If either is missing, the whole
                // call is aborted.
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

                // An unknown resource leaves EnterpriseId null.
                var wipResource = RF.GetById<WipResource>(soParam.ResourceId);
                double? sourceId = wipResource?.SourceId;

                ShippingOrder so = new ShippingOrder();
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
                // "*" stands for no storer. ShipperName is also "*" when the storer code is blank
                // or is not a known customer.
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

                // Each flag filters the full SoRequireDtlParams again, so when several flags are
                // set only the last one counts. With IsSameNo and IsSameWorkNo both true, lines
                // are kept by WorkNo alone and the SaleOrderNo filter has no effect.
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


                // Line numbers restart at 1 on each order and are stored as text.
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

                // This must run before the requirements are saved, because it sets
                // ShippingOrderDetailId on each of them. Details are built from soRequireDtlList,
                // so they match the requirements one to one and in the same order.
                CreateDeliveryPlanSoDtl(so
                       , soRequireDtlList
                       , reqDtglist
                       , itemDicts
                       , lotDict
                       , soParam);
                requireDtlList.AddRange(soRequireDtlList);
            }

            // Nothing is saved until every parameter has passed validation, so a missing rule or
            // transaction on any order means this call saves no orders. Orders are saved before
            // the requirement rows that point at them.
            RepositoryFactory.Save(soList);
            RepositoryFactory.Save(requireDtlList);
            var ids = soList.Select(t => t.Id).ToList();
            return ids;
        }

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
                if (p.LotCode.IsNotEmpty())
                    soDetail.AppointLotId = lotDict[p.LotCode]?.Id;
                soDetail.LotAtt04 = p.ProductBatch;
                soDetail.DontCancel = true;
                // A line with no ext-prop name, for an item that uses extended properties, is
                // flagged to ignore ext props. itemDicts must contain every item id, or the
                // indexer throws KeyNotFoundException.
                if(p.ItemExtPropName.IsNullOrEmpty() && itemDicts[p.ItemId].EnableExtendProperty)
                {
                    soDetail.IsIgnoreItemExtProp = true;
                }
                soDetail.SourceKey = p.SourceKey;
                soDetail.ItemManagerName = p.ItemManagerName;
                soDetail.SourceErpWarehouseId = p.ErpWarehouseId;
                soDetail.AddItemReson = p.AddItemReson;

                // If SpecifiedBatch matches a lot, that lot replaces the one appointed from the
                // requirement's LotCode. If it matches no lot, the appointed lot stays. The same
                // batch applies to every line of the order.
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

                // Back-link from the requirement to its detail. CreateSoByDeliveryPlan saves the
                // requirement after all orders are built.
                p.ShippingOrderDetailId = soDetail.Id;

                dtlLineNo++;
            });
        }

        public virtual List<double> CreateReturnSoByAsn(ReturnSoParam returnSoParam)
        {
            var trans = AppRuntime.Service.Resolve<TransactionController>();
            var time = AppRuntime.Service.Resolve<ToolController>().GetCurrentTime();

            // The pick-to location may be null. In that case the assignments get no target
            // location.
            StorageLocation pickToLoc = AppRuntime.Service.Resolve<WarehouseController>().GetPickToStorageLocation(returnSoParam.WarehouseId);

            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(new List<string> { returnSoParam.StorerCode });
            Dictionary<string, Customer> customerDicts = new Dictionary<string, Customer>();
            if (customers.Count > 0)
                customerDicts = customers.ToDictionary(p => p.Code, p => p);

            var itemIds = returnSoParam.ReturnSoDtlDatas.Select(p => p.ItemId).Distinct().ToList();
            var lotCodes = returnSoParam.ReturnSoDtlDatas.Select(p => p.LotCode).Distinct().ToList();

            var itemDicts = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id, p => p);

            var lots = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes);
            var lotDict = lots.ToDictionary(p => p.Code, p => p);

            ShippingOrder so = new ShippingOrder();
            so.GenerateId();
            so.OrderType = OrderType.ReturnShipment;
            so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
            var transaction = trans.GetDefaultTransactions(OrderType.ReturnShipment);
            if (transaction == null)
            {
                throw new ValidationException("单据小类未维护".L10N());
            }
            so.TransactionId = transaction.Id;
            // Return orders are created already Audited and released by the current user. Partial
            // shipping is allowed, and the delivery date is now.
            so.OrderState = ShippingOrderState.Audited;
            so.IsRelease = true;
            so.ReleaserId = AppRuntime.IdentityId;
            so.ReleaseDate = AppRuntime.Service.Resolve<ToolController>().GetCurrentTime();
            so.ShippingWareHouseId = returnSoParam.WarehouseId;
            so.DeliveryDate = time;
            so.IsPartShipping = true;
            so.SupplierId = returnSoParam.SupplierId;
            so.CustomerId = returnSoParam.CustomerId;
            so.ShipperCode = returnSoParam.StorerCode.IsNotEmpty() ? returnSoParam.StorerCode : "*";
            if (returnSoParam.StorerCode.IsNotEmpty() && customerDicts.ContainsKey(returnSoParam.StorerCode))
                so.ShipperName = customerDicts[returnSoParam.StorerCode]?.Name;
            else
                so.ShipperName = "*";
            so.SourceType = SourceType.Asn;
            RepositoryFactory.Save(so);

            // On-hand rows are fetched once for the whole ASN, in Available state only, and are
            // matched per line and LPN below.
            List<string> storerCodes = new List<string> { so.ShipperCode };
            List<double> locIds = returnSoParam.ReturnSoDtlDatas.SelectMany(p => p.Lpns.Select(t => t.LocId).Distinct().ToList()).Distinct().ToList();
            List<string> lpns = returnSoParam.ReturnSoDtlDatas.SelectMany(p => p.Lpns.Select(t => t.Lpn).Distinct().ToList()).Distinct().ToList();
            List<OnhandState> states = new List<OnhandState>() { OnhandState.Available };
            List<string> projectNos = returnSoParam.ReturnSoDtlDatas.Select(p => p.ProjectNo).Distinct().ToList();
            List<string> taskNos = returnSoParam.ReturnSoDtlDatas.Select(p => p.TaskNo).Distinct().ToList();
            List<string> itemExtProps = returnSoParam.ReturnSoDtlDatas.Where(p => p.ItemExtProp.IsNotEmpty()).Select(p => p.ItemExtProp).Distinct().ToList();
            var onhandList = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhandByItemIds(so.ShippingWareHouseId, itemIds, storerCodes, locIds, lpns, states,projectNos,taskNos, itemExtProps, lotCodes);

            // Maps each ASN detail id to the new shipping order detail id. When an AsnDtlId
            // repeats, the first detail is kept. Every AsnDtlId in ReqDtlDatas must appear here,
            // or the lookup when building requirement rows throws KeyNotFoundException.
            Dictionary<double, double> dicSoDtlDict = new Dictionary<double, double>();
            int dtlLineNo = 1;
            returnSoParam.ReturnSoDtlDatas.ForEach(p =>
            {
                var soDetail = new ShippingOrderDetail();
                CreateReturnSoDtl(p, so, soDetail, dtlLineNo, itemDicts, lotDict, returnSoParam.ReasonId);
                if (!dicSoDtlDict.ContainsKey(p.AsnDtlId))
                    dicSoDtlDict.Add(p.AsnDtlId, soDetail.Id);
                so.ShippingOrderDetailList.Add(soDetail);
                dtlLineNo++;
                RepositoryFactory.Save(soDetail);
                // Narrows the prefetched on-hand rows to this line using plain equality, so a null
                // value and an empty string in ext prop, lot, project or task do not match each
                // other.
                var filterOnhandList = onhandList.Where(t => t.ItemId == p.ItemId && t.ItemExtProp == p.ItemExtProp && t.LotCode == p.LotCode && t.StorerCode == so.ShipperCode && t.ProjectNo == p.ProjectNo && t.TaskNo == p.TaskNo).ToList();
                SetSoAssignData(p, soDetail, so, filterOnhandList, pickToLoc?.Id);
            });
            EntityList<ShippingOrderRequireDetail> requireDtlList = new EntityList<ShippingOrderRequireDetail>();
            if (returnSoParam.ReqDtlDatas.Count > 0)
            {
                int lineNo = 1;
                returnSoParam.ReqDtlDatas.ForEach(reqDtl =>
                {
                    ShippingOrderRequireDetail dtl = new ShippingOrderRequireDetail();
                    dtl.GenerateId();
                    dtl.LineNo = lineNo.ToString();
                    dtl.ItemId = reqDtl.ItemId;
                    dtl.ShippingOrderId = so.Id;
                    dtl.PurchaseOrderDetailId = reqDtl.PoDtlId;
                    dtl.RequireQty = reqDtl.ReturnQty;
                    dtl.AsnDeliveryDetailId = reqDtl.AsnDeliveryDetailId;
                    dtl.ItemExtProp = reqDtl.ItemExtProp;
                    dtl.ItemExtPropName = reqDtl.ItemExtPropName;
                    dtl.ShippingOrderDetailId = dicSoDtlDict[reqDtl.AsnDtlId];
                    requireDtlList.Add(dtl);
                    lineNo++;
                });
            }

            // PO detail return quantities are updated only when requirement rows were created.
            if (requireDtlList.Any())
            {
                RepositoryFactory.Save(requireDtlList);
                AppRuntime.Service.Resolve<ShippingOrderService>().UpdatePoDetailReturnQtyBySoReqDetail(requireDtlList);
            }
            return new List<double> { so.Id };
        }
        private void CreateReturnSoDtl(ReturnSoDtlData p
          , ShippingOrder so
          , ShippingOrderDetail soDetail
          , int dtlLineNo
          , Dictionary<double, Item> itemDicts
          , Dictionary<string, Lot> lotDict
          , double? reasonId)
        {
            soDetail.GenerateId();
            soDetail.LineNo = dtlLineNo.ToString();
            soDetail.ExpectQty = p.ReturnQty;
            soDetail.ItemId = p.ItemId;
            soDetail.PurchaseOrderDetailId = p.PoDtlId;
            soDetail.PurchaseOrderId = p.PoId;
            soDetail.OrderState = ShippingOrderState.Audited;
            soDetail.ShippingOrderId = so.Id;
            soDetail.SupplierReturnReasonId = reasonId;
            //根据规则取得默认的
            AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
            if (assignRule == null)
                throw new ValidationException("未配置默认分配规则".L10N());
            soDetail.AssignRuleId = assignRule.Id;

            TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
            if (turnOverRule == null)
                throw new ValidationException("未配置默认周转规则".L10N());
            soDetail.TurnOverRuleId = turnOverRule.Id;
            soDetail.ItemExtProp = p.ItemExtProp;
            soDetail.ItemExtPropName = p.ItemExtPropName;
            soDetail.OrderNo = p.OrderNo;
            soDetail.OrderLineNo = p.LineNo;
            soDetail.AppointProject = p.ProjectNo;
            soDetail.AppointTaskNo = p.TaskNo;
            soDetail.AsnDeliveryDetailId = p.AsnDeliveryDetailId;
            soDetail.SampleDestructQty = p.SampleDestructQty;
            soDetail.AsnDetailId = p.AsnDtlId;
            soDetail.SourceKey = p.SourceKey;
            soDetail.AsnNo = p.OrderNo;
            soDetail.AsnDtlLineNo = p.LineNo;
            if (p.LotCode.IsNotEmpty())
                soDetail.AppointLotId = lotDict[p.LotCode]?.Id;

        }

        /// <summary>
        /// Creates one assignment per received LPN on the line, with quantity RecQty. Each
        /// assignment is stamped as picked and shipped by the current user, targeting the pick-to
        /// location, but is left with IsConfirm and IsPicking false.
        /// </summary>
        private void SetSoAssignData(ReturnSoDtlData rtSoDtl, ShippingOrderDetail soDetail, ShippingOrder so,List<LotLpnOnhand> onhands, double? pickToLocId)
        {
            foreach (var asn in rtSoDtl.Lpns)
            {
                ShippingOrderAssign dtl = new ShippingOrderAssign();
                dtl.GenerateId();
                // The next AssignId is "D" plus one more than the largest numeric suffix already
                // on the order. It is worked out again on every pass because each new assignment
                // is added to the list below. Existing D1 and D3 give D4, then D5. Every existing
                // AssignId must be "D" followed by digits, or int.Parse throws.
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
                // A blank LPN is stored as "*" and is compared as "*" in the on-hand match.
                dtl.Lpn = asn.Lpn.IsNullOrEmpty()?"*":asn.Lpn;
                var onhand = onhands.FirstOrDefault(q => q.ItemId == dtl.ItemId  && q.ItemExtProp == rtSoDtl.ItemExtProp 
                 && q.WarehouseId == so.ShippingWareHouseId && q.StorageLocationId == dtl.SourceStorageLocationId && q.Lpn == dtl.Lpn 
                 && q.LotCode == rtSoDtl.LotCode && q.StorerCode == so.ShipperCode && q.ProjectNo == rtSoDtl.ProjectNo && q.TaskNo == rtSoDtl.TaskNo 
                 && q.State == OnhandState.Available);
                // Each LPN needs an Available on-hand row that matches item, ext prop, warehouse,
                // location, LPN, lot, storer, project and task.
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

                var lot = RF.GetById<Lot>(onhand.LotId);
                // Lot attributes take precedence. The item's values are used when the lot or its
                // attribute is null.
                dtl.FEvtatroYxqx = lot?.LotAtt11 ?? soDetail?.Item?.FEvtatroYxqx;
                dtl.FEvtatroZczh1 = lot?.LotAtt06 ?? soDetail?.Item?.FEvtatroZczh1;
                so.ShippingOrderAssignList.Add(dtl);
                RepositoryFactory.Save(dtl);
            }
        }

        public virtual void AuditShippingOrderData(List<double> soIds)
        {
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
            bool isHasData = false;

            var query = Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && (int)y.OrderType == 100 && x.OrderState != ShippingOrderState.Cancel);
            // When a list is empty, no condition on that field is added.
            if (orderNos.Any())
                query.Where(p => orderNos.Contains(p.OrderNo));
            if (orderLineNos.Any())
                query.Where(p => orderLineNos.Contains(p.OrderLineNo));

            var list = query.ToList();
            if (list.Any())
                isHasData = true;

            return isHasData;
        }

        public List<string> GetCheckOrderNoData(string orderNo, List<string> orderLineNos)
        {
            // 查询当前单号订单行号
            var query = Query<ShippingOrderDetail>().Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && (int)y.OrderType == 100 && x.OrderState != ShippingOrderState.Cancel);
            query.Where(p => orderNo==p.OrderNo);
            if (orderLineNos.Any())
                query.Where(p => orderLineNos.Contains(p.OrderLineNo));

            var list = query.ToList();
            var selOrderLineNo = list.Select(TempN => TempN.OrderLineNo).ToList();
            // Returns the requested line numbers that have no non-cancelled line under orderNo.
            // Requesting 1, 2 and 3 when 1 and 3 exist gives ["2"].
            var noOrderList = orderLineNos.Except(selOrderLineNo).ToList();
            return noOrderList;
        }

        public List<SoAssignData> GetSoAssignDatas(double shippingOrderId)
        {
            List<SoAssignData> rst = new List<SoAssignData>();
            var assigns = this.Query<ShippingOrderAssign>().Where(p => p.ShippingOrderId == shippingOrderId).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var a in assigns)
            {
                // Several *Id fields of the result carry names or codes rather than ids. Missing
                // dates become DateTime.MinValue.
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

        public bool CheckHasSoByOrderNo(string orderNo, List<string> orderLineNos)
        {
           // An empty orderLineNos always gives false.
           return this.Query<ShippingOrderDetail>().Where(p => p.ShippingOrder.OrderType == OrderType.ReturnShipment && p.OrderState != ShippingOrderState.Cancel && p.OrderNo == orderNo && orderLineNos.Contains(p.OrderLineNo)).Count()>0;
        }

        public virtual List<SoData> GetSoDatas(List<string> soNos)
        {
            var soList = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrders(soNos, new EagerLoadOptions().LoadWithViewProperty());
            List<SoData> soDatas = new List<SoData>();
            // Resource names are loaded in one query. Orders without a work-order resource get "".
            var resouceIds = soList.Select(t => t.WorkOrder?.ResourceId).Where(t => t != null).Distinct();
            var resouces = Query<WipResource>().Where(t => resouceIds.Contains(t.Id)).Select(t => new { Id = t.Id, Name = t.Name }).ToList();
            soList.ForEach(so =>
            {
                var wipResourceName = "";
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

        public string SaveQuickDeliveryData(OutSoParam outSoParam)
        {
            ShippingOrder so = new ShippingOrder();
            so.GenerateId();
            so.OrderType = outSoParam.OrderType;
            so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
            so.TransactionId = outSoParam.TransactionId;
            so.DeliveryDate = DateTime.Now;
            so.IsPartShipping = false;
            so.SupplierId = outSoParam.SupplierId;
            so.CustomerId = outSoParam.CustomerId;
            so.ShippingWareHouseId = outSoParam.WarehouseId;
            so.PriorityType = PriorityType.Unknown;
            so.EnterpriseId = outSoParam.EnterpriseId;
            so.IsRelease = true;
            so.ReleaseDate = DateTime.Now;
            so.ReleaserId = AppRuntime.IdentityId;
            so.OrderState = ShippingOrderState.Delivery;
            // The quick-delivery order is created already released and in Delivery state. It is
            // saved before its details and assignments.
            RepositoryFactory.Save(so);

            // The dictionary is keyed by item id and holds the first detail created for that item.
            // If two parameter lines share an item, both details are saved, but every assignment
            // for that item points at the first one. Lines of 10 and 5 for item 7 give two details
            // and two assignments, and both assignments refer to the first detail.
            Dictionary<double, ShippingOrderDetail> soDetaiDict = CreatShippingOrderDetailData(so, outSoParam);
            List<double> itemIds = outSoParam.OutSoDtlParams.Select(x => x.ItemId).Distinct().ToList();
            List<double> locationIds = outSoParam.OutSoDtlParams.Select(x => x.ReceiveStorageLocationId).Distinct().ToList();
            List<string> lpns = outSoParam.OutSoDtlParams.Select(x => x.Lpn).Distinct().ToList();
            List<string> lots = outSoParam.OutSoDtlParams.Select(x => x.Lot).Distinct().ToList();
            var onhands = AppRuntime.Service.Resolve<InvOnhandController>().GetLotLpnOnhands(p =>
            {
                p.Where(x => itemIds.Contains(x.ItemId) && locationIds.Contains(x.StorageLocationId) && lpns.Contains(x.Lpn) 
                            && lots.Contains(x.LotCode)&& x.ProjectNo == outSoParam.ProjectNo && x.TaskNo == outSoParam.TaskNo && x.StorerCode == outSoParam.ShipperCode);
            });
            // For each item, ext prop, location, LPN and lot, the summed AvailableQty of the
            // matching on-hand rows must cover the summed ActualQty. Available 40 + 20 = 60
            // against requested 50 + 15 = 65 throws.
            outSoParam.OutSoDtlParams.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.ReceiveStorageLocationId, p.Lpn, p.Lot }).ForEach(f => {
                var assignQty = onhands.Where(p => p.ItemId == f.Key.ItemId && p.ItemExtProp == f.Key.ItemExtProp && p.StorageLocationId == f.Key.ReceiveStorageLocationId && p.Lpn == f.Key.Lpn && p.LotCode == f.Key.Lot).Sum(p => p.AvailableQty);
                if (assignQty < f.Sum(p => p.ActualQty))
                    throw new ValidationException("查询库存可用数不足!".L10N());
            });
            CreateShippingOrderAssignData(so, outSoParam, onhands, soDetaiDict);
            // The order is saved again after the assignments are added to it.
            RepositoryFactory.Save(so);
            return so.No;
        }

        private void CreateShippingOrderAssignData(ShippingOrder so, OutSoParam outSoParam, EntityList<LotLpnOnhand> onhands, Dictionary<double, ShippingOrderDetail> soDtlDict)
        {
            var lots = outSoParam.OutSoDtlParams.Select(p => p.Lot).Distinct().ToList();
            var lotList = AppRuntime.Service.Resolve<LotController>().GetLot(lots);
            var lotDict = lotList.ToDictionary(x => x.Code);
            // Numbering follows the same rule as on the return path and continues after the
            // highest existing suffix. A new order with no assignments starts at D1, because the
            // counter goes up before it is used.
            int maxAssignId = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            outSoParam.OutSoDtlParams.ForEach(p =>
            {
                maxAssignId++;
                ShippingOrderAssign dtl = new ShippingOrderAssign();
                dtl.GenerateId();
                if (!lotDict.ContainsKey(p.Lot) || lotDict[p.Lot] == null)
                {
                    throw new ValidationException("找不到批次!".L10N());
                }
                dtl.AssignId = "D" + maxAssignId.ToString().Trim();
                dtl.AssignDate = DateTime.Now;
                dtl.AssignerId = AppRuntime.IdentityId;
                dtl.AssignQty = p.ActualQty;
                dtl.IsConfirm = true;
                dtl.IsManual = true;
                dtl.IsPicking = true;
                dtl.ItemId = p.ItemId;
                if (soDtlDict[dtl.ItemId] == null)
                {
                    throw new ValidationException("找不到发运单分配明细!".L10N());
                }
                dtl.LotId = lotDict[p.Lot].Id;
                dtl.SourceStorageLocationId = p.ReceiveStorageLocationId;
                dtl.Lpn = p.Lpn.IsNullOrEmpty()?"*":p.Lpn;
                // A blank shipper, project or task is compared as "*" when looking for the on-hand
                // row, and only rows in Normal state match.
                var storerCode = outSoParam.ShipperCode.IsNullOrEmpty() ? "*" : outSoParam.ShipperCode;
                var projectNo = outSoParam.ProjectNo.IsNullOrEmpty() ? "*" : outSoParam.ProjectNo;
                var taskNo = outSoParam.TaskNo.IsNullOrEmpty() ? "*" : outSoParam.TaskNo;
                var onhand =
                    onhands.FirstOrDefault(q => q.ItemId == dtl.ItemId && q.WarehouseId == so.ShippingWareHouseId
                        && q.StorageLocationId == dtl.SourceStorageLocationId && q.Lpn == dtl.Lpn && q.LotId == dtl.LotId
                        && q.StorerCode == storerCode && q.ProjectNo == projectNo && q.TaskNo == taskNo && q.State == OnhandState.Normal);
                if (onhand == null)
                    throw new ValidationException("没有可用的库存!".L10N());
                dtl.LotLpnOnhandId = onhand.Id;
                dtl.PickerId = AppRuntime.IdentityId;
                dtl.PickingDate = DateTime.Now;
                dtl.PickingLotId = dtl.LotId;
                dtl.PickingLotLpnOnhandId = onhand.Id;
                dtl.PickingLpn = dtl.Lpn;
                dtl.PickingStorageLocationId = dtl.SourceStorageLocationId;
                dtl.PickingQty = p.ActualQty;
                dtl.ShipperId = AppRuntime.IdentityId;
                dtl.ShippingDate = DateTime.Now;
                dtl.TargetLpn = dtl.Lpn;
                dtl.TargetStorageLocationId = dtl.SourceStorageLocationId;
                dtl.ShippingOrderDetailId = soDtlDict[dtl.ItemId].Id;
                dtl.ShippingOrderId = so.Id;
                dtl.ItemExtPropName = p.ItemExtPropName;
                dtl.ItemExtProp = p.ItemExtProp;
                var lot = onhand.Lot;
                // Lot attributes take precedence. The item's values are used when the lot or its
                // attribute is null.
                dtl.FEvtatroYxqx = lot?.LotAtt11 ?? soDtlDict[dtl.ItemId]?.Item?.FEvtatroYxqx;
                dtl.FEvtatroZczh1 = lot?.LotAtt06 ?? soDtlDict[dtl.ItemId]?.Item?.FEvtatroZczh1;
                so.ShippingOrderAssignList.Add(dtl);
                RepositoryFactory.Save(dtl);
            });
            EntityList<ShippingOrder> soList = new EntityList<ShippingOrder>() { so };
            string picker = AppRuntime.Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            List<double> shippingOrderDetailIdList = so.ShippingOrderDetailList.Select(p => p.Id).ToList();
            // Confirmation tasks are created for all details and then marked finished straight
            // away.
            List<TaskCollectData> tasks = AppRuntime.Service.Resolve<ShippingOrderController>().CreateConfirmTask(soList, shippingOrderDetailIdList, picker);
            //分配成功时将要生成的任务改成已经完成
            AppRuntime.Service.Resolve<TaskController>().CreateAutoFinishTask(tasks);
            //发运扣减账本
            bool isUpdateFlag = false;
            List<InvCollectData> invCollectDataList = new List<InvCollectData>();
            soList.ForEach(p =>
            {
                p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).ForEach(q =>
                {
                    // Only work-order orders call DeliverOverOnhandData. Its result is passed into
                    // each assignment's deduction record.
                    if (p.OrderType == OrderType.OutSOByWorkOrder)
                        isUpdateFlag = AppRuntime.Service.Resolve<ShippingOrderController>().DeliverOverOnhandData(p, q, true);
                    //先出该明细扫描的物料数据，然后发运该发运单下未分配的物料
                    p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id).ForEach(_ =>
                    {
                        invCollectDataList.Add(AppRuntime.Service.Resolve<ShippingOrderController>().DeliverInvTransactionBySolderPaste(p,q, _, picker,isUpdateFlag));
                    });
                });
            });
            
            // Inventory is deducted in one call for all collected records.
            AppRuntime.Service.Resolve<ShippmentTransactionController>().DeductInvTransaction(invCollectDataList);
        }

        private Dictionary<double, ShippingOrderDetail> CreatShippingOrderDetailData(ShippingOrder so, OutSoParam outSoParam)
        {
            Dictionary<double, ShippingOrderDetail> soDetaiDict = new Dictionary<double, ShippingOrderDetail>();
            outSoParam.OutSoDtlParams.ForEach(p =>
            {
                ShippingOrderDetail dtl = new ShippingOrderDetail();
                dtl.GenerateId();
                // Every detail gets line number "1". All quantities equal ActualQty, the state is
                // Delivery, and the shipping date is now.
                dtl.LineNo = 1.ToString();
                dtl.AssignQty = p.ActualQty;
                dtl.ExpectQty = p.ActualQty;
                dtl.ItemId = p.ItemId;
                dtl.OrderState = ShippingOrderState.Delivery;
                dtl.PickingQty = p.ActualQty;
                dtl.ShippingOrderId = so.Id;
                dtl.ShippingQty = p.ActualQty;
                dtl.ItemExtProp = p.ItemExtProp;
                dtl.ItemExtPropName = p.ItemExtPropName;
                dtl.AsnNo = p.AsnNo;
                dtl.AsnDtlLineNo = p.AsnDtlLineNo;
                dtl.ShippingDate = DateTime.Now;
                dtl.ShipperId = AppRuntime.IdentityId;
                //根据规则取得默认的
                AssignRule assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(dtl.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                if (assignRule == null)
                    throw new ValidationException("未配置默认分配规则".L10N());
                dtl.AssignRuleId = assignRule.Id;
                TurnOverRule turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(dtl.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                if (turnOverRule == null)
                    throw new ValidationException("未配置默认周转规则".L10N());
                dtl.TurnOverRuleId = turnOverRule.Id;
                // Only the first detail per item goes into the dictionary. Later lines for the
                // same item still get their own saved detail.
                if(!soDetaiDict.ContainsKey(p.ItemId))
                    soDetaiDict.Add(p.ItemId, dtl);
                so.ShippingOrderDetailList.Add(dtl);
                RepositoryFactory.Save(dtl);
            });
            return soDetaiDict;
        }

        public virtual void UpdateSoRecive(List<UpdateSoReciveData> updateSos)
        {
            if (updateSos != null && updateSos.Count > 0)
            {
                // Rows are grouped so each order, line and label is updated once. Groups without
                // SoNo or LineNo are skipped.
                updateSos.GroupBy(p => new { p.SoNo, p.LineNo, p.LabelNo }).ForEach(p =>
                {
                    if (p.Key.SoNo.IsNotEmpty() && p.Key.LineNo.IsNotEmpty())
                        AppRuntime.Service.Resolve<ShippingOrderService>().UpdateSoDtlRecive(p.Key.SoNo, p.Key.LineNo, p.Key.LabelNo);
                });
            }
        }

        public virtual string GetTransactionByShippingSn(string sn)
        {
            var shippingOrderSn = Query<ShippingOrderSn>().Where(o => o.SN == sn).FirstOrDefault();
            // The SN must exist and have an order with a transaction, or this dereferences null.
            return shippingOrderSn.ShippingOrder.Transaction.Code;
        }
        public virtual decimal GetLotAssignQty(double itemId, string lot)
        {
            // Sums all assignments for the item and lot code, in any state. Returns 0 when there
            // are none.
            var qty = Query<ShippingOrderAssign>().Select(p => p.AssignQty).Where(p => p.ItemId == itemId && p.Lot.Code == lot).ToList<decimal>();
            return qty.Sum();
        }

        /// <summary>
        /// 运输需求计划中创建发运指示
        /// </summary>
        /// <param name="soParams"></param>
        /// <returns></returns>
        public virtual List<double> CreateSoByShippingNoticePlan(List<SoParam> soParams)
        {
            var customerCodes = soParams.Where(p => !p.StorerCode.IsNullOrEmpty()).Select(p => p.StorerCode).Distinct().ToList();
            var customers = AppRuntime.Service.Resolve<CustomerController>().GetCustomers(customerCodes);
            Dictionary<string, Customer> customerDicts = new Dictionary<string, Customer>();
            if (customers.Count > 0)
                customerDicts = customers.ToDictionary(p => p.Code, p => p);

            var trans = AppRuntime.Service.Resolve<TransactionController>();

            var itemIds = new List<double>();
            var lotCodes = new List<string>();
            soParams.ForEach(p =>
            {
                itemIds.AddRange(p.SoRequireDtlParams.Select(q => q.ItemId).Distinct().ToList());
                lotCodes.AddRange(p.SoRequireDtlParams.Select(q => q.LotCode).Distinct().ToList());
            });

            itemIds = itemIds.Distinct().ToList();
            var itemDicts = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id, p => p);

            var lots = AppRuntime.Service.Resolve<LotController>().GetLot(lotCodes);
            var lotDict = lots.ToDictionary(p => p.Code, p => p);

            EntityList<ShippingOrder> soList = new EntityList<ShippingOrder>();
            EntityList<ShippingOrderRequireDetail> requireDtlList = new EntityList<ShippingOrderRequireDetail>();


            foreach (var soParam in soParams)
            {
                double tmpTransId = 0;
                var tmpOrderType = (OrderType)soParam.OrderType;

                // Every notice-plan order needs an explicit transaction id, whatever its type.
                if (soParam.TransactionId == null)
                    throw new ValidationException("单据小类未维护".L10N());
                tmpTransId = soParam.TransactionId.Value;
                var wipResource = RF.GetById<WipResource>(soParam.ResourceId);
                double? sourceId = wipResource?.SourceId;

                ShippingOrder so = new ShippingOrder();
                so.GenerateId();
                so.OrderType = tmpOrderType;
                so.No = AppRuntime.Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
                so.TransactionId = tmpTransId;
                so.DeliveryDate = soParam.DeliveryDate;
                // MarkVal 0 means partial shipping. A null MarkVal gives IsPartShipping false and
                // leaves so.MarkVal unset, because the block below runs only when MarkVal has a
                // value.
                so.IsPartShipping = soParam.MarkVal == 0;
                so.SupplierId = soParam.SupplierId;
                so.CustomerId = soParam.CustomerId;
                // Notice-plan orders are created already Audited and released by the current user.
                so.OrderState = ShippingOrderState.Audited;
                so.IsRelease = true;
                so.ReleaseDate = DateTime.Now;
                so.ReleaserId = AppRuntime.IdentityId;
                so.ShippingWareHouseId = soParam.WarehouseId;
                so.EnterpriseId = sourceId;
                so.ShipperCode = soParam.StorerCode.IsNotEmpty() ? soParam.StorerCode : "*";
                so.SourceNo = soParam.WorkNo;
                so.SalesDepartment =  soParam.SalesDepartment;
                if (soParam.StorerCode.IsNotEmpty() && customerDicts.ContainsKey(soParam.StorerCode))
                {
                    so.ShipperName = customerDicts[soParam.StorerCode]?.Name;
                }
                else
                {
                    so.ShipperName = "*";
                }
                so.WorkOrderId = soParam.WorkOrderId;
                so.ItemManagerName = soParam.ItemManagerName;
                so.Remark = soParam.Remark;
                // Angle brackets become parentheses in these four fields. Each field must be
                // non-null, or Replace throws.
                so.Address = soParam.Address.Replace("<", "(").Replace(">", ")");
                so.CollectCompany = soParam.CollectCompany.Replace("<", "(").Replace(">", ")");
                so.ContactsNumber = soParam.ContactNumber.Replace("<", "(").Replace(">", ")");
                so.Connecter = soParam.Connecter.Replace("<", "(").Replace(">", ")");
                so.PickUpRemark = soParam.PickUpRemark;
                so.PickUpNumber = soParam.PickUpNumber;
                so.SourceType = SourceType.ShippingNotice;
                // This overwrites the SourceNo taken from WorkNo above, so notice-plan orders
                // store the sale order number.
                so.SourceNo = soParam.SaleOrderNo;
                so.SourceKey = soParam.ErpKey;
                if (soParam.MarkVal.HasValue)
                    so.MarkVal = soParam.MarkVal == 0 ? MarkVal.Partial : MarkVal.Complete;
                so.PackingRequireBillNo = soParam.PackingRequireBillNo;
                soList.Add(so);
                var reqDtglist = soParam.SoRequireDtlParams;

                // As in CreateSoByDeliveryPlan, each flag starts from the full list, so the last
                // flag that is set decides which lines are kept.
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


                int lineNo = 1;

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
                    requireDtlList.Add(dtl);
                    lineNo++;
                    // The requirement id is written back on the parameter line so that
                    // CreateShippingNoticePlanSoDtl can find its requirement. Here requireDtlList
                    // holds the requirements of every order, not only this one.
                    reqDtl.CreateRequireId = dtl.Id;
                });

                CreateShippingNoticePlanSoDtl(so
                     , requireDtlList
                     , reqDtglist
                     , itemDicts
                     , lotDict
                     , soParam);
            }

            RepositoryFactory.Save(soList);
            RepositoryFactory.Save(requireDtlList);
            // Packing link rows are created after orders and requirements are saved, one per bill
            // and detail.
            GreatePackingDeliveryDetails(soList);
            var ids = soList.Select(t => t.Id).ToList();
            return ids;
        }

        public virtual void GreatePackingDeliveryDetails(EntityList<ShippingOrder> soList)
        {
            EntityList<PackingDeliveryDetail> packingDeliveryDetails = new EntityList<PackingDeliveryDetail>();
            var billNos = soList.Where(p => p.PackingRequireBillNo!= null && p.PackingRequireBillNo != "").Select(p=>p.PackingRequireBillNo).Distinct().ToList();
            soList.Where(p => p.PackingRequireBillNo != null && p.PackingRequireBillNo != "").ForEach(so =>
            {
                
                // PackingRequireBillNo may list several bill numbers separated by commas. One link
                // row is created per bill and detail, so 2 bills and 3 details give 6 rows.
                var billNo = so.PackingRequireBillNo.Split(',').ToList();
                var packingRequireBills = Query<PackingRequireBill>().Where(p=>billNo.Contains(p.No)).ToList();
                packingRequireBills.ForEach(t =>
                {
                    foreach(var o in so.ShippingOrderDetailList)
                    {
                        PackingDeliveryDetail packingDeliveryDetail = new PackingDeliveryDetail();
                        packingDeliveryDetail.ShippingOrderId = so.Id;
                        packingDeliveryDetail.ShippingOrderDetailId = o.Id;
                        packingDeliveryDetail.PackingRequireBillId = t.Id;
                        packingDeliveryDetails.Add(packingDeliveryDetail);
                    }
                });
            });
            RepositoryFactory.Save(packingDeliveryDetails);
        }
        private void CreateShippingNoticePlanSoDtl(ShippingOrder so
          , EntityList<ShippingOrderRequireDetail> requireDtlList
          , List<SoRequireDtlParam> soRequireDtls
          , Dictionary<double, Item> itemDicts
          , Dictionary<string, Lot> lotDict
          , SoParam soParam)
        {
            // Functions are keyed by the order type's enum name, and the match below uses the same
            // string.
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
                if(p.DeliveryType != null)
                {
                    soDetail.DeliveryType = (DeliveryType?)p.DeliveryType;
                    // The sale-out config is read only for Normal delivery. IsCheckSn becomes true
                    // only when the configured value is Check. Other delivery types leave
                    // IsCheckSn untouched.
                    if(soDetail.DeliveryType == DeliveryType.Normal)
                    {
                        var configValue = CYVIVO.Common.Configs.ConfigService.GetConfig<SaleOutSORuleValue>(new SaleOutSORuleConfig());
                        SaleOutEnum boxUnitValue = configValue.SaleOutEnum.Value;
                        soDetail.IsCheckSn = boxUnitValue == SaleOutEnum.Check ? true : false;
                    }
                }
                var fun = fucns.FirstOrDefault(f => f.Code == so.OrderType.ToString());
                // For order types whose function has IsOqc set, details start out as Inspected.
                if(fun != null && fun.IsOqc == true)
                {
                    soDetail.QuaInspectionState = QuaInspectionState.Inspected;
                }
                soDetail.SourceErpWarehouseId = p.ErpWarehouseId;
                soDetail.ProductType = (CYVIVO.ShipPlan.DeliveryPlans.ProductType)p.ProductType;
                so.ShippingOrderDetailList.Add(soDetail);
                // Links the requirement created for this parameter line to its detail. The link is
                // stored when requireDtlList is saved after the loop.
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
            if (soDatas.Count <= 0)
                return;
            List<string> soNos = soDatas.Select(s => s.SoNo).Distinct().ToList();
            // Orders are matched by transaction name, not code, so renaming that transaction
            // removes its orders from this step. Orders without a work order are skipped below.
            EntityList<ShippingOrder> sos = Query<ShippingOrder>().Join<Transaction>((a,b)=>a.TransactionId==b.Id).Where<Transaction>((a,b)=>b.Name== "普通生产补料"&&soNos.Contains(a.No)).ToList();
            foreach(ShippingOrder so in sos)
            {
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

                    // The supply-bill message is sent before the receive message for the same
                    // order.
                    AppRuntime.Service.Resolve<CYVIVO.DataSync.DataSyncPush.DataSyncPushController>().SendDataSyncPushMsg(supplyBillMsg);
                    AppRuntime.Service.Resolve<CYVIVO.DataSync.DataSyncPush.DataSyncPushController>().SendDataSyncPushMsg(supplyBillReceiveMsg);
                }
            }
        }

        /// <summary>
        /// 验证运输需求计划是否可以生成 发运指示 单 用于指示队列表创建有效性判断
        /// </summary>
        /// <param name="shipPlanIds"></param>
        /// <returns></returns>
        public virtual bool ValidationShippingOrderNoticePlanState(List<double> shipPlanIds)
        {
            var states = new List<ShippingOrderState?> { null,ShippingOrderState.Cancel,ShippingOrderState.Delivery };
            // Returns true only when none of the plans has a state other than null, Cancel or
            // Delivery. An empty list gives true. Plans in [Cancel, Audited] give false.
            return Query<ShippingOrderNoticePlan>().Where(p => shipPlanIds.Contains(p.Id) && !states.Contains(p.OrderState)).Count() <= 0;
        }

        /// <summary>
        /// Splits a serial-number label. Each dictionary entry becomes a new label that copies the
        /// original's order, assignment and state fields, with the entry key as SN and the entry
        /// value as Qty.
        /// </summary>
        public virtual void SplitShippingOrderSn(string sn, Dictionary<string, decimal> dicSplitData)
        {
            // The newest record for the SN is used. An unknown SN makes the method do nothing.
            var shippingOrderSn = Query<ShippingOrderSn>().Where(p => p.SN == sn).OrderByDescending(p => p.CreateDate).FirstOrDefault(); ;
            if (shippingOrderSn != null)
            {
                EntityList<ShippingOrderSn> newSns = new EntityList<ShippingOrderSn>();
                dicSplitData.ToList().ForEach(p =>
                {
                    ShippingOrderSn newSn = new ShippingOrderSn
                    {
                        LineNo = shippingOrderSn.LineNo,
                        AssignId = shippingOrderSn.AssignId,
                        SN = p.Key,
                        Qty = p.Value,
                        ShippingOrderId = shippingOrderSn.ShippingOrderId,
                        SourceType = shippingOrderSn.SourceType,
                        ItemId = shippingOrderSn.ItemId,
                        ShippingOrderDetailId = shippingOrderSn.ShippingOrderDetailId,
                        IsShipment = shippingOrderSn.IsShipment,
                        ShipperId = shippingOrderSn.ShipperId,
                        ShippingDate = shippingOrderSn.ShippingDate,
                        IsReceive = shippingOrderSn.IsReceive,
                        ProduceLot = shippingOrderSn.ProduceLot,
                        IsDeliveryPacking = shippingOrderSn.IsDeliveryPacking,
                        IsCollect = shippingOrderSn.IsCollect,
                        RePackingNo = shippingOrderSn.RePackingNo
                    };
                    newSns.Add(newSn);
                    // Each split quantity is taken off the original label. An original of 100
                    // split into {A: 30, B: 50} keeps 20. Splits totalling 100 or more throw
                    // below, before anything is saved.
                    shippingOrderSn.Qty = shippingOrderSn.Qty - p.Value;
                });
                if (shippingOrderSn.Qty <= 0)
                    throw new ValidationException("发运单序列号原标签【{0}】数量不允许减少至0".L10nFormat(sn));
                RepositoryFactory.Save(shippingOrderSn);
                if (newSns != null)
                    AppRuntime.Service.Resolve<CommonController>().BatchInsertSave(newSns, true);
            }
        }
        public virtual bool ValidateShippingOrderSnHasBox(string sn)
        {
            var shippingOrderSn = Query<ShippingOrderSn>().Where(p => p.SN == sn).OrderByDescending(p => p.CreateDate).FirstOrDefault();
            if (shippingOrderSn != null && shippingOrderSn.IsDeliveryPacking == true)
                return true;
            else
                return false;
        }

        public virtual List<SoDetailData> GetSoDetailByIds(List<double> ids)
        {
            List<SoDetailData> data = new List<SoDetailData>();
            // Ids are queried in chunks of 1000, and the results are appended to one list.
            DataProcessEx.SplitDataExecute(ids, tempIds =>
            {
                var query = Query<ShippingOrderDetail>().Where(t => tempIds.Contains(t.Id));
                            
                var res = query.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
                var soIds = res.Select(t => t.ShippingOrderId).Distinct();
                var packingDeliveryDetails = Query<CYVIVO.WMS.Shipment.Packings.DeliveryReItemList>().Where(t => soIds.Contains(t.ShippingOrderId)).ToList();
                var shippingOrderSns = Query<ShippingOrderSn>().Where(t => tempIds.Contains(t.ShippingOrderDetailId)).Where(t => !t.IsShipment).ToList();
                res.ForEach(dtl =>
                {
                    var shippingOrderDtlSns = shippingOrderSns.Where(t => t.ShippingOrderDetailId == dtl.Id).ToList();
                    var rePackingNo = string.Empty;
                    // Every detail's order must have a MarkVal, because .Value throws on null.
                    var markVal = (int)dtl.ShippingOrder.MarkVal.Value;
                    decimal? rePackingNum = null;
                    // PickingQty counts every unshipped SN of the line. RePackingNum counts only
                    // the SNs already packed, and RePackingNo comes from the first packed SN.
                    var packedSns = shippingOrderDtlSns.Where(t => t.IsDeliveryPacking).ToList();
                    if (packedSns.Any())
                    {
                        rePackingNo = packedSns[0].RePackingNo;
                        rePackingNum = packedSns.Sum(t => t.Qty);
                    }
                    var item = new SoDetailData()
                    {
                        Id = dtl.Id,
                        ShippingOrderNo = dtl.ShippingOrderNo,
                        ShippingOrderId = dtl.ShippingOrderId,
                        OrderNo = dtl.OrderNo,
                        SoDetailId = dtl.Id,
                        SoDetailLineNo = dtl.LineNo,
                        MarkVal = markVal,
                        ItemId = dtl.ItemId,
                        ItemCode = dtl.ItemCode,
                        ItemName = dtl.ItemName,
                        ItemManagerName = dtl.ItemManagerName,
                        ItemSpec = dtl.ItemSpecificationModel,
                        ItemEnableExtendProperty = dtl.ItemEnableExtendProperty,
                        ItemExtProp = dtl.ItemExtProp,
                        ItemExtPropName = dtl.ItemExtPropName,
                        ItemUnitName = dtl.ItemUnitName,
                        ShippingQty = dtl.ShippingQty,
                        PickingQty = shippingOrderDtlSns.Sum(t => t.Qty),
                        ShippingDate = dtl.ShippingDate,
                        Customer = dtl.CustName,
                        ProdDept = dtl.EnterpriseName,
                        CreateByName = dtl.CreateByName,
                        CreateDate = dtl.CreateDate,
                        UpdateByName = dtl.UpdateByName,
                        UpdateDate = dtl.UpdateDate,
                        RePackingNo = rePackingNo,
                        RePackingNum = rePackingNum
                    };
                    data.Add(item);
                });
            }, 1000);
            return data;
        }

        public void DeliverShippingOrderDetail(List<double> ids, int type, bool flag)
        {
            ShippingOrderController controller = AppRuntime.Service.Resolve<ShippingOrderController>();
            controller.DeliverShippingOrderDetail(ids, type, flag);
        }

        public void DeliverShippingOrder(List<double> ids, int type)
        {
            ShippingOrderController controller = AppRuntime.Service.Resolve<ShippingOrderController>();
            // Always passes true as the third argument.
            controller.DeliverShippingOrder(ids, type, true);
        }
      
        public virtual void CreateWorkFeedSo(List<SoParam> soParams)
        {
            var ruleController = AppRuntime.Service.Resolve<RuleController>();
            // Both rules are looked up by a fixed name and must exist, or .Id throws. Every
            // parameter must also carry a TransactionId.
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
                // The id must be generated before the details are built, because each detail
                // copies so.Id.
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
                // Line numbers run from 1 to n in parameter order.
                for (int i = 0; i < shippingOrderDetails.Count(); i++)
                {
                    shippingOrderDetails[i].LineNo = (i + 1).ToString();
                }
                soDtlList.AddRange(shippingOrderDetails);
                RepositoryFactory.Save(so);
                RepositoryFactory.Save(soDtlList);
               
                ids.Add(so.Id);
            }
            // All new orders are audited in one call, after each order and its details have been
            // saved.
            AppRuntime.Service.Resolve<ShippingOrderService>().AuditShippingOrder(ids);
        }

        public virtual ReceiveLabelInfo GetBLReceiveLabelInfo(string sn)
        {
            var soSn = Query<ShippingOrderSn>().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
                .Join<ShippingOrder, Transaction>((c, d) => c.TransactionId == d.Id)
                .Where<ShippingOrder, Transaction>((a, b, c) => a.SN == sn && a.IsReceive != true && a.IsShipment == true && c.Name == "普通生产补料").FirstOrDefault();
            // Only shipped, not yet received SNs of the named transaction are returned. Otherwise
            // the result is null.
            if (soSn == null)
                return null;

            var dtl = soSn.ShippingOrder;
            var elo = soSn.ShippingOrderDetail;
            // The assignment is found by AssignId within the SN's own order.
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
            var soAssigns = Query<ShippingOrderAssign>().Where(p => p.ShippingOrderId == so.Id).ToList<ShippingOrderAssign>();
            // Index numbers the SNs from 1 in query order. Qty, StayQty and ShipQty all carry the
            // SN quantity.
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
            var workOrderIds = woIds.Select(p => (double?)p).ToList();
            var sos = Query<ShippingOrderAssign>().Join<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id && workOrderIds.Contains(b.WorkOrderId) && b.WorkOrderId != null)
            .Join<ShippingOrder, Transaction>((c, d) => c.TransactionId == d.Id && (d.Name == "普通生产领料" || d.Name == "普通生产补料"))
            .Where((s) => s.ItemId == itemId && s.Lot.LotAtt04 == productLot)
            .ToList();
            // Work orders with no matching assignment are missing from the result rather than
            // mapped to 0. A null ShippingQty counts as 0.
            return sos.GroupBy(p => p.ShippingOrder.WorkOrderId.Value)
                .Select(g=>new {Key = g.Key,Sum = g.Sum(x=>x.ShippingQty.GetValueOrDefault())})
                .ToDictionary(k=>k.Key,v=>v.Sum);
        }

        public Dictionary<string, string> GetTop1ShippingOrderNoBySn(List<string> sn)
        {
            var j = Query<ShippingOrderSn>().OrderByDescending(t => t.CreateDate).Where(t => sn.Contains(t.SN))
                .ToList(null, new EagerLoadOptions()
                .LoadWith(ShippingOrderSn.ShippingOrderProperty));
            // Rows are sorted newest first and DistinctBy keeps the first row per SN, so each SN
            // maps to its most recent order number. SNs with no record are missing from the
            // result.
            return j.DistinctBy(t => t.SN).ToDictionary(t => t.SN, t => t.ShippingOrder.No);
        }
    }
}
