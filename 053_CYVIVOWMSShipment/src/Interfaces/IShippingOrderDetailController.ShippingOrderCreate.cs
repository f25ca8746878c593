/*
 * Builds, reads and adjusts shipping orders, which are a header with details, require details,
 * assignments and serial-number rows, for several flows. One flow lists open details with their
 * unassigned remainder. Others create a released return order from ASN return lines, create a
 * quick-delivery order, or create orders from shipping notice plan parameters. The quick-delivery
 * order is already picked and shipped: stock is checked, assignments are written and inventory is
 * deducted in one pass. The remaining methods split serial-number labels and read detail data with
 * repacking totals. Headers get their Id before details reference it, and collaborators are
 * resolved through Service.Resolve and persisted with RepositoryFactory.Save.
 */
using CYVIVO.CSM.Customers;
using CYVIVO.WMS.Shipment.Shipment.Configs;
using CYVIVO.WMS.Shipment.Trans;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CYVIVO.EventMessages.Inspection;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.DataTrace.PushMsg.SupplyBill;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Items;
using CYVIVO.WMS.Inspections;
using CYVIVO.WMS.Shipment.PackingRequireBills;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    using CYVIVO;
    using CYVIVO.Core.Common.Controllers;
    using CYVIVO.Core.Enums;
    using CYVIVO.Domain;
    using CYVIVO.EventMessages;
    using CYVIVO.EventMessages.Shipment;
    using CYVIVO.EventMessages.WMS.Shipment;
    using CYVIVO.EventMessages.WMS.Shipment.Data;
    using CYVIVO.Inventory.Commom;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.Inventory.Task;
    using CYVIVO.Inventory.TransactionProcessing;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.LES;
    using CYVIVO.Resources.Employees;
    using CYVIVO.Warehouses;
    using CYVIVO.WMS.Shipment.PackingRequireBills.Datas;
    using CYVIVO.WMS.Shipment.Packings;
    using CYVIVO.WMS.Shipment.Shipment;
    using System;
    using System.Collections.Generic;
    using System.Linq;
using SourceType = CYVIVO.Inventory.Task.SourceType;

    /// <summary>
    /// 发运单明细控制器
    /// </summary>
    public partial class IShippingOrderDetailController : DomainController, EventMessages.Shipment.IShippingOrder
    {

        /// <summary>
        /// 根据发运单号获取可以装箱的发运单明细
        /// </summary>
        /// <param name="ShippingOrderNos"></param>
        /// <param name="itemIds"></param>
        /// <param name="projectNo"></param>
        /// <param name="taskNo"></param>
        /// <returns></returns>
        public virtual List<EventMessages.Shipment.SoDetailData> GetSoDetailDatas(List<string> ShippingOrderNos, List<double> itemIds,String projectNo, string taskNo)
        {
            // Joins each detail to its header so that the caller's order numbers are matched
            // against the header No, not against any detail field.
            var query = Query<ShippingOrderDetail>()
               .Join<ShippingOrder>((x, y) => x.ShippingOrderId == y.Id && ShippingOrderNos.Contains(y.No));
            // Both an empty string and "*" mean no restriction on project; a null projectNo is not
            // equal to string.Empty, so it falls through to the filter line.
            if (projectNo != string.Empty && projectNo!="*") query.Where(p => p.AppointProject==projectNo);
            // Same rule as the project filter: an empty string or "*" leaves the task number
            // unrestricted.
            if (taskNo != string.Empty && taskNo!="*") query.Where(p => p.AppointTaskNo==taskNo);

            // Only details in Audited, PartAssign or PartPicking state are returned; the
            // eager-load options ask for view properties, which the mapping below reads, such as
            // ShippingOrderNo and ItemCode.
            var dtls = query
               .Where(p => p.OrderState == ShippingOrderState.Audited
               || p.OrderState == ShippingOrderState.PartAssign
               || p.OrderState == ShippingOrderState.PartPicking
               )
               .ToList(null,new EagerLoadOptions().LoadWithViewProperty());
            // With no matching details this list is returned empty and the assignment lookup below
            // is skipped.
            List<EventMessages.Shipment.SoDetailData> rst = new List<EventMessages.Shipment.SoDetailData>();
            if (dtls.Count>0)
            {
                //所有明细的分配明细
                var assigns=Service.Resolve<ShippingOrderService>().GetShippingOrderAssigns(dtls.Select(f=>f.Id).ToList());
                //取发运单的时候将条码带出来
                dtls.ForEach(p => {
                    // ExceptQty is what is still unassigned: ExpectQty minus the AssignQty of
                    // every assignment fetched for this detail. For example, expected 10 with
                    // assignments of 3 and 4 gives 3, and with no assignments Sum yields 0, so 10
                    // is kept. Assignments are fetched once for all detail ids and filtered per
                    // detail in memory.
                    EventMessages.Shipment.SoDetailData d = new EventMessages.Shipment.SoDetailData() { ShippingOrderId=p.ShippingOrderId,
                        IsPartShip=p.IsPartShipping,
                        ShippingOrderNo = p.ShippingOrderNo, 
                        OrderNo = p.OrderNo, 
                        OrderState = (int)p.OrderState, 
                        SoDetailLineNo = p.LineNo, 
                        ItemId = p.ItemId,
                        ItemExtPropName=p.ItemExtPropName,
                        SoDetailId = p.Id,
                        ItemCode = p.ItemCode,
                        ExceptQty = p.ExpectQty - assigns.Where(a => a.ShippingOrderDetailId == p.Id).Sum(a => a.AssignQty),

                    };
                    rst.Add(d);
                });
             }
            return rst;
        }


      

        /// <summary>
        /// 创建发运强制退的ASN的发运单
        /// </summary>
        /// <param name="returnSoParam"></param>
        public virtual List<double> CreateReturnSoByAsn(EventMessages.Shipment.ReturnSoParam returnSoParam)
        {
            // Creates exactly one returnMaterial order. The header is saved first, then one detail
            // plus its assignments per return line, then require details linked to those details
            // by ASN detail id; the returned list always holds that single order id.
            TransactionController transactionController = Service.Resolve<TransactionController>();
            //发货日期
            var deliveryDate = Service.Resolve<ToolController>().GetCurrentTime();
            //拣货到库位
            var pickToLoc = Service.Resolve<WarehouseController>().GetPickToStorageLocation(returnSoParam.WarehouseId);
            //货主
            var customerList = Service.Resolve<CustomerController>().GetCustomers(new List<string>() { returnSoParam.StorerCode });
            // Stays empty when no customer matches the storer code, which makes ShipperName fall
            // back to "*" below; duplicate customer codes would make ToDictionary throw.
            Dictionary<String, Customer> custDict = new Dictionary<String, Customer>();
            if (customerList.Count > 0) custDict = customerList.ToDictionary(p => p.Code, p => p);

            // Item ids and lot codes are de-duplicated so that each lookup runs once for all
            // return lines.
            var itemIds = returnSoParam.ReturnSoDtlDatas.Select(p => p.ItemId).Distinct().ToList();
            var lotCodes= returnSoParam.ReturnSoDtlDatas.Select(p => p.LotCode).Distinct().ToList();
            Dictionary<double, Item> itemDicts = Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id, p => p);
            //传入批次
            EntityList<CYVIVO.Inventory.Commom.Lot> lots = Service.Resolve<LotController>().GetLot(lotCodes);
            // Keyed by lot code; CreateReturnSoDtl indexes this dictionary, so every non-empty
            // LotCode in the return lines must be found by GetLot.
            Dictionary<string, Lot> lotDict = lots.ToDictionary(p => p.Code, p => p);

            ShippingOrder so = new ShippingOrder();
            // The Id is generated up front because details, assignments and require details all
            // store so.Id before or without a reload.
            so.GenerateId();
            so.OrderType = OrderType.returnMaterial;
            // The order number is drawn per order type, here always returnMaterial.
            so.No = Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);

            // Without a default returnMaterial transaction the method throws before the header is
            // saved.
            var transaction = transactionController.GetDefaultTransactions(OrderType.returnMaterial, false);
            if (transaction == null)
            {
                throw new ValidationException(L10N("单据小类未维护"));
            }
            so.TransactionId = transaction.Id;
            // The order is created already Audited and released by the current identity, so it
            // does not pass through a separate approval step.
            so.OrderState = ShippingOrderState.Audited;
            so.IsRelease = true;
            so.ReleaserId = AppRuntime.IdentityId;
            so.ReleaseDate = Service.Resolve<ToolController>().GetCurrentTime();
            so.ShippingWareHouseId = returnSoParam.WarehouseId;
            so.DeliveryDate = deliveryDate;
            so.IsPartShipping = true;
            so.SupplierId = returnSoParam.SupplierId;
            so.CustomerId = returnSoParam.CustomerId;
            // "*" stands for no storer; the same ShipperCode is used in the onhand query and in
            // the per-line onhand match below.
            so.ShipperCode = returnSoParam.StorerCode.IsNotEmpty() ? returnSoParam.StorerCode : "*";
            if (returnSoParam.StorerCode.IsNotEmpty() && custDict.ContainsKey(returnSoParam.StorerCode))
                so.ShipperName = custDict[returnSoParam.StorerCode]?.Name;
            else so.ShipperName = "*";
            so.SourceType = SourceType.WmsScheduler;
            RepositoryFactory.Save(so);

            // Single-element storer filter for the onhand query.
            List<string> list = new List<string>() { so.ShipperCode };
            // Locations and LPNs are gathered across all return lines, so the batch onhand query
            // uses the union of every line's locations and LPNs.
            var locIds= returnSoParam.ReturnSoDtlDatas.SelectMany(p => p.Lpns.Select(t=>t.LocId).Distinct().ToList()).Distinct().ToList();
            var lotLpns = returnSoParam.ReturnSoDtlDatas.SelectMany(p => p.Lpns.Select(t => t.Lpn).Distinct().ToList()).ToList();
            // Only onhand in the OnhandState.合格品 state is considered for the return assignments.
            List<OnhandState> onhandStates = new List<OnhandState>() { OnhandState.合格品 };
            var ProjectNos = returnSoParam.ReturnSoDtlDatas.Select(p => p.ProjectNo).Distinct().ToList();
            var taskNos = returnSoParam.ReturnSoDtlDatas.Select(p => p.TaskNo).Distinct().ToList();
            var extPros = returnSoParam.ReturnSoDtlDatas.Where(p => p.ItemExtProp.IsNotEmpty()).Select(p => p.ItemExtProp).Distinct().ToList();
            // One query covers every return line; each line then picks its own rows out of this
            // list in memory.
            EntityList<LotLpnOnhand> onhandList = Service.Resolve<InvOnhandController>().GetLotLpnOnhandByItemIds(so.ShippingWareHouseId, itemIds, list, locIds, lotLpns, onhandStates, ProjectNos, taskNos, extPros, lotCodes);
            // Maps ASN detail id to the new detail id; when two return lines share an AsnDtlId the
            // first one's detail is kept.
            Dictionary<double, double> dicSoDtlDict = new Dictionary<double, double>();
            // Detail line numbers start at 1 and rise by one per return line in input order.
            int dtlLineNo = 1;
            returnSoParam.ReturnSoDtlDatas.ForEach(p =>
            {

                ShippingOrderDetail soDetail = new ShippingOrderDetail();
                // Fills the detail and can throw a ValidationException when no assign or turnover
                // rule is configured, stopping the whole loop.
                CreateReturnSoDtl(p, so, soDetail, dtlLineNo, itemDicts, lotDict,returnSoParam.ReasonId);
                if (!dicSoDtlDict.ContainsKey(p.AsnDtlId)) dicSoDtlDict.Add(p.AsnDtlId, soDetail.Id);
                so.ShippingOrderDetailList.Add(soDetail);
                dtlLineNo++;
                // The detail is saved before SetSoAssignData is called with it.
                RepositoryFactory.Save(soDetail);
                // Matches item, extension property, lot, storer, project and task only; location
                // and LPN were applied just in the batch query, which used the union over all
                // lines.
                var onhandss = onhandList.Where(t => t.ItemId == p.ItemId && t.ItemExtProp == p.ItemExtProp && t.LotCode == p.LotCode && t.StorerCode == so.ShipperCode && t.ProjectNo == p.ProjectNo && t.TaskNo == p.TaskNo).ToList();
                // If the warehouse has no pick-to location, a null location id is passed on.
                SetSoAssignData(p, soDetail, so, onhandss, pickToLoc?.Id);
            });
            EntityList<ShippingOrderRequireDetail> requireDtlList = new EntityList<ShippingOrderRequireDetail>();
            // Require details are only built when the caller supplied ReqDtlDatas; their line
            // numbers restart at 1.
            if (returnSoParam.ReqDtlDatas.Count > 0)
            {
                int lineNo = 1;
                returnSoParam.ReqDtlDatas.ForEach(reqDtl =>
                {
                    ShippingOrderRequireDetail requireDtl = new ShippingOrderRequireDetail();
                    requireDtl.GenerateId();
                    requireDtl.LineNo = lineNo.ToString();
                    requireDtl.ItemId = reqDtl.ItemId;
                    requireDtl.ShippingOrderId = so.Id;
                    requireDtl.PurchaseOrderDetailId = reqDtl.PoDtlId;
                    requireDtl.RequireQty = reqDtl.ReturnQty;
                    requireDtl.AsnDeliveryDetailId = reqDtl.AsnDeliveryDetailId;
                    requireDtl.ItemExtProp = reqDtl.ItemExtProp;
                    requireDtl.ItemExtPropName = reqDtl.ItemExtPropName;

                    // Every require line's AsnDtlId must belong to one of the return lines above,
                    // otherwise the dictionary indexer throws KeyNotFoundException.
                    requireDtl.ShippingOrderDetailId = dicSoDtlDict[reqDtl.AsnDtlId];
                    requireDtlList.Add(requireDtl);

                    lineNo++;
                });
            }
            // Require details are saved and purchase-order return quantities updated only when at
            // least one require detail exists.
            if(requireDtlList.Any())
            {
                RepositoryFactory.Save(requireDtlList);
                Service.Resolve<ShippingOrderService>().UpdatePoDetailReturnQtyBySoReqDetail(requireDtlList);
            }

            List<double> soIds = new List<double>() { so.Id};
            return soIds;
        }

        /// <summary>
        /// 创建发运单明细
        /// </summary>
        private void CreateReturnSoDtl(EventMessages.Shipment.ReturnSoDtlData p, ShippingOrder so, ShippingOrderDetail soDetail, int dtlLineNo, 
            Dictionary<double, Item> itemDicts, Dictionary<string, Lot> lotDict, double? reasonId)
        {
            // Copies one return line onto a new detail; the return quantity becomes the expected
            // quantity and the state starts at Audited like the header.
            soDetail.GenerateId();
            soDetail.LineNo = dtlLineNo.ToString();
            soDetail.ExpectQty = p.ReturnQty;
            soDetail.ItemId = p.ItemId;
            soDetail.PurchaseOrderDetailId = p.PoDtlId;
            soDetail.PurchaseOrderId = p.PoId;
            soDetail.OrderState = ShippingOrderState.Audited;
            soDetail.ShippingOrderId = so.Id;
            soDetail.SupplierReturnReasonId = reasonId;

            // Rules are looked up by item, the order's warehouse, order type and customer; a
            // missing assign rule raises a ValidationException.
            var assignRuleData = Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
            if (assignRuleData == null) throw new ValidationException(L10N("未配置默认分配规则"));
            soDetail.AssignRuleId = assignRuleData.Id;

            // A missing turnover rule raises a ValidationException in the same way, after the
            // assign rule was already set.
            var tunOverRuleData = Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
            if (tunOverRuleData == null) throw new ValidationException(L10N("未配置默认周转规则"));
            soDetail.TurnOverRuleId = tunOverRuleData.Id;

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
            // AsnNo repeats OrderNo and AsnDtlLineNo repeats the line number, so the ASN fields
            // and the order fields carry the same values.
            soDetail.AsnNo = p.OrderNo;
            soDetail.AsnDtlLineNo = p.LineNo;

            // The lot is only appointed when a lot code was given; the code must be a key of
            // lotDict or the indexer throws.
            if (p.LotCode.IsNotEmpty()) soDetail.AppointLotId = lotDict[p.LotCode]?.Id;
        }

        /// <summary>
        /// 根据采购单号查询
        /// </summary>
        /// <param name="orderNo"></param>
        public bool CheckHasSoByOrderNo(string orderNo,List<string> orderLineNos)
        {
            // True when at least one non-cancelled detail of a returnMaterial order has this order
            // number and one of the given order line numbers.
            return Query<ShippingOrderDetail>()
                .Where(p => p.ShippingOrder.OrderType == OrderType.returnMaterial && p.OrderState != ShippingOrderState.Cancel && p.OrderNo == orderNo && orderLineNos.Contains(p.OrderLineNo))
                .Count() > 0;
        }
        /// <summary>
        /// 保存快速发运数据
        /// </summary>
        /// <param name="outSoParam"></param>
        public string SaveQuickDeliveryData(EventMessages.Shipment.OutSoParam outSoParam)
        {
            // Quick delivery runs these steps: save the header, create details, check available
            // stock per group, create picked and shipped assignments and deduct inventory, then
            // save the header again and return its number.
            ShippingOrder shippingOrder = new ShippingOrder();
            shippingOrder.GenerateId();
            shippingOrder.OrderType = outSoParam.OrderType;
            shippingOrder.No = Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(shippingOrder.OrderType);
            shippingOrder.TransactionId = outSoParam.TransactionId;
            // Uses the server clock directly, whereas the return flow takes its time from
            // ToolController.
            shippingOrder.DeliveryDate = DateTime.Now;
            shippingOrder.IsPartShipping = false;
            shippingOrder.SupplierId = outSoParam.SupplierId;
            shippingOrder.CustomerId = outSoParam.CustomerId;
            shippingOrder.ShippingWareHouseId = outSoParam.WarehouseId;
            shippingOrder.PriorityType = PriorityType.Normal;
            shippingOrder.EnterpriseId = outSoParam.EnterpriseId;
            shippingOrder.IsRelease = true;
            shippingOrder.ReleaseDate = DateTime.Now;
            shippingOrder.ReleaserId = AppRuntime.IdentityId;
            // The order starts in Delivery state, so no audit, assign or pick state is passed
            // through.
            shippingOrder.OrderState = ShippingOrderState.Delivery;//快速发运会跳过审核步骤

            RepositoryFactory.Save(shippingOrder);

            // Returns details keyed by item id; the assignment step depends on this map to attach
            // each assignment to a detail.
            var shippingOrderDetailT = CreatShippingOrderDetailData(shippingOrder, outSoParam);
           
            var itemIds = outSoParam.OutSoDtlParams.Select(x => x.ItemId).ToList().Distinct().ToList();
            var locationIds = outSoParam.OutSoDtlParams.Select(x => x.ReceiveStorageLocationId).ToList().Distinct().ToList();
            var lpns = outSoParam.OutSoDtlParams.Select(x => x.Lpn).ToList().Distinct().ToList();
            var lots = outSoParam.OutSoDtlParams.Select(x => x.Lot).ToList().Distinct().ToList();
            // Each field is filtered with its own Contains list, so the query can return rows for
            // combinations not present in any single line; the per-group sums below narrow it.
            // Project, task and storer are compared as passed in, without the "*" substitution
            // used later.
            var onhands = Service.Resolve<InvOnhandController>().GetLotLpnOnhands(e => e.Where(p =>
            itemIds.Contains(p.ItemId) && locationIds.Contains(p.StorageLocationId) && lpns.Contains(p.Lpn)
            && lots.Contains(p.LotCode) && p.ProjectNo == outSoParam.ProjectNo && p.TaskNo == outSoParam.TaskNo && p.StorerCode == outSoParam.ShipperCode));

            // Lines are grouped by item, extension property, location, LPN and lot, and each
            // group's requested total must not exceed the matching AvailableQty. For example,
            // lines of 5 and 4 against 8 available give 8 < 9, which throws. Every group is
            // checked before any assignment is written.
            outSoParam.OutSoDtlParams.GroupBy(p => new { p.ItemId, p.ItemExtProp, p.ReceiveStorageLocationId, p.Lpn, p.Lot })
                .ForEach(f => {
                  var SumQyt=onhands.Where(p => p.ItemId == f.Key.ItemId && p.ItemExtProp == f.Key.ItemExtProp && p.StorageLocationId == f.Key.ReceiveStorageLocationId && p.Lpn == f.Key.Lpn && p.LotCode == f.Key.Lot).Sum(p => p.AvailableQty);
                  var SumActualQyt = f.Sum(p => p.ActualQty);
                  if (SumQyt< SumActualQyt) throw new ValidationException(L10N("查询库存可用数不足!"));
              });

            // Assignments are only created after every group has passed the stock check.
            CreateShippingOrderAssignData(shippingOrder, outSoParam, onhands,shippingOrderDetailT);
            // Saved again because assignments were added to the header's list after the first
            // save.
            RepositoryFactory.Save(shippingOrder);
            return shippingOrder.No;
        }

        /// <summary>
        /// 创建发运单分配的数据
        /// </summary>
        /// <param name="so">发运单</param>
        /// <param name="outSoParam">发运单参数</param>
        /// <param name="onhands">库存明细集合</param>
        private void CreateShippingOrderAssignData(ShippingOrder so, EventMessages.Shipment.OutSoParam outSoParam,  EntityList<LotLpnOnhand> onhands,Dictionary<double, ShippingOrderDetail> soDtlDict)
        {
            // Lot entities are loaded once by code; a code that GetLot does not return makes the
            // loop throw "找不到批次!".
            var lots = outSoParam.OutSoDtlParams.Select(p => p.Lot).Distinct().ToList();
            EntityList<Lot> lots1 = Service.Resolve<LotController>().GetLot(lots);
            Dictionary<string, Lot> lotDict = lots1.ToDictionary(p => p.Code);
            // Continues numbering after the highest existing AssignId, parsing everything after
            // its first character. Existing "D7" leads to "D8", and an empty list starts at D1; a
            // non-numeric suffix makes int.Parse throw.
            var maxAssignId = so.ShippingOrderAssignList.Count > 0 ? so.ShippingOrderAssignList.Max(c => int.Parse(c.AssignId.Substring(1, c.AssignId.Length - 1))) : 0;
            outSoParam.OutSoDtlParams.ForEach(
                  p =>
                  {
                      // Incremented before use, so numbering is consecutive per input line even
                      // though each line becomes its own assignment.
                      maxAssignId++;
                      ShippingOrderAssign shippingOrderAssign = new ShippingOrderAssign();
                      shippingOrderAssign.GenerateId();
                      //根据批次编码获取批次信息
                      if (!lotDict.ContainsKey(p.Lot) || lotDict[p.Lot] == null)
                      {
                          throw new ValidationException(L10N("找不到批次!"));
                      }
                      shippingOrderAssign.AssignId = "D" + maxAssignId.ToString().Trim();
                      shippingOrderAssign.AssignDate = DateTime.Now;
                      shippingOrderAssign.AssignerId = AppRuntime.IdentityId;
                      shippingOrderAssign.AssignQty = p.ActualQty;
                      // The assignment is written as confirmed, manual, picked and shipped at
                      // once, with picking and shipping fields set below from the same values.
                      shippingOrderAssign.IsConfirm = true;
                      shippingOrderAssign.IsManual = true;
                      shippingOrderAssign.IsPicking = true;
                      shippingOrderAssign.ItemId = p.ItemId;
                      //根据物品id获取发运单明细
                      if (soDtlDict[shippingOrderAssign.ItemId] == null)
                      {
                          throw new ValidationException(L10N("找不到发运单分配明细!"));
                      }
                      shippingOrderAssign.LotId = lotDict[p.Lot].Id;
                      shippingOrderAssign.SourceStorageLocationId = p.ReceiveStorageLocationId;
                      // An empty LPN is stored as "*", and that stored value is what the onhand
                      // match below compares.
                      shippingOrderAssign.Lpn = p.Lpn.IsNullOrEmpty() ? "*" : p.Lpn;

                      // Empty storer, project and task become "*" before matching onhand rows.
                      string storerCode = outSoParam.ShipperCode.IsNullOrEmpty()? "*": outSoParam.ShipperCode;
                      string projectNo = outSoParam.ProjectNo.IsNullOrEmpty() ? "*" : outSoParam.ProjectNo;
                      string taskNo = outSoParam.TaskNo.IsNullOrEmpty() ? "*" : outSoParam.TaskNo;
                      //根据物品id，仓库，库位，lpn，库存状态，lot，货主获取库存信息
                      var onhand = onhands.FirstOrDefault(q => q.ItemId == shippingOrderAssign.ItemId && q.WarehouseId == so.ShippingWareHouseId && q.StorageLocationId == shippingOrderAssign.SourceStorageLocationId && q.Lpn == shippingOrderAssign.Lpn && q.LotId == shippingOrderAssign.LotId && q.StorerCode == storerCode && q.ProjectNo == projectNo && q.TaskNo == taskNo && q.State == OnhandState.待检);
                      if (onhand == null) throw new ValidationException(L10N("没有可用的库存!"));
                      shippingOrderAssign.LotLpnOnhandId = onhand.Id;
                      shippingOrderAssign.PickerId = AppRuntime.IdentityId;
                      shippingOrderAssign.PickingDate = DateTime.Now;
                      shippingOrderAssign.PickingLotId = shippingOrderAssign.LotId;
                      shippingOrderAssign.PickingLotLpnOnhandId = onhand.Id;
                      shippingOrderAssign.PickingLpn = shippingOrderAssign.Lpn;
                      shippingOrderAssign.PickingStorageLocationId = shippingOrderAssign.SourceStorageLocationId;
                      shippingOrderAssign.PickingQty = p.ActualQty;
                      shippingOrderAssign.ShipperId = AppRuntime.IdentityId;
                      shippingOrderAssign.ShippingDate = DateTime.Now;
                      // Source, picking and target location and LPN are all the same, so no stock
                      // movement between locations is recorded.
                      shippingOrderAssign.TargetLpn = shippingOrderAssign.Lpn;
                      shippingOrderAssign.TargetStorageLocationId = shippingOrderAssign.SourceStorageLocationId;
                      shippingOrderAssign.ShippingOrderDetailId = soDtlDict[shippingOrderAssign.ItemId].Id;
                      shippingOrderAssign.ShippingOrderId = so.Id;
                      shippingOrderAssign.ItemExtPropName = p.ItemExtPropName;
                      shippingOrderAssign.ItemExtProp = p.ItemExtProp;
                      // The null-conditional access leaves these fields null when the detail has
                      // no loaded Item.
                      shippingOrderAssign.FEvtatroYxqx = soDtlDict[shippingOrderAssign.ItemId]?.Item?.FEvtatroYxqx;
                      shippingOrderAssign.FEvtatroZczh1 = soDtlDict[shippingOrderAssign.ItemId]?.Item?.FEvtatroZczh1;
                      so.ShippingOrderAssignList.Add(shippingOrderAssign);
                      RepositoryFactory.Save(shippingOrderAssign);
                  });

            // Wraps the single order in a list so it can be passed to the batch task and delivery
            // methods.
            EntityList<ShippingOrder> soList = new EntityList<ShippingOrder>() { so };
            var picker = Service.Resolve<EmployeeController>().GetEmployeeCodeById(AppRuntime.IdentityId);
            // All details of the order are processed, including any that share an item id.
            var shippingOrderDetailIdList = so.ShippingOrderDetailList.Select(p => p.Id).ToList();
                
                //新增不要箱号
                var mTask= Service.Resolve<ShippingOrderController>().CreateConfirmTask(soList, shippingOrderDetailIdList, picker).ToList();
                // Confirmation tasks are created and then finished automatically, since the goods
                // are already shipped.
                Service.Resolve<TaskController>().CreateAutoFinishTask(mTask);

                // Declared outside the loops, so the flag from DeliverOverOnhandData carries into
                // later details; it is only set for outBoundOrder and stays false for other types.
                bool isUpdateFlag = false;
                List<InvCollectData> invCollectDataList = new List<InvCollectData>();
                soList.ForEach(p =>
                {

                    p.ShippingOrderDetailList.Where(q => shippingOrderDetailIdList.Contains(q.Id)).ForEach(q =>
                    {
                        if (p.OrderType == OrderType.outBoundOrder)
                            isUpdateFlag = Service.Resolve<ShippingOrderController>().DeliverOverOnhandData(p, q, true);

                        //发运事务处理
                        p.ShippingOrderAssignList.Where(a => a.ShippingOrderDetailId == q.Id).ForEach(a =>
                        {
                            invCollectDataList.Add(Service.Resolve<ShippingOrderController>().DeliverInvTransactionBySolderPaste(p, q, a, picker, isUpdateFlag));

                        });
                    });

                });

            // All collected records are deducted in a single call after every assignment has been
            // processed.
            Service.Resolve<ShippmentTransactionController>().DeductInvTransaction(invCollectDataList);
        }

        /// <summary>
        /// 创建发运单明细
        /// </summary>
        /// <param name="so">发运单</param>
        /// <param name="outSoParam">发运明细参数</param>
        private Dictionary<double, ShippingOrderDetail> CreatShippingOrderDetailData(ShippingOrder so, EventMessages.Shipment.OutSoParam outSoParam)
        {
            // Makes one detail per input line, with expected, assigned, picked and shipped
            // quantities all equal to ActualQty and the state already Delivery.
            Dictionary<double, ShippingOrderDetail> soDetaiDict = new Dictionary<double, ShippingOrderDetail>();
            outSoParam.OutSoDtlParams.ForEach(p =>
            {
                ShippingOrderDetail soDetail = new ShippingOrderDetail();
                soDetail.GenerateId();
                // Each detail gets line number "1", whatever its position in the input.
                soDetail.LineNo = (1).ToString();
                soDetail.AssignQty = p.ActualQty;
                soDetail.ExpectQty = p.ActualQty;
                soDetail.ItemId = p.ItemId;
                soDetail.OrderState = ShippingOrderState.Delivery;
                soDetail.PickingQty = p.ActualQty;
                soDetail.ShippingOrderId = so.Id;
                soDetail.ShippingQty = p.ActualQty;
                soDetail.ItemExtProp = p.ItemExtProp;
                soDetail.ItemExtPropName = p.ItemExtPropName;
                soDetail.AsnNo = p.AsnNo;
                soDetail.AsnDtlLineNo = p.AsnDtlLineNo;


                // Rules are resolved per line by item, warehouse, order type and customer; a
                // missing rule throws after earlier details were already saved.
                var assignRuleData = Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                if (assignRuleData == null) throw new ValidationException(L10N("未配置默认分配规则"));
                soDetail.AssignRuleId = assignRuleData.Id;

                var tunOverRuleData = Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDetail.ItemId, so.ShippingWareHouseId, so.OrderType, so.CustomerId);
                if (tunOverRuleData == null) throw new ValidationException(L10N("未配置默认周转规则"));
                soDetail.TurnOverRuleId = tunOverRuleData.Id;
                soDetail.ShippingDate = DateTime.Now;
                soDetail.ShipperId = AppRuntime.IdentityId;
                // Only the first detail per item id is keyed; later details of the same item are
                // still added to the order and saved, but assignments never point to them.
                if (!soDetaiDict.ContainsKey(p.ItemId))
                    soDetaiDict.Add(p.ItemId, soDetail);

                so.ShippingOrderDetailList.Add(soDetail);
                RepositoryFactory.Save(soDetail);
            });
            return soDetaiDict;
        }
        /// <summary>
        /// asn送货变更
        /// </summary>
        /// <param name="updateSos"></param>
        public virtual void UpdateSoRecive(List<UpdateSoReciveData> updateSos)
        {
            // A null or empty list does nothing; duplicates of the same order number, line number
            // and label number result in one update, and groups with an empty order or line number
            // are skipped.
            if (updateSos != null && updateSos.Count > 0)
            {
                updateSos.GroupBy(p => new { p.SoNo, p.LineNo , p.LabelNo}).ForEach(p => { if (p.Key.SoNo.IsNotEmpty() && p.Key.LineNo.IsNotEmpty()) Service.Resolve<ShippingOrderService>().UpdateSoDtlRecive(p.Key.SoNo, p.Key.LineNo, p.Key.LabelNo); });
            }
        }

        /// <summary>
        /// 获取当前批次还未发货的数量
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="lot"></param>
        /// <returns></returns>
        public virtual decimal GetLotAssignQty(double itemId,string lot)
        {
            // Sums AssignQty over every assignment of the item whose lot has this code, whatever
            // the order state; with no match the sum of the empty list is 0.
            return Query<ShippingOrderAssign>().Select(p => p.AssignQty).Where(p => p.ItemId == itemId && p.Lot.Code == lot).ToList<decimal>(null).Sum();
        }

        /// <summary>
        /// 根据发运通知计划生成发运单
        /// </summary>
        /// <param name="soParams"></param>
        /// <returns></returns>
        public virtual List<double> CreateSoByShippingNoticePlan(List<EventMessages.Shipment.SoParam> soParams)
        {
            //所有客户
            var custCodes = soParams.Where(p => !p.StorerCode.IsNullOrEmpty()).Select(p => p.StorerCode).Distinct().ToList();
            // Customers for all distinct non-empty storer codes are fetched once; an empty result
            // leaves custDict empty, so ShipperName becomes "*".
            var custs = Service.Resolve<CustomerController>().GetCustomers(custCodes);
            Dictionary<String, Customer> custDict = new Dictionary<String, Customer>();
            if (custs.Count > 0) custDict = custs.ToDictionary(p => p.Code, p => p);
            TransactionController transactionController = Service.Resolve<TransactionController>();
            List<double> itemIds = new List<double>();
            List<string> lotCodes = new List<string>();
            // Item ids and lot codes are collected across all parameters so that items and lots
            // are each loaded in one call.
            soParams.ForEach(p =>
            {
                itemIds.AddRange(p.SoRequireDtlParams.Select(q => q.ItemId).Distinct().ToList());
                lotCodes.AddRange(p.SoRequireDtlParams.Select(q => q.LotCode).Distinct().ToList());
            });
            //当前所有物品
            itemIds = itemIds.Distinct().ToList();
            Dictionary<double, Item> itemDicts = Service.Resolve<ItemController>().GetItemList(itemIds).ToDictionary(p => p.Id, p => p);
            //传入批次
            EntityList<CYVIVO.Inventory.Commom.Lot> lots = Service.Resolve<LotController>().GetLot(lotCodes);
            Dictionary<string, Lot> lotDict = lots.ToDictionary(p => p.Code, p => p);

            // Orders and require details from every parameter are accumulated here and saved
            // together after the loop.
            EntityList<ShippingOrder> sos = new EntityList<ShippingOrder>();
            EntityList<ShippingOrderRequireDetail> detailList = new EntityList<ShippingOrderRequireDetail>();

            foreach (var soParam in soParams)
            {
                var transactionId = 0.0;
                // A missing TransactionId throws before anything collected in this method is
                // saved.
                if (soParam.TransactionId == null) throw new ValidationException(L10N("单据小类未维护"));
                transactionId = soParam.TransactionId.Value;

                // The enterprise is the SourceId of the parameter's WIP resource, or null when no
                // resource has that id.
                var enterpriseId = RF.GetById<Resources.WipResources.WipResource>(soParam.ResourceId)?.SourceId;
                ShippingOrder so = new ShippingOrder();
                so.GenerateId();
                so.OrderType = (OrderType)soParam.OrderType;
                so.No = Service.Resolve<ShippingOrderService>().GetShippingOrderNoByOrderType(so.OrderType);
                so.TransactionId = transactionId;
                so.DeliveryDate = soParam.DeliveryDate;
                // MarkVal 0 allows partial shipping; any other value, or null, sets IsPartShipping
                // to false.
                so.IsPartShipping = soParam.MarkVal==0 ? true : false;
                so.SupplierId = soParam.SupplierId;
                so.CustomerId = soParam.CustomerId;
                so.OrderState = ShippingOrderState.Audited;
                so.IsRelease = true;
                so.ReleaseDate = DateTime.Now;
                so.ReleaserId = AppRuntime.IdentityId;
                so.ShippingWareHouseId = soParam.WarehouseId;
                so.EnterpriseId = enterpriseId;
                so.ShipperCode = soParam.StorerCode.IsNotEmpty() ? soParam.StorerCode : "*";
                so.SourceNo = soParam.WorkNo;
                so.SalesDepartment = soParam.SalesDepartment;


                if (soParam.StorerCode.IsNotEmpty() && custDict.ContainsKey(soParam.StorerCode))
                {
                    so.ShipperName = custDict[soParam.StorerCode]?.Name;
                }
                else
                {
                    so.ShipperName = "*";
                }
                so.WorkOrderId = soParam.WorkOrderId;
                so.ItemManagerName = soParam.ItemManagerName;
                so.Remark = soParam.Remark;
                // Angle brackets are replaced with parentheses in address, company, contact number
                // and contact person, so these four inputs must not be null.
                so.Address = soParam.Address.Replace("<","(").Replace(">", ")");
                so.CollectCompany = soParam.CollectCompany.Replace("<", "(").Replace(">", ")");
                so.ContactsNumber = soParam.ContactNumber.Replace("<", "(").Replace(">", ")");
                so.Connecter = soParam.Connecter.Replace("<", "(").Replace(">", ")");
                so.PickUpRemark = soParam.PickUpRemark;
                so.PickUpNumber = soParam.PickUpNumber;
                so.SourceType = SourceType.OrderScheduling;
                // SourceNo is assigned again here, so the sale order number replaces the work
                // number set earlier.
                so.SourceNo = soParam.SaleOrderNo;
                so.SourceKey = soParam.ErpKey;
                if(soParam.MarkVal!=null)
                    so.MarkVal = soParam.MarkVal==0? MarkVal.Full : MarkVal.Part;

                so.PackingRequireBillNo = soParam.PackingRequireBillNo;
                sos.Add(so);

                //明细
                var requireDtls = soParam.SoRequireDtlParams;
                // Each merge filter starts again from the full line list, so when several flags
                // are set only the last one applied takes effect, in the order sale order, order
                // number, work order, item manager.
                if (soParam.IsSameNo) //如果选择销售订单合单，则只处理销售订单相同的行
                {
                    requireDtls = soParam.SoRequireDtlParams.Where(p => p.SoRequireNo == soParam.SaleOrderNo).ToList();
                    
                }
                if (soParam.IsSameOrderNo) //如果选择订单号合单，则只处理订单号相同的行
                {
                    requireDtls = soParam.SoRequireDtlParams.Where(p => p.OrderNo == soParam.OrderNo).ToList();
                }
                if (soParam.IsSameWorkNo) //如果选择加工单合单，则只处理加工单相同的行
                {
                    requireDtls = soParam.SoRequireDtlParams.Where(p => p.WorkNo == soParam.WorkNo).ToList();
                }
                if (soParam.IsSameItemManager) //如果选择物料管理员合单，则只处理物料管理员相同的行
                {
                    requireDtls = soParam.SoRequireDtlParams.Where(p => p.ItemManagerName == soParam.ItemManagerName).ToList();
                }
                // Require detail line numbers restart at 1 for each order.
                int lineNo = 1;


                requireDtls.ForEach(reqDtl =>
                {
                    ShippingOrderRequireDetail requireDtl = new ShippingOrderRequireDetail();
                    requireDtl.GenerateId();
                    requireDtl.LineNo = lineNo.ToString();
                    requireDtl.ItemId = reqDtl.ItemId;
                    requireDtl.RequireQty = reqDtl.RequireQty;
                    requireDtl.AppointProject = reqDtl.ProjectNo;
                    requireDtl.AppointTaskNo = reqDtl.TaskNo;
                    requireDtl.LotCode = reqDtl.LotCode;
                    requireDtl.ProductBatch = reqDtl.ProductBatch;
                    requireDtl.SoRequireNo = reqDtl.SoRequireNo;
                    requireDtl.SoRequireDtlNo = reqDtl.SoRequireDtlNo;
                    requireDtl.ItemExtProp = reqDtl.ItemExtProp;
                    requireDtl.ItemExtPropName = reqDtl.ItemExtPropName;
                    requireDtl.ShippingOrderId = so.Id;
                    requireDtl.ShipPlanId = reqDtl.ShipPlanId;
                    requireDtl.SourceKey = reqDtl.ErpKey;
                    detailList.Add(requireDtl);

                    lineNo++;
                    // The new require id is written back onto the input line so the detail
                    // creation step can link details to require details.
                    reqDtl.CreateRequireId = requireDtl.Id;
                });

                //生成发运单明细
                CreateShippingNoticePlanSoDtl(so, detailList, requireDtls, itemDicts, lotDict, soParam);
            }

            RepositoryFactory.Save(sos);
            RepositoryFactory.Save(detailList);

            // Packing delivery details are created only after all orders and require details have
            // been saved.
            GreatePackingDeliveryDetails(sos);

            List<double> soIds = sos.Select(t => t.Id).ToList();
            return soIds;
        }

        /// <summary>
        /// 拆分发运序列号(拆托用)
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="dicSplitData"></param>
        public virtual void SplitShippingOrderSn(string sn, Dictionary<string, decimal> dicSplitData)
        {
            // Only the most recently created row with this serial number is split; when none
            // exists the method does nothing.
            var shippingOrderSn = Query<ShippingOrderSn>().Where(p => p.SN == sn).OrderByDescending(p => p.CreateDate).FirstOrDefault();
            if (shippingOrderSn != null)
            {
                EntityList<ShippingOrderSn> newSns = new EntityList<ShippingOrderSn>();
                // Each entry becomes a new row with the key as serial number and the value as
                // quantity, copying the other fields, and its quantity is taken off the original.
                // For example, 10 split as {A:3, B:4} leaves 3 on the original.
                dicSplitData.ToList().ForEach(p =>
                {
                    var newSn = new ShippingOrderSn()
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
                        IsDeliveryPacking=shippingOrderSn.IsDeliveryPacking,
                        IsCollect = shippingOrderSn.IsCollect,
                        RePackingNo=shippingOrderSn.RePackingNo,
                    };
                    newSns.Add(newSn);
                    shippingOrderSn.Qty -= p.Value;
                });

                // The original must keep a positive quantity; splitting 10 into 6 and 4 leaves 0
                // and throws before anything is saved.
                if (shippingOrderSn.Qty <= 0) throw new ValidationException(L10nFormat("发运单序列号原标签【{0}】数量不允许减少至0", sn));

                RepositoryFactory.Save(shippingOrderSn);

                if (newSns == null) return;

                //这用插入性能高一些
                Service.Resolve<CommonController>().BatchInsertSave(newSns, true);
            }

            
        }

        /// <summary>
        /// 根据序列号验证发运单是否需要被装箱
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public virtual bool ValidateShippingOrderSnHasBox(string sn)
        {
            // Answers from the most recently created row for the serial number; with no row the
            // result is false.
            var shippingOrderSn = Query<ShippingOrderSn>().Where(p => p.SN == sn).OrderByDescending(p => p.CreateDate).FirstOrDefault();
            if (shippingOrderSn != null)
            {
                if (shippingOrderSn.IsDeliveryPacking) return true;
                else return false;
            }

            return false;
        }

        /// <summary>
        /// 根据id获取发运单明细数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual List<EventMessages.Shipment.SoDetailData> GetSoDetailByIds(List<double> ids)
        {
            List<EventMessages.Shipment.SoDetailData> data = new List<EventMessages.Shipment.SoDetailData>();
            // Ids are handled in chunks of 1000, and each chunk runs its own queries before adding
            // its rows to the shared result list.
            DataProcessEx.SplitDataExecute(ids, tempIds=> {
                var dtls = Query<ShippingOrderDetail>().Where(t => tempIds.Contains(t.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());

                var soIds = dtls.Select(t => t.ShippingOrderId).Distinct();
                var newSns = Query<DeliveryReItemList>().Where(t => soIds.Contains(t.ShippingOrderId)).ToList();

                // Only serial rows not yet shipped count toward the quantities below.
                var sns = Query<ShippingOrderSn>()
                    .Where(t => tempIds.Contains(t.ShippingOrderDetailId))
                    .Where(t => t.IsShipment == false).ToList();
                dtls.ForEach(dtl =>
                {
                    var sSns = sns.Where(t => t.ShippingOrderDetailId == dtl.Id).ToList();
                    string rePackingNo = string.Empty;

                    // The repacking number comes from the first unshipped repacking row, and stays
                    // an empty string when there is none.
                    var repackingSn = sSns.Where(t => t.IsDeliveryPacking).FirstOrDefault();
                    if (repackingSn != null)
                    {
                        rePackingNo = repackingSn.RePackingNo;
                    }
                    // Stays null rather than 0 when the detail has no unshipped repacking rows;
                    // otherwise it is the sum of their quantities.
                    decimal? rePackingNum =null;
                    var mSns=sSns.Where(t => t.IsDeliveryPacking).ToList();
                    if (mSns.Any())
                    {
                        rePackingNum = mSns.Sum(p=>p.Qty);
                    }
                   
                    // PickingQty here is the sum of the detail's unshipped serial rows, not the
                    // detail's own PickingQty. MarkVal is read with .Value, so the header must
                    // have MarkVal set.
                    EventMessages.Shipment.SoDetailData dat = new EventMessages.Shipment.SoDetailData()
                    {
                        Id = dtl.Id,
                        ShippingOrderNo = dtl.ShippingOrderNo,
                        ShippingOrderId = dtl.ShippingOrderId,
                        OrderNo = dtl.OrderNo,
                        SoDetailId = dtl.Id,
                        SoDetailLineNo = dtl.LineNo,
                        MarkVal = (int)dtl.ShippingOrder.MarkVal.Value,
                        ItemId = dtl.ItemId,
                        ItemCode = dtl.ItemCode,
                        ItemName = dtl.ItemName,
                        ItemManagerName=dtl.ItemManagerName,
                        ItemSpec = dtl.ItemSpecificationModel,
                        ItemEnableExtendProperty = dtl.ItemEnableExtendProperty,
                        ItemExtProp = dtl.ItemExtProp,
                        ItemExtPropName = dtl.ItemExtPropName,
                        ItemUnitName = dtl.ItemUnitName,
                        ShippingQty = dtl.ShippingQty,
                        PickingQty = sSns.Sum(t => t.Qty),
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
                    data.Add(dat);
                });
            },1000);
            return data;
        }

	
    }
}
