/*
 * Turns the open BOM lines of an outsourcing feed bill into shipping orders, one set of orders per
 * candidate warehouse, and reserves on-hand stock for each line as ShippingOrderAssign rows. Both
 * methods follow the same steps. They first refresh every non-closed bill's shipped quantities
 * from existing shipping order details and pass them to UpdateOutSourceItemBillQty. They then list
 * the usable warehouse codes, build orders, details and assignments in memory, and hand them to
 * SaveGraph. The first method sizes each line as a share of the bill quantity and splits it across
 * lot rows. The second takes whole package quantities from serial labels and flags the order as
 * pick-by-package. The loader lambdas read the shared wh and spErpWh variables when they are
 * called, so both must point at the current warehouse first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
using CYVIVO.CSM.Customers;
using CYVIVO.CSM.Suppliers;
using CYVIVO.DataSync;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Common;
using CYVIVO.Inventory.Lots;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.LogEvent;
using CYVIVO.MES.OutSourceItemBills;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources;
using CYVIVO.Rbac;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Picking;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.CSM;
using CYVIVO.DataPortal;

namespace CYVIVO.WMS.Shipment
{
    public partial class ShippingOrderController : DomainController
    {
        /// <summary>
        /// 根据投料单出库
        /// </summary>
        /// <param name="whIds">仓库</param>
        /// <param name="billId">投料单</param>
        /// <param name="setQty">设定数量</param>
        /// <param name="mergePick">合并相同拣货方案</param>
        /// <param name="isAutoPick">是否自动释放</param>
        /// <returns></returns>
        public ApiResponse BillNoToShippingOrders(List<double> whIds, double? billId, decimal setQty = 1, bool mergePick = false, bool isAutoPick = false)
        {
            // The list holds at most one id; with a null billId the loop below never runs, and
            // only the quantity refresh of the bills happens before success is returned.
            var billIds = new List<double>();
            if (billId.HasValue) billIds.Add(billId.Value);
            var sourceKeys = new List<string>();

            // Every shipping order detail that carries a source key is loaded once here, so the
            // callback below can match BOM lines by SourceKey in memory.
            var sourceSoDtls = Query<ShippingOrderDetail>()
                .Where(q => q.SourceKey != null)
                .Find();

            var itemBillService = AppRuntime.Service.Resolve<OutSourceItemBillController>();

            // The callback runs for each bill whose state is not Closed, not only the bill passed
            // in, so this refresh touches all open bills on every call.
            My.QueryWhere<OutSourceItemBill>(z => z.State != OutSourceItemBillState.Closed, itemBill =>
            {
                itemBill.BomList.ForEach(f =>
                {
                    // A BOM line with no matching detail keeps its current ShippingQty; a match
                    // replaces it with the sum, e.g. details shipping 3 and 5 give 8.
                    var list = sourceSoDtls.Where(x => x.SourceKey == f.SourceKey).ToList();
                    if (list.Count() > 0)
                    {
                        var shippingQty = list.Sum(q => q.ShippingQty);
                        f.ShippingQty = shippingQty;
                    }
                });

                // Only PickingItem and NoLimit lines are handed on, the same issue types that are
                // picked for shipping further down.
                var bomDtls = itemBill.BomList.Where(p => p.FIssueTypeEnum == FIssueTypeEnum.PickingItem || p.FIssueTypeEnum == FIssueTypeEnum.NoLimit).AsEntityList();

                itemBillService.UpdateOutSourceItemBillQty(itemBill, bomDtls);

            });

            // The projection copies only the fields needed later: codes, storage location and
            // supplier.
            List<SupplierErpWarehouse> spErpWhs = My.Query<SupplierErpWarehouse>()
                .Where(p => p.WarehouseCode != null)
                .Select(p => new SupplierErpWarehouse { Id = p.Id, ErpWarehouseCode = p.ErpWarehouseCode, WarehouseCode = p.WarehouseCode, StorageLocationId = p.StorageLocationId, SupplierId = p.SupplierId })
                .Find();

            // Distinct supplier ids across all mappings; an empty list switches off the supplier
            // filter on warehouses below.
            var spIds = spErpWhs.GroupBy(p => p.SupplierId).Select(p => p.Key).ToList();

            // An empty whIds applies no id filter. When any supplier mapping exists, a warehouse
            // is kept only if it is No_ERP or linked to one of those suppliers. Disabled
            // warehouses are always dropped.
            var whCodes = My.Query<Warehouse>().WhereIf(whIds.Count() > 0, w => whIds.Contains(w.Id)).WhereIf(spIds.Count() > 0, p => p.ErpType == ErpType.No_ERP || p.SupplierErpWarehouses.Any(s => spIds.Contains(s.SupplierId)))
                   .Where(w => w.Status != WarehouseStatus.Disable).Find().Select(p => p.Code).ToList();

            // wh and spErpWh are the mutable context read by loadFunc and loadSnListFunc at call
            // time; bill holds the bill being processed.
            Warehouse wh = null;
            SupplierErpWarehouse spErpWh = null;
            CYVIVO.MES.OutSourceItemBills.OutSourceItemBill bill = null;

            // Maps item id to that item's on-hand rows in the current warehouse; it is rebuilt for
            // every warehouse.
            Dictionary<double, List<LotLpnOnhand>> lotDic = new Dictionary<double, List<LotLpnOnhand>>();

            int dtlLineNo = 1;
            ShippingOrder so = null;

            EntityList<MES.OutSourceItemBills.OutSourceItemBillDtl> itemBillDtls = new EntityList<MES.OutSourceItemBills.OutSourceItemBillDtl>(); 

            // Returns rows with AvailableQty > 0 in wh for the given items, narrowed to spErpWh's
            // storage location when that id is positive; it dereferences spErpWh, so spErpWh must
            // be set before the call.
            var loadFunc = new Func<IEnumerable<double>, EntityList<LotLpnOnhand>>(ids =>
            {
                return Query<LotLpnOnhand>().Where(p => p.WarehouseId == wh.Id && ids.Contains(p.ItemId))
                .WhereIf(spErpWh.StorageLocationId != null && spErpWh.StorageLocationId > 0, p => p.StorageLocationId == spErpWh.StorageLocationId)
                .Where(p => p.AvailableQty > 0).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });

            // Loads serial records for the given items in wh that are Qualified, in Used state and
            // whose packing label is not scrapped, with the same storage location narrowing as
            // loadFunc.
            var loadSnListFunc = new Func<IEnumerable<double>, EntityList<PackingLabelSn>>(ids =>
            {
                return Query<PackingLabelSn>()
                .Join<PackingLabelEx>((d, l) => d.PackingLabelId == l.Id)
                .Where<PackingLabelEx>((p, l) => p.WarehouseId == wh.Id && ids.Contains(p.ItemId) && p.OnhandState == StockStatus.Qualified && p.SNState == SNState.Used && l.IsScrapped == false)
                .WhereIf(spErpWh.StorageLocationId != null && spErpWh.StorageLocationId > 0, p => p.StorageLocationId == spErpWh.StorageLocationId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });

            // Assignment ids run "D1", "D2", … across all warehouses and bills of one call; the
            // counter is never reset per order.
            var assignLineNo = 1;

            // Collects assignments across every warehouse of the call and is passed to SaveGraph
            // alongside the order.
            EntityList<ShippingOrderAssign> saveAssigns = new EntityList<ShippingOrderAssign>();

            // Keyed by a plain concatenation of lot, item, warehouse, location, LPN, storer,
            // state, project and task, with no separators between the parts.
            Dictionary<string, List<PackingLabelSn>> snDic = new Dictionary<string, List<PackingLabelSn>>();
            foreach (var id in billIds)
            {

                // The bill is re-read by id, giving the BOM list that the warehouse loop walks.
                bill = My.Query<CYVIVO.MES.OutSourceItemBills.OutSourceItemBill>().Find(id);

                foreach (var whCode in whCodes)
                {
                    // wh is cleared first so that a code which does not resolve is skipped at the
                    // null check below instead of reusing the previous warehouse.
                    wh = null;
                    if (!string.IsNullOrEmpty(whCode)) wh = My.Query<Warehouse>().SingleOrDefault(o => o.Code == whCode);
                    // For an ERP-linked warehouse, the chosen supplier mapping replaces the
                    // in-memory WarehouseCode with the ERP warehouse code.
                    if (wh != null && wh.ErpType != ErpType.No_ERP)
                    {
                        spErpWh = spErpWhs.Where(p => p.WarehouseCode == whCode).OrderByDescending(q => q.UpdateDate).FirstOrDefault();
                        if (spErpWh != null)
                        {
                            wh.WarehouseCode = spErpWh.ErpWarehouseCode;
                        }

                    }

                    if (wh == null)
                    {
                        continue;
                    }

                    // Detail line numbers restart at 1 for each new order.
                    dtlLineNo = 1;
                    // A fresh order is created for each warehouse; GenerateId gives it an id up
                    // front so details and assignments can refer to it before saving.
                    so = new ShippingOrder
                    {
                        ShippingOrderDetailList = new EntityList<ShippingOrderDetail>()
                    };
                    so.GenerateId();

                    // Rows are grouped by item and sorted by LotAtt03 ascending; the allocation
                    // loop consumes them in that order.
                    lotDic = loadFunc(bill.BomList.Select(p => p.ItemId)).GroupBy(q => q.ItemId).ToDictionary(q => q.Key, s => s.OrderBy(p => p.LotAtt03).ToList());

                    // Serial records are grouped by the composite key and ordered by CollectDate,
                    // then handed to CreateShippingOrderSn to attach serials to each assignment.
                    snDic = loadSnListFunc(bill.BomList.Select(p => p.ItemId))
                        .GroupBy(p => $"{p.Lot}{p.ItemId}{p.WarehouseId}{p.StorageLocationId}{p.Lpn}{p.StorerCode}{p.OnhandState}{p.ProjectNo}{p.TaskNo}")
                        .ToDictionary(p => p.Key, s => s.OrderBy(p => p.CollectDate).ToList());
                    // A line qualifies only when BuildQty is positive, RequireQty is below
                    // BuildQty, and its issue type is PickingItem or NoLimit.
                    foreach (var item in bill.BomList.Where(p => p.RequireQty < p.BuildQty && p.BuildQty > 0 && (p.FIssueTypeEnum == FIssueTypeEnum.PickingItem || p.FIssueTypeEnum == FIssueTypeEnum.NoLimit)))
                    {
                        // Line share = setQty × RequireQty / bill.Qty, rounded up to six decimals.
                        // Example: setQty 1, RequireQty 10, bill.Qty 3 gives 3333333.33… → ceiling
                        // 3333334 → 3.333334. A bill.Qty of 0 throws DivideByZeroException.
                        decimal shouldQty = Math.Ceiling((1000000 * setQty * item.RequireQty) / bill.Qty) / 1000000;
                        // Example: a share of 3.333334 with BuildQty 2 is cut to 2.
                        if (item.BuildQty < shouldQty)//已出库数量与已提货数量对比
                        {
                            shouldQty = item.BuildQty;//以较小值为本次提货数量
                        }

                        if (shouldQty <= 0) continue;

                        List<LotLpnOnhand> onHandList;

                        // A missing item throws a ValidationException and aborts the whole call;
                        // SaveGraph for this bill has not run yet, so none of its orders are
                        // saved.
                        if (!lotDic.TryGetValue(item.ItemId, out onHandList))
                        {
                            throw new ValidationException(@"仓库【{0}】不存在物料【{1}】的库存".L10nFormat(wh.Code, item.ItemCode));
                        }

                        // The total available quantity must cover the whole need before a detail
                        // is created, so the allocation loop below can always fill the line.
                        var onHandQty = onHandList.Sum(q => q.AvailableQty);
                        if (onHandQty < shouldQty)
                        {
                            throw new ValidationException(@"仓库【{0}】物料【{1}】的可用量不足".L10nFormat(wh.Code, item.ItemCode));
                        }

                        // Each qualifying BOM line gets exactly one detail, created already in
                        // Audited state.
                        var soDtl = new ShippingOrderDetail
                        {
                            LineNo = dtlLineNo.ToString(),
                            ExpectQty = shouldQty,
                            ItemId = item.ItemId,
                            OrderState = ShippingOrderState.Audited,
                            ShippingOrderId = so.Id
                        };
                        soDtl.GenerateId();

                        // Assign and turnover rules are resolved per item and warehouse, using the
                        // order's OrderType and CustomerId as they stand on the new order; a
                        // missing rule throws.
                        var assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDtl.ItemId, wh.Id, so.OrderType, orderCustomerId: so.CustomerId);
                        if (assignRule == null) throw new ValidationException("未配置默认分配规则".L10N());

                        soDtl.AssignRuleId = assignRule.Id;

                        var turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDtl.ItemId, wh.Id, so.OrderType, orderCustomerId: so.CustomerId);
                        if (turnOverRule == null) throw new ValidationException("未配置默认周转规则".L10N());
                        soDtl.TurnOverRuleId = turnOverRule.Id;

                        // Bill number, line and SourceKey tie the detail back to the feed bill;
                        // SourceKey is what the refresh at the top sums ShippingQty by on later
                        // calls.
                        soDtl.OrderNo = bill.BillNo;
                        soDtl.OrderLineNo = bill.BillLineNo;
                        soDtl.DontCancel = true;
                        soDtl.SourceKey = item.SourceKey;
                        soDtl.ItemManagerName = item.ItemManagerName;
                        soDtl.SourceErpWarehouseId = item.ErpWarehouseId;

                        so.ShippingOrderDetailList.Add(soDtl);

                        dtlLineNo++;

                        // BuildQty is lowered in memory by the planned quantity, and the changed
                        // line is collected in itemBillDtls.
                        item.BuildQty = item.BuildQty - shouldQty;
                        itemBillDtls.Add(item);

                        // Greedy split over rows in LotAtt03 order. Example: a need of 5 with rows
                        // of 3 and 4 gives D1 = 3, leaving 2, then D2 = 2 and the loop breaks.
                        for (int i = 0; i < onHandList.Count(); i++)
                        {
                            if (onHandList[i].AvailableQty <= 0)
                            {
                                continue;
                            }
                            // When this row covers the remainder, the whole remainder is assigned
                            // from it, its serials are attached, and the loop stops.
                            if (onHandList[i].AvailableQty >= shouldQty)
                            {
                                var assignData = new ShippingOrderAssign
                                {
                                    AssignId = "D" + assignLineNo,
                                    AssignQty = shouldQty,
                                    ItemId = item.ItemId,
                                    LotId = onHandList[i].LotId,
                                    LotLpnOnhandId = onHandList[i].Id,
                                    Lpn = onHandList[i].Lpn,
                                    OnhandState = onHandList[i].State,
                                    ProjectNo = onHandList[i].ProjectNo,
                                    ShippingOrderDetailId = soDtl.Id,
                                    ShippingOrderId = so.Id,
                                    SourceStorageLocationId = onHandList[i].StorageLocationId,
                                    StorerCode = onHandList[i].StorerCode,
                                    TaskNo = onHandList[i].TaskNo,
                                };

                                assignLineNo++;
                                saveAssigns.Add(assignData);
                                {
                                    #region PackingLabelSn出库信息
                                    CreateShippingOrderSn(shouldQty, so, soDtl, assignData, onHandList[i], snDic);
                                    #endregion
                                }

                                shouldQty = 0;
                                break;
                            }
                            else
                            {
                                // When the row is smaller than the remainder, its full
                                // AvailableQty is taken and the remainder carries on to the next
                                // row.
                                var assignData = new ShippingOrderAssign
                                {
                                    AssignId = "D" + assignLineNo,
                                    AssignQty = onHandList[i].AvailableQty,
                                    ItemId = item.ItemId,
                                    LotId = onHandList[i].LotId,
                                    LotLpnOnhandId = onHandList[i].Id,
                                    Lpn = onHandList[i].Lpn,
                                    OnhandState = onHandList[i].State,
                                    ProjectNo = onHandList[i].ProjectNo,
                                    ShippingOrderDetailId = soDtl.Id,
                                    ShippingOrderId = so.Id,
                                    SourceStorageLocationId = onHandList[i].StorageLocationId,
                                    StorerCode = onHandList[i].StorerCode,
                                    TaskNo = onHandList[i].TaskNo
                                };
                                assignLineNo++;
                                saveAssigns.Add(assignData);
                                shouldQty = shouldQty - onHandList[i].AvailableQty;

                                CreateShippingOrderSn(onHandList[i].AvailableQty, so, soDtl, assignData, onHandList[i], snDic);
                            }
                        }
                        lotDic[item.ItemId] = onHandList;
                    }
                }
                // Runs once per bill after all warehouses are done, persisting the order currently
                // held in so together with every assignment collected in saveAssigns.
                SaveGraph(so, saveAssigns);
            }

            // The response carries an empty message and no data.
            return Success("");
        }

        /// <summary>
        /// 按包装释放
        /// </summary>
        /// <param name="whIds"></param>
        /// <param name="billId"></param>
        /// <param name="setQty"></param>
        /// <param name="mergePick"></param>
        /// <param name="isAutoPick"></param>
        /// <returns></returns>
        public ApiResponse ByPackeageReleseBillNoToShippingOrders(List<double> whIds, double? billId, decimal setQty = 1, bool mergePick = false, bool isAutoPick = false)
        {
            // Follows the same setup as BillNoToShippingOrders; the differences are the approval
            // check, the order flag and package-based quantities.
            var billIds = new List<double>();
            if (billId.HasValue) billIds.Add(billId.Value);
            var sourceKeys = new List<string>();

            var sourceSoDtls = Query<ShippingOrderDetail>()
                .Where(q => q.SourceKey != null)
                .Find();

            var itemBillService = AppRuntime.Service.Resolve<OutSourceItemBillController>();

            My.QueryWhere<OutSourceItemBill>(z => z.State != OutSourceItemBillState.Closed, itemBill =>
            {
                // Any non-closed bill that is not Approved throws here; refreshes of bills visited
                // earlier have already run by then.
                if (itemBill.ApproveState != OutSourceItemBillApproveState.Approved)
                {
                    throw new ValidationException($"投料单【{itemBill.BillNo}】未审核");
                }

                itemBill.BomList.ForEach(f =>
                {
                    var list = sourceSoDtls.Where(x => x.SourceKey == f.SourceKey).ToList();
                    if (list.Count() > 0)
                    {
                        var shippingQty = list.Sum(q => q.ShippingQty);
                        f.ShippingQty = shippingQty;
                    }
                });

                var bomDtls = itemBill.BomList.Where(p => p.FIssueTypeEnum == FIssueTypeEnum.PickingItem || p.FIssueTypeEnum == FIssueTypeEnum.NoLimit).AsEntityList();

                itemBillService.UpdateOutSourceItemBillQty(itemBill, bomDtls);
            });

            List<SupplierErpWarehouse> spErpWhs = My.Query<SupplierErpWarehouse>()
                .Where(p => p.WarehouseCode != null)
                .Select(p => new SupplierErpWarehouse { Id = p.Id, ErpWarehouseCode = p.ErpWarehouseCode, WarehouseCode = p.WarehouseCode, StorageLocationId = p.StorageLocationId, SupplierId = p.SupplierId })
                .Find();

            var spIds = spErpWhs.GroupBy(p => p.SupplierId).Select(p => p.Key).ToList();

            var whCodes = My.Query<Warehouse>().WhereIf(whIds.Count() > 0, w => whIds.Contains(w.Id)).WhereIf(spIds.Count() > 0, p => p.ErpType == ErpType.No_ERP || p.SupplierErpWarehouses.Any(s => spIds.Contains(s.SupplierId)))
                   .Where(w => w.Status != WarehouseStatus.Disable).Find().Select(p => p.Code).ToList();

            Warehouse wh = null;
            SupplierErpWarehouse spErpWh = null;
            CYVIVO.MES.OutSourceItemBills.OutSourceItemBill bill = null;

            Dictionary<double, List<LotLpnOnhand>> lotDic = new Dictionary<double, List<LotLpnOnhand>>();

            int dtlLineNo = 1;
            ShippingOrder so = null;

            EntityList<MES.OutSourceItemBills.OutSourceItemBillDtl> itemBillDtls = new EntityList<MES.OutSourceItemBills.OutSourceItemBillDtl>();

            var loadFunc = new Func<IEnumerable<double>, EntityList<LotLpnOnhand>>(ids =>
            {
                return Query<LotLpnOnhand>().Where(p => p.WarehouseId == wh.Id && ids.Contains(p.ItemId))
                .WhereIf(spErpWh.StorageLocationId != null && spErpWh.StorageLocationId > 0, p => p.StorageLocationId == spErpWh.StorageLocationId)
                .Where(p => p.AvailableQty > 0).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });

            var loadSnListFunc = new Func<IEnumerable<double>, EntityList<PackingLabelSn>>(ids =>
            {
                return Query<PackingLabelSn>()
                .Join<PackingLabelEx>((d, l) => d.PackingLabelId == l.Id)
                .Where<PackingLabelEx>((p, l) => p.WarehouseId == wh.Id && ids.Contains(p.ItemId) && p.OnhandState == StockStatus.Qualified && p.SNState == SNState.Used && l.IsScrapped == false)
                .WhereIf(spErpWh.StorageLocationId != null && spErpWh.StorageLocationId > 0, p => p.StorageLocationId == spErpWh.StorageLocationId)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            });

            var assignLineNo = 1;

            EntityList<ShippingOrderAssign> saveAssigns = new EntityList<ShippingOrderAssign>();

            Dictionary<string, List<PackingLabelSn>> snDic = new Dictionary<string, List<PackingLabelSn>>();
            foreach (var id in billIds)
            {
                bill = My.Query<CYVIVO.MES.OutSourceItemBills.OutSourceItemBill>().Find(id);

                foreach (var whCode in whCodes)
                {
                    wh = null;
                    if (!string.IsNullOrEmpty(whCode)) wh = My.Query<Warehouse>().SingleOrDefault(o => o.Code == whCode);
                    if (wh != null && wh.ErpType != ErpType.No_ERP)
                    {
                        spErpWh = spErpWhs.Where(p => p.WarehouseCode == whCode).OrderByDescending(q => q.UpdateDate).FirstOrDefault();
                        if (spErpWh != null)
                        {
                            wh.WarehouseCode = spErpWh.ErpWarehouseCode;
                        }
                    }

                    if (wh == null)
                    {
                        continue;
                    }

                    dtlLineNo = 1;
                    // IsPickByPackage marks this order as picked by whole package.
                    so = new ShippingOrder { IsPickByPackage = true };

                    so.ShippingOrderDetailList = new EntityList<ShippingOrderDetail>();
                    so.GenerateId();
                    lotDic = loadFunc(bill.BomList.Select(p => p.ItemId)).GroupBy(q => q.ItemId).ToDictionary(q => q.Key, s => s.OrderBy(p => p.LotAtt03).ToList());

                    snDic = loadSnListFunc(bill.BomList.Select(p => p.ItemId))
                        .GroupBy(p => $"{p.Lot}{p.ItemId}{p.WarehouseId}{p.StorageLocationId}{p.Lpn}{p.StorerCode}{p.OnhandState}{p.ProjectNo}{p.TaskNo}")
                        .ToDictionary(p => p.Key, s => s.OrderBy(p => p.CollectDate).ToList());

                    // The same line filter as the first method is used, but setQty plays no part
                    // here: quantities come from package labels.
                    foreach (var item in bill.BomList.Where(p => p.RequireQty < p.BuildQty && p.BuildQty > 0 && (p.FIssueTypeEnum == FIssueTypeEnum.PickingItem || p.FIssueTypeEnum == FIssueTypeEnum.NoLimit)))
                    {
                        List<LotLpnOnhand> onHandList;

                        if (!lotDic.TryGetValue(item.ItemId, out onHandList))
                        {
                            throw new ValidationException(@"仓库【{0}】不存在物料【{1}】的库存".L10nFormat(wh.Code, item.ItemCode));
                        }

                        // Reloads serial records for this item alone; a package is chosen from
                        // these, while snDic supplies the serials belonging to each on-hand row.
                        var snPackList = loadSnListFunc(new List<double> { item.ItemId });

                        List<PackingLabelSn> packsns;
                        // The break at the end of a successful pass means each BOM line gets at
                        // most one package per warehouse; rows without a usable package are passed
                        // over.
                        foreach (var onhand in onHandList)
                        {
                            // With no serial records for the item, no assignment or detail is made
                            // for this line.
                            if (snPackList.Count > 0)
                            {
                                var key = $"{onhand.LotId}{onhand.ItemId}{onhand.WarehouseId}{onhand.StorageLocationId}{onhand.Lpn}" +
                                          $"{onhand.StorerCode}{onhand.State}{onhand.ProjectNo}{onhand.TaskNo}";

                                // On a cache miss, serials are queried by exact match on every key
                                // field plus a not-scrapped label, ordered by CollectDate, and
                                // cached under the key.
                                if (!snDic.TryGetValue(key, out packsns))
                                {
                                    packsns = My.Query<PackingLabelSn>().Join<PackingLabelEx>((d, l) => d.PackingLabelId == l.Id)
                                        .Where<PackingLabelEx>((p, l) => p.LotId == onhand.LotId && p.ItemId == onhand.ItemId && p.WarehouseId == onhand.WarehouseId && p.StorageLocationId == onhand.StorageLocationId && p.Lpn == onhand.Lpn
                                        && p.StorerCode == onhand.StorerCode && p.OnhandState == onhand.State && p.ProjectNo == onhand.ProjectNo && p.TaskNo == onhand.TaskNo && l.IsScrapped == false)
                                        .OrderBy(p => p.CollectDate).ToList();
                                    snDic.Add(key, packsns);
                                }

                                List<string> packsnCodeList = packsns.Select(d => d.SN).ToList();

                                // The package is the first serial record of the item that also
                                // belongs to this on-hand row and has Qty > 0; its Qty becomes the
                                // requested quantity.
                                var pack = snPackList.Where(q => packsnCodeList.Contains(q.SN) && q.Qty > 0).FirstOrDefault();
                                if (pack == null)
                                {
                                    continue;
                                }

                                var shouldQty = pack.Qty;

                                // ShippingOrderDetailId is left unset here and filled once the
                                // detail is found or created below.
                                var assignData = new ShippingOrderAssign
                                {
                                    AssignId = "D" + assignLineNo,
                                    AssignQty = shouldQty,
                                    ItemId = item.ItemId,
                                    LotId = onhand.LotId,
                                    LotLpnOnhandId = onhand.Id,
                                    Lpn = onhand.Lpn,
                                    OnhandState = onhand.State,
                                    ProjectNo = onhand.ProjectNo,
                                    ShippingOrderId = so.Id,
                                    SourceStorageLocationId = onhand.StorageLocationId,
                                    StorerCode = onhand.StorerCode,
                                    TaskNo = onhand.TaskNo
                                };

                                assignLineNo++;
                                saveAssigns.Add(assignData);



                                // Quantity already planned for this item in the current order; it
                                // is 0 while no detail exists.
                                decimal soDetailDtlExist = 0;

                                var billDtlSoDetail = so.ShippingOrderDetailList.FirstOrDefault(q => q.ItemId == item.ItemId);

                                if (billDtlSoDetail != null)
                                {
                                    soDetailDtlExist = billDtlSoDetail.ExpectQty;
                                }

                                var soDtl = new ShippingOrderDetail();

                                // Remaining = BuildQty − already planned. For example, with
                                // BuildQty 6 and 2 already planned, a package of 8 is cut to 4.
                                if (item.BuildQty - soDetailDtlExist < shouldQty)//投料剩余数量小于本次提货数量
                                {
                                    shouldQty = item.BuildQty - soDetailDtlExist;//剩余数量作为本次提货数量 
                                }

                                // A line whose remaining quantity is already used up moves on to
                                // the next on-hand row.
                                if (shouldQty <= 0) continue;

                                // One detail per item per order: the first package creates it
                                // along with its rules, and later packages add to its ExpectQty.
                                soDtl = so.ShippingOrderDetailList.SingleOrDefault(d => d.ItemId == item.ItemId);
                                if (soDtl == null)
                                {
                                    soDtl = new ShippingOrderDetail
                                    {
                                        LineNo = dtlLineNo.ToString(),
                                        ExpectQty = shouldQty,
                                        ItemId = item.ItemId,
                                        OrderState = ShippingOrderState.Audited,
                                        ShippingOrderId = so.Id
                                    };
                                    soDtl.GenerateId();

                                    var assignRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelAssignRuleData(soDtl.ItemId, wh.Id, so.OrderType, orderCustomerId: so.CustomerId);
                                    if (assignRule == null) throw new ValidationException("未配置默认分配规则".L10N());

                                    soDtl.AssignRuleId = assignRule.Id;

                                    var turnOverRule = AppRuntime.Service.Resolve<StrategyCommonController>().GetEnabelTurnOverRuleData(soDtl.ItemId, wh.Id, so.OrderType, orderCustomerId: so.CustomerId);
                                    if (turnOverRule == null) throw new ValidationException("未配置默认周转规则".L10N());
                                    soDtl.TurnOverRuleId = turnOverRule.Id;


                                    soDtl.OrderNo = bill.BillNo;
                                    soDtl.OrderLineNo = bill.BillLineNo;
                                    soDtl.DontCancel = true;
                                    soDtl.SourceKey = item.SourceKey;
                                    soDtl.ItemManagerName = item.ItemManagerName;
                                    soDtl.SourceErpWarehouseId = item.ErpWarehouseId;

                                    so.ShippingOrderDetailList.Add(soDtl);
                                }
                                else
                                {
                                    soDtl.ExpectQty = soDtl.ExpectQty + shouldQty;
                                }

                                assignData.ShippingOrderDetailId = soDtl.Id;

                                // BuildQty is lowered by the trimmed quantity, not by the full
                                // package quantity.
                                item.BuildQty = item.BuildQty - shouldQty;
                                itemBillDtls.Add(item);

                                dtlLineNo++;

                                ShippingOrderDetailSn soSn = null;
                                // The serial record links the detail, the assignment and the
                                // package label, carrying the trimmed quantity.
                                soSn = new ShippingOrderDetailSn
                                {
                                    Qty = shouldQty,
                                    ShippingOrderDetailId = soDtl.Id,
                                    ShippingOrderId = so.Id,
                                    ShippingOrderAssignId = assignData.Id,
                                    PackLabelSnId = pack.Id,
                                    SN = pack.SN
                                };
                                soSn.GenerateId();
                                so.ShippingOrderSnList.Add(soSn);

                                // The quantity is zeroed and the loop ends after this first
                                // package.
                                shouldQty = shouldQty - shouldQty;
                                break;
                            }
                        }
                        lotDic[item.ItemId] = onHandList;
                    }
                }
                // As in the first method, this persists the current order with all assignments
                // collected so far.
                SaveGraph(so, saveAssigns);
            }
            // Success is returned with an empty message and no data.
            return Success("");
        }
    }
}
