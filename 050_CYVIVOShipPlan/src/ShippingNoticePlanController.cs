/*
 * Manages shipping notice plan rows through their life cycle: searching them with on-hand stock
 * attached, auditing, assigning a shipping warehouse, turning selected rows into shipping orders
 * or inventory allocations, building international packing plans, force-completing, rescheduling
 * and checking stock coverage. Most operations load plans by id with GetShippingNoticePlanByIds,
 * check every row's DeliveryState before changing anything, and save inside one transaction scope.
 * A row moves from Created to Aduited to Executing and ends Finished or Cancel; NoCreateQty holds
 * what is still to be ordered, CreateQty what the next run will take. Suite products are a
 * ParentSuite row plus ChildSuite rows whose FParentRowId equals the parent's FRowId within the
 * same No.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ShipPlan.Datas;
using CYVIVO.ShipPlan.DeliveryPlans;
using CYVIVO.ShipPlan.ViewModels;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Data.Transaction;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Common.Catalogs;
using CYVIVO.Warehouses;
using System.Data;
using CYVIVO.Data;
using CYVIVO.Warehouses.Enums;
using CYVIVO.Inventory.Onhands;
using Newtonsoft.Json;
using CYVIVO.EventMessages.WMS.Shipment.Data;
using CYVIVO.ShipPlan.ShippingNoticePlans.VirtualItemUpload;

namespace CYVIVO.ShipPlan
{
    /// <summary>
    /// Domain controller for ShippingNoticePlan rows; its public methods are virtual and several of
    /// them call each other, so AuditShippingNoticePlans goes through AssignWarehousePlans and most
    /// actions start from GetShippingNoticePlanByIds.
    /// </summary>
    public class ShippingNoticePlanController : DomainController
    {
        /// <summary>
        /// Builds the plan search from the criteria, loads one page, then fills ImmediateInventory
        /// on each row from normal-state on-hand stock for that row's item and warehouse.
        /// </summary>
        public virtual EntityList<ShippingNoticePlan> GetShippingNoticePlans(ShippingNoticePlanCriteria criteria)
        {
            // Only rows flagged IsNoticePlan are ever searched; every later condition narrows this
            // base set.
            var query = this.Query<ShippingNoticePlan>()
                            .Where(
                            p => p.IsNoticePlan  
                            );
            // Each optional criterion below is added only when it has a value, so an empty
            // criteria object returns all notice plans in the requested order and page.
            if (criteria.ErpWarehouseId.HasValue)
            {
                query.Where(p => p.ErpWarehouseId == criteria.ErpWarehouseId);
            }
            if (criteria.SalesDepartment.IsNotEmpty())
            {
                query.Where(p => p.SalesDepartment == criteria.SalesDepartment);
            }
            if (criteria.No.IsNotEmpty())
            {
                // No, WorkNo, ItemManagerName and SaleOrderNo match by substring, while ids,
                // states and types must match exactly.
                query.Where(p => p.No.Contains(criteria.No));
            }
            if (criteria.State.HasValue)
            {
                query.Where(p => p.State == criteria.State.Value);
            }
            if (criteria.States?.Count > 0)
            {
                // States arrive as strings and are turned into enum integers with Convert.ToInt32,
                // so a non-numeric entry throws FormatException before the query runs.
                var states = criteria.States.Cast<string>().Select(s => Convert.ToInt32(s)).ToList();
                if (states.Count > 0)
                {
                    query.Where(p => states.Contains((int)p.State));
                }
            }
            if (criteria.OrderType.HasValue)
            {
                query.Where(p => (int)p.OrderType == (int)criteria.OrderType.Value);
            }
            if (criteria.EnterpriseId.HasValue)
            {
                query.Where(p => p.EnterpriseId == criteria.EnterpriseId.Value);
            }
            if (criteria.CustomerId.HasValue)
            {
                query.Where(p => p.CustomerId == criteria.CustomerId.Value);
            }
            if (criteria.SupplierId.HasValue)
            {
                query.Where(p => p.SupplierId == criteria.SupplierId.Value);
            }
            // The Item join is made only when an item code, item name or the virtual-item filter
            // is asked for, so plain searches avoid the extra join.
            if (criteria.ItemCode.IsNotEmpty() || criteria.ItemName.IsNotEmpty() || criteria.IsFilterVirtual)
            {
                List<string> codes = new List<string>();
                // With IsFilterVirtual, item codes listed in the VIRTUAL_ITEM catalog are
                // collected and excluded through the joined Item's Code.
                if (criteria.IsFilterVirtual)
                {
                    var catalogs = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList("VIRTUAL_ITEM");
                    codes = catalogs.Select(t => t.Code).ToList();
                }
                query.Join<Item>((x, y) => y.Id == x.ItemId)
                    .WhereIf<Item>(criteria.ItemCode.IsNotEmpty(), (x, y) => y.Code.Contains(criteria.ItemCode))
                    .WhereIf<Item>(criteria.ItemName.IsNotEmpty(), (x, y) => y.Name.Contains(criteria.ItemName))
                    .WhereIf<Item>(criteria.IsFilterVirtual, (x, y) => !codes.Contains(y.Code));
            }
            if (criteria.DeliveryDate.BeginValue.HasValue)
            {
                query.Where(p => p.DeliveryDate >= criteria.DeliveryDate.BeginValue.Value);
            }
            if (criteria.DeliveryDate.EndValue.HasValue)
            {
                query.Where(p => p.DeliveryDate <= criteria.DeliveryDate.EndValue.Value);
            }
            // IsFilter hides rows that are already closed, meaning cancelled or finished.
            if (criteria.IsFilter)
            {
                query.Where(p => p.State != DeliveryState.Cancel && p.State != DeliveryState.Finished);
            }
            if (criteria.WorkNo.IsNotEmpty())
            {
                query.Where(p => p.WorkOrder.No.Contains(criteria.WorkNo));
            }
            if (criteria.WarehouseId.HasValue)
            {
                query.Where(p => p.WarehouseId == criteria.WarehouseId.Value);
            }
            if (criteria.TargetWarehouseId.HasValue)
            {
                query.Where(p => p.TargetWarehouseId == criteria.TargetWarehouseId.Value);
            }
            if (criteria.ItemManagerName.IsNotEmpty())
            {
                query.Where(p => p.ItemManagerName.Contains(criteria.ItemManagerName));
            }
            if (criteria.KittingType.HasValue)
            {
                query.Where(p => p.KittingType == criteria.KittingType.Value);
            }
            if (criteria.SaleOrderNo.IsNotEmpty())
            {
                query.Where(p => p.SaleOrderNo.Contains(criteria.SaleOrderNo));
            }
            query.OrderBy(criteria.OrderInfoList);
            // Paging is applied here, so the on-hand lookup below only covers items on the
            // returned page.
            var data = query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
            var itemIds = data.Select(p => p.ItemId).Distinct().ToList();

            // Only on-hand records in OnhandState.Normal count toward the immediate inventory
            // shown.
            var onhands = this.Query<LotLpnOnhand>().Where(p => itemIds.Contains(p.ItemId) && p.State == OnhandState.Normal).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            // The key joins the two ids with a separator, so each item/warehouse pair maps to
            // its own string.
            var onhandsDic = onhands.GroupBy(p => new { p.ItemId, p.WarehouseId }).Select(p => new { name = p.Key.ItemId.ToString() + "|" + p.Key.WarehouseId.ToString(), AvailableQty = p.Sum(g => g.AvailableQty) }).ToDictionary(p => p.name, p => p.AvailableQty);

            // A row with no matching on-hand key still gets a value: TryGetValue sets the out
            // variable to its default on a miss, so ImmediateInventory becomes 0. Example: item 5
            // in warehouse 2 with two normal lots of 30 and 12 available shows 42; the same item
            // in warehouse 3 with no stock shows 0.
            data.ForEach(w =>
            {
                decimal avaliableQty;
                if (onhandsDic.TryGetValue(w.ItemId.ToString() + "|" + w.WarehouseId.ToString(), out avaliableQty))
                    w.ImmediateInventory = avaliableQty;
                else
                    w.ImmediateInventory = avaliableQty;
            });
            return data;
        }

        /// <summary>
        /// Audits a batch: every row must be Created, otherwise the whole call throws and nothing
        /// changes.
        /// </summary>
        public virtual void AuditShippingNoticePlans(List<double> planIds)
        {
            var datas = this.GetShippingNoticePlanByIds(planIds);
            if (datas.Any(p => p.State != DeliveryState.Created))
            {
                throw new ValidationException("发货计划必须是创建状态,才能进行审核操作!".L10N());
            }
            using (var transaction = DbAccesserFactory.TransactionScope())
            {
                // On audit the full remaining quantity becomes the default quantity for the next
                // order run, so CreateQty starts equal to NoCreateQty.
                datas.ForEach(p =>
                {
                    p.CreateQty = p.NoCreateQty;
                    p.State = DeliveryState.Aduited;
                });
                RepositoryFactory.Save(datas);
                // Rows that reached audit without a shipping warehouse get one from the assignment
                // rules in the same transaction; rows that already have a warehouse keep it.
                var groups = datas.Where(p => !p.WarehouseId.HasValue);
                AssignWarehousePlans(groups.Select(p => p.Id).ToList());
                transaction.Complete();
            }
        }
        /// <summary>
        /// 获取物料行数据
        /// </summary>
        /// <param name="planIds"></param>
        /// <param name="eagerLoad"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingNoticePlan> GetShippingNoticePlanByIds(List<double> planIds, bool eagerLoad = true)
        {
            // Null or empty input returns an empty list without touching the database.
            if (planIds == null || planIds.Count == 0)
            {
                return new EntityList<ShippingNoticePlan>();
            }
            // eagerLoad false skips view properties, returning bare rows.
            var load = eagerLoad ? new EagerLoadOptions().LoadWithViewProperty() : null;
            // SplitContains passes the id list to the query lambda as sons, and the rows it
            // returns are the result.
            return planIds.SplitContains(sons => this.Query<ShippingNoticePlan>().Where(p => sons.Contains(p.Id)).ToList(null, load));
        }
        /// <summary>
        /// Despite the parameter name, planIds holds parent FRowId values; the result is the
        /// ChildSuite rows whose FParentRowId is in that list and whose No is in nos, the two tests
        /// being checked independently of each other.
        /// </summary>
        public virtual EntityList<ShippingNoticePlan> GetShippingNoticeParentRowPlans(List<string> planIds, List<string> nos)
        {
            if (planIds == null || planIds.Count == 0)
            {
                return new EntityList<ShippingNoticePlan>();
            }
            return planIds.SplitContains(sons => this.Query<ShippingNoticePlan>().Where(p => nos.Contains(p.No) && sons.Contains(p.FParentRowId) && p.ProductType == ProductType.ChildSuite).ToList());
        }
        /// <summary>
        /// Looks plans up by ERP detail key instead of id, with view properties loaded; null or
        /// empty keys give an empty list.
        /// </summary>
        public virtual EntityList<ShippingNoticePlan> GetShippingNoticePlans(List<string> erpDtlKeys)
        {
            if (erpDtlKeys == null || erpDtlKeys.Count == 0)
            {
                return new EntityList<ShippingNoticePlan>();
            }
            return erpDtlKeys.SplitContains(sons => this.Query<ShippingNoticePlan>().Where(p => sons.Contains(p.ErpDtlKey)).ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }
        /// <summary>
        /// Sets or clears each plan's shipping warehouse from the assignment rule that matches its
        /// order type, item, customer, supplier, enterprise and resource.
        /// </summary>
        public virtual void AssignWarehousePlans(List<double> planIds)
        {
            var datas = GetShippingNoticePlanByIds(planIds);
            // Created, Aduited and Executing rows can be reassigned; any other state in the batch
            // rejects the whole batch.
            if (datas.Any(p => p.State != DeliveryState.Created && p.State != DeliveryState.Aduited && p.State != DeliveryState.Executing))
            {
                throw new ValidationException("发货计划必须是创建、审核、执行中的状态,才能进行分配仓库操作!".L10N());
            }
            var itemIds = datas.Select(p => p.ItemId).Distinct().ToList();
            // Items are fetched once for the batch; a plan whose item is not returned passes a
            // null item to the rule lookup.
            var items = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds);
            using (var transaction = DbAccesserFactory.TransactionScope())
            {
                datas.ForEach(p =>
                {
                    var item = items.FirstOrDefault(t => t.Id == p.ItemId);
                    var rule = AppRuntime.Service.Resolve<AssignWarehouseRuleController>().GetAssignWarehouseRuleData(p.OrderType, item, p.CustomerId, p.SupplierId, p.EnterpriseId, p.ResourceId);
                    // When no rule matches, WarehouseId is set to null, so reassignment can also
                    // remove a warehouse that was set before.
                    p.WarehouseId = rule?.WarehouseId;
                });
                RepositoryFactory.Save(datas);
                transaction.Complete();
            }
        }
        /// <summary>
        /// 创建单据
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void CreateSoByShippingNoticePlans(List<double> planIds, bool isStockPlan = false, Dictionary<double, List<string>> shippingPlanDic = null)
        {
            // Turns the selected plans into shipping orders, or into inventory allocations for the
            // two allocation order types, then lowers each plan's open quantity by what was
            // ordered.
            var soIds = new List<double>();
            var invAllotIds = new List<double>();
            using (var transaction = DbAccesserFactory.TransactionScope())
            {
                // Only ParentSuite and Standard rows from planIds are kept; ChildSuite rows come
                // solely from looking up the children of the selected parents, so selecting a
                // parent always brings its whole suite along.
                var selPlanDatas = new EntityList<ShippingNoticePlan>();
                var plans = this.GetShippingNoticePlanByIds(planIds);
                var parentPlans = plans.Where(TempN => TempN.ProductType == ProductType.ParentSuite);
                var createdPlans = plans.Where(TempN => TempN.ProductType == ProductType.Standard);
                var parentRowIds = plans.Where(TempN => TempN.ProductType == ProductType.ParentSuite).Select(TempN => TempN.FRowId).ToList();
                var nos = parentPlans.Select(p => p.No).Distinct().ToList();
                var childPlans = this.GetShippingNoticeParentRowPlans(parentRowIds, nos);
                selPlanDatas.AddRange(parentPlans);
                selPlanDatas.AddRange(createdPlans);
                selPlanDatas.AddRange(childPlans);
                var noticePlanIds = selPlanDatas.Select(TempN => TempN.Id).ToList();

                DB.Update<ShippingNoticePlan>()
                    .Where(p => noticePlanIds.Contains(p.Id))
                    .Execute();
                // The combined set is read again by id with view properties before any check, so
                // the checks below see the child rows with the same data as the selected ones.
                selPlanDatas = this.GetShippingNoticePlanByIds(noticePlanIds);

                if (selPlanDatas.Any(p => p.State != DeliveryState.Aduited && p.State != DeliveryState.Executing))
                {
                    throw new ValidationException("发货计划必须是审核、执行中状态,才能进行创建发运订单操作!".L10N());
                }
                if (selPlanDatas.Any(p => !p.WarehouseId.HasValue))
                {
                    throw new ValidationException("发货计划的发货仓库不能为空,才能进行创建发运订单操作!".L10N());
                }
                // CreateQty must be in the range (0, NoCreateQty]. Example: NoCreateQty 10 allows
                // CreateQty 1 to 10; 0 or 11 rejects the whole batch.
                if (selPlanDatas.Any(p => p.CreateQty <= 0 || p.CreateQty > p.NoCreateQty))
                {
                    throw new ValidationException("发货计划必须需创单数量大于0且小于等于未建单数,才能进行创建发运订单操作!".L10N());
                }
                //获取创单规则
                var orderTypes = selPlanDatas.Select(p => p.OrderType).Distinct().ToList();
                var rules = GetMergeCreateRules(orderTypes);
                // Every plan's order type must have a rule; a plan whose type has none is
                // refused before any quantity is reduced.
                if (!rules.Any())
                {
                    throw new ValidationException("合并创单规则未初始化数据".L10N());
                }
                if (selPlanDatas.Any(p => !rules.Any(r => r.OrderType == p.OrderType)))
                {
                    throw new ValidationException("合并创单规则未初始化数据".L10N());
                }
                var soParams = new List<SoParam>();
                var allotParams = new List<InvAllotParam>();
                // Each rule handles the rows of its own order type; rows for allocation types go
                // to allocation parameters, all other types to shipping order parameters.
                foreach (var rule in rules)
                {
                    var selPlanData = selPlanDatas.Where(p => p.OrderType == rule.OrderType).ToList();
                    if (selPlanData.Any())
                    {
                        if (rule.OrderType != OrderType.InventoryAllocationRequire && rule.OrderType != OrderType.InventoryAllocationTransfer)
                        {
                            // Standard rows are grouped first with MarkVal 0; suite rows follow
                            // with MarkVal 1, and that call changes flags on the same rule object,
                            // so this order keeps the standard grouping on the rule's stored
                            // flags.
                            var sourceData = selPlanData.Where(p => p.ProductType==ProductType.Standard)?.ToList();
                            if (sourceData.Any())
                            {
                                GetSoParams(sourceData, rule, soParams, 0);
                            }
                            // This set holds both ParentSuite and ChildSuite rows, because the
                            // suite grouping needs the children alongside their parent.
                            var parentData= selPlanData.Where(p => p.ProductType != ProductType.Standard)?.ToList();
                            if (parentData.Any())
                            {
                                Get1ParentSuiteSoParams(parentData, rule, soParams);
                            }
                        }
                        else
                        {
                            GetInvAllotParams(selPlanData, rule, allotParams);
                        }
                    }
                }
                if (soParams.Any())
                {                    
                    // Collects the item ids of every order line so stock-tracking mode can be
                    // checked for all of them at once before any order is created.
                    var itemIds = new List<double>();
                    soParams.ForEach(p =>
                    {
                        itemIds.AddRange(p.SoRequireDtlParams.Select(q => q.ItemId).Distinct().ToList());
                        // When a plan-to-bill-number map is supplied, each order gets the distinct
                        // bill numbers of the plans it contains, joined with commas. Example:
                        // plans 7 and 8 mapped to [P1, P2] and [P2] give PackingRequireBillNo
                        // "P1,P2".
                        if (shippingPlanDic != null)
                        {
                            var nos = new List<string>(); 
                            shippingPlanDic.Where(s=>p.ShippingPlanIds.Contains(s.Key)).ForEach(e => {
                                nos.AddRange(e.Value);
                            });
                            nos = nos.Distinct().ToList();
                            p.PackingRequireBillNo = string.Join(",", nos);
                        }                        
                    });
                    var itemExist = AppRuntime.Service.Resolve<IItemStockData>().CheckItemsIsLocation(itemIds);
                    // A single item outside serial-number location tracking stops the whole run
                    // before any shipping order is created.
                    if (!itemExist)
                        throw new ValidationException("存在不是序列号管理位置跟踪模式的物料，无法支持备料".L10N());
                    soIds.AddRange(AppRuntime.Service.Resolve<IShippingOrder>().CreateSoByShippingNoticePlan(soParams));
                }
                if (allotParams.Any())
                {
                    // Allocation documents are created after shipping orders and inside the same
                    // transaction scope.
                    invAllotIds = AppRuntime.Service.Resolve<IAllocate>().CreateInvAllocateByShipPlan(allotParams);
                }
                // Quantities change only after every order and allocation call has returned, and
                // Aduited rows become Executing while Executing rows stay as they are.
                selPlanDatas.ForEach(p =>
                {
                    if (p.State == DeliveryState.Aduited)
                    {
                        p.State = DeliveryState.Executing;
                    }
                    // The ordered amount is removed from the open quantity and the next default
                    // becomes the remainder. Example: NoCreateQty 10 and CreateQty 4 leave
                    // NoCreateQty 6 and CreateQty 6; a run that orders all 10 leaves both at 0.
                    p.NoCreateQty -= p.CreateQty;
                    p.CreateQty = p.NoCreateQty;
                });
                RepositoryFactory.Save(selPlanDatas);
                transaction.Complete();
            }
        }
        /// <summary>
        /// Returns every merge rule whose order type is in the list; an empty list gives no rules.
        /// </summary>
        public virtual EntityList<MergeCreateRule> GetMergeCreateRules(List<OrderType> orderTypes)
        {
            return this.Query<MergeCreateRule>().Where(p => orderTypes.Contains(p.OrderType)).ToList();
        }
        /// <summary>
        /// Groups plan rows into shipping order parameters and appends them to soParams. Each rule
        /// flag decides whether its field splits orders: when a flag is off the field is replaced
        /// by a fixed value, so rows differing only there share one order. MarkVal 1 also forces
        /// ItemManagerName and ErpWhId to null in the key, so suite rows never split on them.
        /// </summary>
        private void GetSoParams(List<ShippingNoticePlan> selPlanDatas, MergeCreateRule rule, List<SoParam> soParams, int? MarkVal)
        {
            var selplandatasGroups = selPlanDatas.GroupBy(p =>
                                 new
                                 {
                                     p.OrderType,
                                     p.TransactionId,
                                     WarehouseId = p.WarehouseId.Value,
                                     p.StorerCode,
                                     p.EnterpriseId,
                                     p.CustomerId,
                                     p.SupplierId,
                                     DeliveryDate = rule.IsSameDeliveryDate ? p.DeliveryDate : null,
                                     No = rule.IsSameNo ? p.No : string.Empty,
                                     OrderNo = rule.IsSameOrderNo ? p.OrderNo : string.Empty,
                                     WorkOrderId = rule.IsSameWorkNo ? p.WorkOrderId : null,
                                     WorkNo = rule.IsSameWorkNo ? p.WorkOrderNo : string.Empty,
                                     ItemManagerName = MarkVal == 1 ? null : rule.IsSameItemManager ? p.ItemManagerName : string.Empty,
                                     p.ResourceId,
                                     p.Address,
                                     p.CollectCompany,
                                     p.ContactNumber,
                                     p.Connecter,
                                     p.PickUpRemark,
                                     p.PickUpNumber,
                                     p.SalesDepartment,
                                     ErpWhId = MarkVal == 1 ? null : (rule.IsSameErpWh ? p.ErpWarehouseId : null),

                                 }).ToDictionary(p => p.Key, s => s.ToList());
            //多个组合放在soparams
            soParams.AddRange(selplandatasGroups.Distinct().ToList().Select(p => new SoParam
            {
                OrderType = (int)p.Key.OrderType,
                MarkVal = MarkVal,
                TransactionId = p.Key.TransactionId,
                WarehouseId = p.Key.WarehouseId,
                StorerCode = p.Key.StorerCode,
                CustomerId = p.Key.CustomerId,
                SupplierId = p.Key.SupplierId,
                EnterpriseId = p.Key.EnterpriseId,
                DeliveryDate = p.Key.DeliveryDate,
                SaleOrderNo = p.Key.No,
                OrderNo = p.Key.OrderNo,
                IsSameDeliveryDate = rule.IsSameDeliveryDate,
                IsSameOrderNo = rule.IsSameOrderNo,
                IsSameNo = rule.IsSameNo,
                WorkOrderId = p.Key.WorkOrderId,
                WorkNo = p.Key.WorkNo,
                ItemManagerName = p.Key.ItemManagerName,
                Remark = string.Empty,
                Address = p.Key.Address,
                CollectCompany = p.Key.CollectCompany,
                ContactNumber = p.Key.ContactNumber,
                Connecter = p.Key.Connecter,
                PickUpNumber = p.Key.PickUpNumber,
                PickUpRemark = p.Key.PickUpRemark,
                IsSameWorkNo = rule.IsSameWorkNo,
                IsSameItemManager = rule.IsSameItemManager,
                IsSameErpWh = rule.IsSameErpWh,
                ErpWhId = p.Key.ErpWhId,
                ResourceId = p.Key.ResourceId,
                SalesDepartment = p.Key.SalesDepartment,
                ShippingPlanIds = p.Value.Select(s => s.Id).ToList(),
                SoRequireDtlParams = p.Value.Select(t => new SoRequireDtlParam
                {
                    ItemId = t.ItemId,
                    RequireQty = t.CreateQty,
                    ProjectNo = t.ProjectNo,
                    TaskNo = t.TaskNo,
                    LotCode = t.LotCode,
                    ProductBatch = t.ProductBatch,
                    DeliveryDate = t.DeliveryDate,
                    SoRequireNo = t.No,
                    SoRequireDtlNo = t.LineNo.ToString(),
                    OrderNo = t.OrderNo,
                    ItemExtProp = t.ItemExtProp,
                    ItemExtPropName = t.ItemExtPropName,
                    ShipPlanId = t.Id,
                    ErpKey = t.ErpDtlKey,
                    Remark = t.Remark,
                    DtlRemark = t.DtlRemark,
                    SaleUnitCode = t.SaleUnitCode,
                    SaleQty = t.SaleQty,
                    ConsigneeName = t.ConsigneeName,
                    ETailerId = t.ETailerId,
                    ETailerName = t.ETailerName,
                    ETailerAddress = t.ETailerAddress,
                    Phone = t.Phone,
                    WorkNo = t.WorkOrderNo,
                    ItemManagerName = t.ItemManagerName,
                    ErpWarehouseId = t.ErpWarehouseId,
                    ProductType = (int)t.ProductType.Value,
                    FParentRowId = t.FParentRowId,
                    FRowId = t.FRowId,
                    IsGift = t.IsGift,
                    SaleOrderNo = t.SaleOrderNo,
                    FSaleOrderNo = t.DeliveryType == DeliveryType.Stock ? string.Empty : t.SaleOrderNo,
                    FSaleOrderEntryld = t.FSaleOrderEntryld,
                    FBomId = t.FBomId,
                    FBomIdFNumber = t.FBomIdFNumber,
                    DeliveryType = (int?)t.DeliveryType,
                }
                ).ToList()
            }));
        }
        /// <summary>
        /// 获取一阶的成套发货类型数据并塞进SoParam列
        /// </summary>
        /// <param name="selPlanDatas"></param>
        /// <param name="rule"></param>
        /// <param name="soParams"></param>
        private void Get1ParentSuiteSoParams(List<ShippingNoticePlan> selPlanDatas, MergeCreateRule rule, List<SoParam> soParams)
        {
            // Suite orders ignore the item manager and always split by delivery date; these
            // assignments change the rule object the caller passed in.
            rule.IsSameItemManager = false;
            rule.IsSameDeliveryDate = true;
           
            var parentSuites = selPlanDatas.Where(TempN=>TempN.ProductType==ProductType.ParentSuite);
            //仓库、发货日期条件、
            //同仓库变成成品仓

            var finErpWh= Query<ErpWarehouse>().Where(p => p.Name == "成品仓").FirstOrDefault();
            // Each ParentSuite row is grouped with its own ChildSuite rows, those with the same No
            // whose FParentRowId equals the parent's FRowId, and each suite is turned into
            // parameters separately.
            foreach (var ParentSuite in parentSuites)
            {
                var SameSuite = new List<ShippingNoticePlan>();
                var CanCreate1stSo = selPlanDatas.Where(TempN => TempN.FParentRowId == ParentSuite.FRowId && TempN.ProductType == ProductType.ChildSuite && TempN.No == ParentSuite.No).ToList();
                //set id
                if (finErpWh != null && CanCreate1stSo.Any(p => p.ErpWarehouseId == finErpWh.Id))
                {
                    CanCreate1stSo.ForEach(p => p.ErpWarehouseId = finErpWh.Id);
                }

                SameSuite.AddRange(CanCreate1stSo);
                SameSuite.Add(ParentSuite);

                GetSoParams(SameSuite, rule, soParams, 1);
            }
        }
        /// <summary>
        /// Groups allocation-type plans into allocation parameters by source and target warehouse,
        /// storer, project, task, lot, batch, plus the date, numbers and ERP warehouse that the
        /// rule flags keep.
        /// </summary>
        private void GetInvAllotParams(List<ShippingNoticePlan> selPlanDatas, MergeCreateRule rule, List<InvAllotParam> invAllotParams)
        {
            // TargetWarehouseId.Value throws for a row without a target warehouse, so allocation
            // plans need both warehouses set.
            var SplitBy = selPlanDatas.GroupBy(p => new { WarehouseId = p.WarehouseId.Value, TargetWarehouseId = p.TargetWarehouseId.Value, p.StorerCode, p.ItemId, p.ItemExtProp });
            // The check runs only when the rows form more than one group of warehouse pair,
            // storer, item and extended properties; within each such group all rows must share
            // project, task, lot and batch, otherwise the whole run is refused.
            if (SplitBy.Count() > 1) {           
                SplitBy.ForEach(p => {
                    var pp = selPlanDatas.Where(t => t.WarehouseId == p.Key.WarehouseId && t.TargetWarehouseId == p.Key.TargetWarehouseId && t.StorerCode == p.Key.StorerCode && t.ItemId == p.Key.ItemId && t.ItemExtProp == p.Key.ItemExtProp).ToList();
                    var ppp = pp.GroupBy(t => new { t.ProjectNo, t.TaskNo, t.LotCode, t.ProductBatch }).ToList();
                    if (ppp.Count() > 1) { throw new ValidationException("同物料不同指定条件的，不能创建同一调拨单".L10N()); }
                });
            }

            // Unlike shipping orders, allocations do not group by customer, supplier or address,
            // and project, task, lot and batch always split documents.
            var allotplandatasGroups = selPlanDatas.GroupBy(p =>
                                new
                                {
                                    p.OrderType,
                                    WarehouseId = p.WarehouseId.Value,
                                    TargetWarehouseId = p.TargetWarehouseId.Value,
                                    p.StorerCode,
                                    p.ProjectNo,
                                    p.TaskNo,
                                    p.LotCode,
                                    p.ProductBatch,
                                    DeliveryDate = rule.IsSameDeliveryDate ? p.DeliveryDate : null,
                                    No = rule.IsSameNo ? p.No : string.Empty,
                                    OrderNo = rule.IsSameOrderNo ? p.OrderNo : string.Empty,
                                    ErpWarehouseId = rule.IsSameErpWh ? p.ErpWarehouseId : null
                                });
            //多个组合放在soparams
            invAllotParams.AddRange(allotplandatasGroups.Distinct().ToList().Select(p => new InvAllotParam
            {
                OrderType = (int)p.Key.OrderType,
                WarehouseId = p.Key.WarehouseId,
                TargetWarehouseId = p.Key.TargetWarehouseId,
                StorerCode = p.Key.StorerCode,
                ProjectNo = p.Key.ProjectNo,
                TaskNo = p.Key.TaskNo,
                LotCode = p.Key.LotCode,
                ProductBatch = p.Key.ProductBatch,
                DeliveryDate = p.Key.DeliveryDate,
                SaleOrderNo = p.Key.No,
                OrderNo = p.Key.OrderNo,
                IsSameDeliveryDate = rule.IsSameDeliveryDate,
                IsSameOrderNo = rule.IsSameOrderNo,
                IsSameNo = rule.IsSameNo,
                InvAllotReqDtlParams = p.Select(t => new InvAllotReqDtlParam
                {
                    ItemId = t.ItemId,
                    RequireQty = t.CreateQty,
                    ProjectNo = t.ProjectNo,
                    TaskNo = t.TaskNo,
                    LotCode = t.LotCode,
                    ProductBatch = t.ProductBatch,
                    DeliveryDate = t.DeliveryDate,
                    SoRequireNo = t.No,
                    SoRequireDtlNo = t.LineNo.ToString(),
                    OrderNo = t.OrderNo,
                    OrderLineNo = t.OrderLineNo,
                    ItemExtProp = t.ItemExtProp,
                    ItemExtPropName = t.ItemExtPropName,
                    ShipPlanId = t.Id
                }).ToList()
            }).ToList());
        }
        /// <summary>
        /// 强制完成发货计划单
        /// 发货计划单状态为审核、执行中才可以强制关闭
        /// 强制关闭时，判断该计划单创建的套单明细是否已被完全出货，若未全部出货，记录取消数量，并更新已取消量（取消数量=建单未出数量）；
        /// </summary>
        /// <param name="planIds"></param>
        public virtual void ForceCompleteShippingNoticePlans(List<double> planIds)
        {
            // Every row must be Aduited or Executing, otherwise the whole batch is refused.
            var datas = GetShippingNoticePlanByIds(planIds);
            if (datas.Any(p => p.State != DeliveryState.Aduited && p.State != DeliveryState.Executing))
            {
                throw new ValidationException("发货计划必须是审核、执行中状态,才能进行强制完成操作!".L10N());
            }
            var catalogs = AppRuntime.Service.Resolve<CatalogController>().GetCatalogList("VIRTUAL_ITEM");
            var codes = catalogs.Select(t => t.Code);
            // Rows whose item code is not in the VIRTUAL_ITEM catalog must have no unfinished
            // shipping orders; rows for catalog items skip this check.
            var virtualDatas = datas.Where(t => !codes.Contains(t.ItemCode));
            if (virtualDatas.Any())
            {
                if (!AppRuntime.Service.Resolve<IShippingOrder>().ValidationShippingOrderNoticePlanState(virtualDatas.Select(x => x.Id).ToList()))
                {
                    throw new ValidationException("存在未完成的销售出库单，不能强制完成!".L10N());
                }
            }
            Dictionary<double, decimal> planDic = new Dictionary<double, decimal>();
            using (var transaction = DbAccesserFactory.TransactionScope())
            {
                // Packing-plan state is checked inside the transaction before any quantity
                // changes.
                AppRuntime.Service.Resolve<IInterPackingPlan>().ValidateInterPackingState(planIds);
                datas.ForEach(p =>
                 {
                     planDic.Add(p.Id, p.NoCreateQty);
                     // The whole remaining open quantity is cancelled. Example: RequireQty 10,
                     // CancelQty 0, NoCreateQty 10 gives CancelQty 10 and state Cancel; with
                     // NoCreateQty 4 it gives CancelQty 4 and state Finished because part was
                     // ordered. If CancelQty ends above RequireQty, neither branch runs and the
                     // state is left as it was.
                     p.CancelQty += p.NoCreateQty;                             
                     p.NoCreateQty = 0;
                     if (p.CancelQty == p.RequireQty)
                     {
                         p.State = DeliveryState.Cancel;
                     }
                     if (p.CancelQty < p.RequireQty)
                     {
                         p.State = DeliveryState.Finished;
                     }
                     p.CreateQty = 0;
                   
                 });
                RepositoryFactory.Save(datas);
                transaction.Complete();
            }
        }
        /// <summary>
        /// 成套产品，以父项作拆套析的（拆零单的处理逻辑不变，只能拆父项）
        /// 原构件数量和选中的拆套析数量要等比
        /// 原数量X,拆套析单数量Y
        /// 子项总数X1，s1...s9；拆套析单子项数量Y1，s`1...s`9
        /// s1/X-s`1/Y=s2/X-s`2/Y = s[n]/X-s`[n]/Y=a
        /// s1/X-s`1/Y = a
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public virtual EntityList<ShippingNoticePlan> SuiteShippingNoticePlanChangeQty(EntityList<ShippingNoticePlan> list)
        {

            //拿到表头数据，因为只有表头选中才能创建
            List<ShippingNoticePlan> parentList = list.Where(p => p.ProductType == ProductType.ParentSuite).ToList();
            ////筛选出需要判断的数据RowId集合
            List<string> rowIds = parentList.Select(p => p.FRowId).Distinct().ToList();
            //表头数据RowId去表体单里面找关联的数据，数据库找
            EntityList<ShippingNoticePlan> allList = this.Query<ShippingNoticePlan>().Where(p => rowIds.Contains(p.FParentRowId)).ToList();
            //RowId和发货计划单号要和
            Dictionary<string, List<ShippingNoticePlan>> allListDic = allList.GroupBy(p => p.FParentRowId + p.No).ToDictionary(p => p.Key, s => s.ToList());

            foreach (var p in parentList)
            {
                //拿到子项的数据
                List<ShippingNoticePlan> child;
                //进行比例处理，成功后如果不在拆零单集合里塞进去，并显示在underline
                if (allListDic.TryGetValue(p.FRowId + p.No, out child))
                {
                    // Each child takes the parent's ratio of required quantity. Example: parent
                    // RequireQty 10 and CreateQty 4, child RequireQty 30, gives child CreateQty 4
                    // × (30 / 10) = 12.
                    foreach (var childList in child)
                    {
                        //更新数量
                        childList.CreateQty = p.CreateQty * (childList.RequireQty / p.RequireQty);

                        //用明细数据找拆零单数据集合
                        if (list.Any(TempN => TempN.Id == childList.Id))
                        {
                            list.FirstOrDefault(TempN => TempN.Id == childList.Id).CreateQty = childList.CreateQty;
                        }
                        else
                        {
                            list.Add(childList);
                        }
                    }
                }

            }
            return list;
        }
        /// <summary>
        /// 重新计划交货日期
        /// </summary>
        /// <param name="viewModel"></param>
        public virtual void UpdateDeliveryDates(ShippingNoticePlanEditTimesViewModel viewModel)
        {

            // Ids is a comma-separated id list; an empty string, a blank entry or a trailing comma
            // makes double.Parse throw FormatException before anything is written.
            var ids = viewModel.Ids.Split(',').Select(t => double.Parse(t));
            // The new date is written straight to the database for all listed ids, with no state
            // check and no entity save.
            DB.Update<ShippingNoticePlan>()
                .Set(t => t.DeliveryDate, viewModel.Time)
                .Where(t => ids.Contains(t.Id))
                .Execute();

        }
        /// <summary>
        /// 创建国际箱单
        /// </summary>
        /// <param name="data"></param>
        public virtual void CreateShipmentPackings(CreateShipmentPackingData data)
        {
            // InterPackingPlan需要对映物料商品顺序，先把装箱计划用的数据查出来
            var itemrderDic = data.Details.ToDictionary(p => p.ItemId, p => p.GenerateOrder);

            var invAllotIds = new List<double>();
            using (var transaction = DbAccesserFactory.TransactionScope())
            {
                var selPlanDatas = new EntityList<ShippingNoticePlan>();
                // Rows are gathered as in order creation: selected ParentSuite and Standard rows
                // plus the ChildSuite rows of those parents.
                var plans = this.GetShippingNoticePlanByIds(data.ShippingNoticePlanIds);
                var parentPlans = plans.Where(TempN => TempN.ProductType == ProductType.ParentSuite);
                var createdPlans = plans.Where(TempN => TempN.ProductType == ProductType.Standard);                
                var parentRowIds = plans.Where(TempN => TempN.ProductType == ProductType.ParentSuite).Select(TempN => TempN.FRowId).ToList();
                var nos = parentPlans.Select(p => p.No).Distinct().ToList();
                var childPlans = this.GetShippingNoticeParentRowPlans(parentRowIds, nos);
                selPlanDatas.AddRange(parentPlans);
                selPlanDatas.AddRange(createdPlans);
                selPlanDatas.AddRange(childPlans);
                var planIds = selPlanDatas.Select(TempN => TempN.Id).ToList();

                DB.Update<ShippingNoticePlan>()
                    .Where(p => planIds.Contains(p.Id))
                    .Execute();
                selPlanDatas = this.GetShippingNoticePlanByIds(planIds);

                if (selPlanDatas.Any(p => p.State != DeliveryState.Aduited && p.State != DeliveryState.Executing))
                {
                    throw new ValidationException("发货计划必须是审核、执行中状态,才能进行创建国际箱单操作!".L10N());
                }
                // Only rows of the sales department named 国际销售部 may build international packing
                // plans.
                if (selPlanDatas.Any(p =>p.SalesDepartment != "国际销售部"))
                {
                    throw new ValidationException("发货计划必须是国际销售部,才能进行创建国际箱单操作!".L10N());
                }               
                // Here CreateQty is checked against CanBuildQty, the quantity still free for
                // packing, not against NoCreateQty. Example: CanBuildQty 8 allows 1 to 8.
                if (selPlanDatas.Any(p => p.CreateQty <= 0 || p.CreateQty > p.CanBuildQty))
                {
                    throw new ValidationException("发货计划必须需创单数量大于0且小于等于未建箱数,才能进行创建国际箱单操作!".L10N());
                }
                // All rows must share delivery date, warehouse, customer and address; a second
                // group rejects the request, so one call yields one packing plan.
                var plangroup = selPlanDatas.GroupBy(p =>
               new
               {
                   DeliveryDate = p.DeliveryDate,
                   WarehouseId = p.WarehouseId,
                   CustomerId = p.CustomerId,
                   Address=p.Address,
               }).ToDictionary(p => p.Key, p => p.ToList());
                if (plangroup.Count()>1)
                {
                    throw new ValidationException("必须是同个客户，同个地址，同发货时间，同发货仓库，才允许推同一个装箱计划!".L10N());
                }

                //创建装箱清单
                var datas = new List<CreateInterPackingPlanData>();
                // One Guid is shared by every packing line from this call, tying them into one
                // batch.
                var createGuid = System.Guid.NewGuid().ToString();
                selPlanDatas.ForEach(p =>
                {
                    // An item missing from the details gets the default GenerateOrder from
                    // TryGetValue instead of failing.
                    itemrderDic.TryGetValue(p.ItemId, out var order);
                    if (p.State == DeliveryState.Aduited)
                    {
                        p.State = DeliveryState.Executing;
                    }
                    // Packing moves quantity from buildable to boxed. Example: CanBuildQty 8,
                    // BuildBoxQty 0, CreateQty 5 give 3 and 5.
                    p.CanBuildQty -= p.CreateQty;
                    p.BuildBoxQty += p.CreateQty;
                    datas.Add(new CreateInterPackingPlanData() { ShippingNoticePlanId = p.Id, Qty = p.CreateQty, CreateGuid = createGuid, ItemId = p.ItemId, GenerateOrder = order });
                });
                // Packing specs are updated before the packing plans are created, and plan rows
                // are saved last, all in the same transaction.
                AppRuntime.Service.Resolve<IInterPackingPlan>().UpdateItemPackingSpec(data);
                AppRuntime.Service.Resolve<IInterPackingPlan>().CreateInterPackingPlans(datas);
                RepositoryFactory.Save(selPlanDatas);
                transaction.Complete();
            }
        }
        /// <summary>
        /// 成品缺料预警分析
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public virtual StockkittingViewData StockPlanAnalys(List<double> ids, bool isBuyOnWay, bool isMakeOnWay)
        {
            StockkittingViewData stockkittingViewData = new StockkittingViewData();
            var stockPlans = this.GetShippingNoticePlanByIds(ids);

            var itemIds = stockPlans.Select(p => p.ItemId).Distinct().ToList();
            // WarehouseId.Value throws for a plan without a warehouse, which happens before
            // CheckPlans runs.
            var whIds = stockPlans.Select(p => p.WarehouseId.Value).ToList();
            List<string> itemNames = new List<string>();
            // Plan checks run before on-hand data is gathered, so invalid plans fail without
            // loading stock.
            CheckPlans(stockPlans, whIds);

            var allOnhandDatas = AppRuntime.Service.Resolve<IKitting>().SetOnhandList(whIds, itemIds, isBuyOnWay, isMakeOnWay);
            stockPlans.ForEach(p =>
            {
                var lastTime = p.DeliveryDate;
                // Empty storer, project and task values become "*", so those fields match stock
                // records marked "*".
                var storerCode = p.StorerCode.IsNullOrEmpty() ? "*" : p.StorerCode;
                var ProjectNo = p.ProjectNo.IsNullOrEmpty() ? "*" : p.ProjectNo;
                var TaskNo = p.TaskNo.IsNullOrEmpty() ? "*" : p.TaskNo;
                var assignids = new List<double>();
                var onhandDatas = GetOnHandData(allOnhandDatas, storerCode, ProjectNo, TaskNo, lastTime);
                // With no usable stock at all the plan is marked Short; the shortage branch below
                // also sets Short when coverage falls short.
                if (onhandDatas.Count == 0)
                {
                    p.KittingType = KittingType.Short;
                }

                var newonhandDatas = SelectOnhandDatasByItemExtPorp(p.ItemExtPropName, onhandDatas);
                var onhandIds = newonhandDatas.Select(f => f.Id).ToList();

                //判断可用量和现有量
                var orderonhandGroup = onhandDatas.Where(q => onhandIds.Contains(q.Id) && !assignids.Contains(q.Id) && q.ItemId == p.ItemId && q.AvailableQty > 0 && (q.QtyFrom == 0 || q.FinishDate <= lastTime) && q.WarehouseId == p.WarehouseId)
                    .OrderBy(q => q.WarehouseId).ThenBy(q => q.LotCode).ThenBy(q => q.QtyFrom).ToList();

                var availableQty = orderonhandGroup.Sum(q => q.AvailableQty);
                var nowqty= orderonhandGroup.Sum(q => q.NowQty);
                // When coverage is enough, records are drawn in order until CreateQty is met.
                // Example: need 10 from records of 6 and 8 takes 6, then 4, leaving the second
                // record at 4 available.
                if (availableQty >= p.CreateQty)
                {

                    var needQty = p.CreateQty;
                    orderonhandGroup.ForEach(f =>
                    {
                        if (needQty > 0)
                        {
                            var cutQty = needQty;
                            if (f.AvailableQty >= needQty)
                                needQty = 0;
                            else
                            {
                                needQty -= f.AvailableQty;
                                cutQty = f.AvailableQty;
                            }
                            f.AvailableQty -= cutQty;

                            // The record that completes the need decides the type: source 0 gives
                            // Qualified, 2 gives Kitting, 3 gives Neat.
                            if (needQty == 0)
                            {
                                if (f.QtyFrom == 0)
                                    p.KittingType = KittingType.Qualified;
                                if (f.QtyFrom == 2)
                                    p.KittingType = KittingType.Kitting;
                                else
                                if (f.QtyFrom == 3)
                                    p.KittingType = KittingType.Neat;
                            }
                            if (f.AvailableQty == 0)
                                assignids.Add(f.Id);

                            StockPlanAssignViewModel stockPlanAssignViewModel = new StockPlanAssignViewModel()
                            {
                                StockPlanId = p.Id,
                                Qty = cutQty,
                                WarehouseId = p.WarehouseId,
                                LotCode = f.LotCode,
                                WarehouseCode = p.Warehouse.Code,
                                WarehouseName = p.Warehouse.Name,
                                NowQty = f.NowQty,
                                ShortQty = needQty == 0 ? 0 : needQty - f.AvailableQty
                            };
                            stockkittingViewData.stockPlanAssigns.Add(stockPlanAssignViewModel);
                        }
                    });
                }
                else
                {
                    // When coverage falls short, every candidate is listed with its full available
                    // quantity and a running shortage. Example: need 10 from records of 3 and 2
                    // lists ShortQty 7, then 5.
                    var needQty = p.CreateQty;
                    itemNames.Add(p.ItemCode);
                    p.KittingType = KittingType.Short;
                    orderonhandGroup.ForEach(f =>
                    {
                        StockPlanAssignViewModel stockPlanAssignViewModel = new StockPlanAssignViewModel()
                        {
                            StockPlanId = p.Id,
                            NowQty = f.NowQty,
                            Qty = f.AvailableQty,
                            WarehouseId = p.WarehouseId,
                            LotCode = p.LotCode,
                            WarehouseCode = p.Warehouse.Code,
                            WarehouseName = p.Warehouse.Name,
                            ShortQty = needQty - f.AvailableQty
                        };
                        needQty -= f.AvailableQty;
                        stockkittingViewData.stockPlanAssigns.Add(stockPlanAssignViewModel);
                    });
                }
                // Each plan is saved as soon as it is analysed, and the whole list is saved again
                // at the end.
                RepositoryFactory.Save(p);
            });
            stockkittingViewData.stockPlans.AddRange(stockPlans);
            RepositoryFactory.Save(stockPlans);
            return stockkittingViewData;
        }
        /// <summary>
        /// Keeps stock records whose extended properties match the plan's, compared as
        /// ';'-separated parts in any order. Example: "A;B" matches "B;A" but not "A;B;C". With no
        /// plan properties every record is kept; otherwise records without properties are dropped.
        /// </summary>
        private List<AnalysOnhandData> SelectOnhandDatasByItemExtPorp(string itemPropName, List<AnalysOnhandData> analysOnhands)
        {
            if (itemPropName.IsNullOrEmpty())
                return analysOnhands.ToList();
            else
            {
                var newAnalysOnhands = new List<AnalysOnhandData>();
                var propArray = itemPropName.Split(';');
                analysOnhands.Where(f => f.ItemExtPropName.IsNotEmpty()).ForEach(p =>
                {
                    var onhandPropArray = p.ItemExtPropName.Split(';');
                    if (onhandPropArray.Length == propArray.Length)
                    {
                        var flag = true;
                        propArray.ForEach(f =>
                        {
                            if (!onhandPropArray.Contains(f))
                            {
                                flag = false;
                            }
                        });
                        if (flag)
                        {
                            newAnalysOnhands.Add(p);
                        }
                    }
                });
                return newAnalysOnhands;
            }
        }
        /// <summary>
        /// Filters stock by source: source 0 matches storer, project and task with no date; source
        /// 2 also needs FinishDate by lastTime; source 3 needs only the date; other sources are
        /// dropped.
        /// </summary>
        private List<AnalysOnhandData> GetOnHandData(List<AnalysOnhandData> onhandDatas, string StoreCode, string ProjectNo, string TaskNo, DateTime? lastTime)
        {
            var newAnalysOnhandDatas = new List<AnalysOnhandData>();
            onhandDatas.ForEach(p =>
            {
                switch (p.QtyFrom)
                {
                    case 0:
                        if (CheckOnHandByAsnOrHand(p, StoreCode, ProjectNo, TaskNo, null))
                        {
                            newAnalysOnhandDatas.Add(p);
                        }
                        break;
                    case 2:
                        if (CheckOnHandByAsnOrHand(p, StoreCode, ProjectNo, TaskNo, lastTime))
                        {
                            newAnalysOnhandDatas.Add(p);
                        }
                        break;
                    case 3:
                        // With a null lastTime this lifted comparison is false, so source 3 stock
                        // is dropped.
                        if (p.FinishDate <= lastTime)
                        {
                            newAnalysOnhandDatas.Add(p);
                        }
                        break;
                    default:
                        break;
                }
            });
            return newAnalysOnhandDatas;
        }
        /// <summary>
        /// Storer must match exactly, while a stock record whose project or task is "*" matches any
        /// plan value; lastTime adds a finish-date limit only when given.
        /// </summary>
        private bool CheckOnHandByAsnOrHand(AnalysOnhandData hand, string StoreCode, string ProjectNo, string TaskNo, DateTime? lastTime)
        {
            if (lastTime != null)
            {
                if (hand.StoreCode == StoreCode && (hand.ProjectNo == ProjectNo || hand.ProjectNo == "*") && (hand.TaskNo == TaskNo || hand.TaskNo == "*") && hand.FinishDate <= lastTime)
                {
                    return true;
                }
            }
            else
            {
                if (hand.StoreCode == StoreCode && (hand.ProjectNo == ProjectNo || hand.ProjectNo == "*") && (hand.TaskNo == TaskNo || hand.TaskNo == "*"))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 检查计划单数据
        /// </summary>
        /// <param name="stockPlans"></param>
        /// <param name="whIds"></param>
        private void CheckPlans(EntityList<ShippingNoticePlan> stockPlans, List<double> whIds)
        {
            if (stockPlans.Any(p => p.CreateQty == 0))
            {
                throw new ValidationException("发货计划需创单数不能为0".L10N());
            }
            if (stockPlans.Any(p => p.State == DeliveryState.Created || p.State == DeliveryState.Cancel || p.State == DeliveryState.Finished))
            {
                throw new ValidationException("单据不能是创建、取消、完成状态".L10N());
            }
            var warehouses = AppRuntime.Service.Resolve<WarehouseController>().GetWarehouses(whIds);
            if (warehouses.Any(p => p.IsFrozen || p.State == State.Disabled))
            {
                throw new ValidationException("所选单据存在冻结或禁用的发货仓库".L10N());
            }
        }

        /// <summary>
        /// Runs the virtual-item ERP upload as a chain of steps (push, save for batchNo, submit,
        /// audit) linked with SetNext, returning the strings Run produces.
        /// </summary>
        public virtual List<string> VirtualItemUploadErp(string batchNo)
        {           
            return new VirtualItemUploadExecutor()                     
                     .SetNext(new SaleOutSOPush())
                     .SetNext(new SaleOutSOSave(batchNo))
                     .SetNext(new SaleOutSOSubmit())
                     .SetNext(new SaleOutSOAudit())
                     .Run();
        }
    }
}
