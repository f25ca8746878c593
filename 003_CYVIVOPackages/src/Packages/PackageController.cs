/*
 * Read-only query service over item package rules, their per-level details, packing units and UDI
 * links; callers reach it through Instance. Most methods that take an id or code list return an
 * empty result for null or empty input. Before querying, they de-duplicate the list with Distinct
 * and hand it to SplitContains, whose temp list drives a Contains filter. Detail queries that care
 * about package levels sort by Qty ascending, so the smallest, innermost level comes first.
 * Several single-result helpers reuse GetItemPackageRuleDetails or
 * GetItemPackageRuleDetailsByItemId and then pick from that ordered list in memory. No method here
 * saves anything: SetUdiItemProduct only decides which new links still need saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.Packages.Packages;
using CYVIVO.Packages.Packages.Datas;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 包装控制器：物料包装规则、规则明细（各级包装）与包装单位的查询
    /// </summary>
    public class PackageController : DomainController
    {
        /// <summary>
        /// 当前服务容器中的包装控制器
        /// </summary>
        public static PackageController Instance
        {
            // Resolved from the service container on every access rather than held in a field.
            get { return AppRuntime.Service.Resolve<PackageController>(); }
        }

        #region 包装规则

        /// <summary>
        /// 获取物料的全部包装规则
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRule> GetItemPackageRuleByItemId(double itemId)
        {
            // Returns every rule of the item, default or not, with no ordering applied.
            return Query<ItemPackageRule>().Where(p => p.ItemId == itemId).ToList();
        }

        /// <summary>
        /// 获取物料的包装规则，编码为空时返回物料的全部规则
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="code">包装规则编码</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRule> GetItemPackageRule(double itemId, string code)
        {
            var query = Query<ItemPackageRule>().Where(p => p.ItemId == itemId);
            if (!code.IsNullOrEmpty())
                query.Where(p => p.Code == code);
            return query.ToList();
        }

        /// <summary>
        /// 获取物料的默认包装规则
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <returns>没有默认规则时为 null</returns>
        public virtual ItemPackageRule GetDefaultItemPackageRuleByItemId(double itemId)
        {
            // If more than one rule of the item is flagged IsDefault, FirstOrDefault returns one
            // of them with no ordering applied; if none is flagged, the result is null.
            return Query<ItemPackageRule>().Where(p => p.ItemId == itemId && p.IsDefault).FirstOrDefault();
        }

        /// <summary>
        /// 获取多个物料的默认包装规则
        /// </summary>
        /// <param name="itemIds">物料Id</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRule> GetDefaultItemPackageRuleByItemId(List<double> itemIds)
        {
            // Delegates with withView left at false, so view properties are not eager-loaded by
            // this overload.
            return GetDefaultItemPackageRuleByItemIds(itemIds);
        }

        /// <summary>
        /// 获取多个物料的默认包装规则
        /// </summary>
        /// <param name="itemIds">物料Id</param>
        /// <param name="withView">是否加载视图属性（物料编码、名称）</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRule> GetDefaultItemPackageRuleByItemIds(List<double> itemIds, bool withView = false)
        {
            // Null or empty input returns a new empty list without running any query.
            if (itemIds == null || itemIds.Count == 0) return new EntityList<ItemPackageRule>();
            // When withView is false, eagerLoad stays null and is passed to ToList as it is.
            var eagerLoad = withView ? new EagerLoadOptions().LoadWithViewProperty() : null;
            // Ids are de-duplicated before SplitContains so the same id is not repeated in the
            // Contains filter. An item with several default rules still yields several rows.
            return itemIds.Distinct().ToList().SplitContains(temp => Query<ItemPackageRule>()
                .Where(p => temp.Contains(p.ItemId) && p.IsDefault)
                .ToList(null, eagerLoad));
        }

        /// <summary>
        /// 按Id获取包装规则
        /// </summary>
        /// <param name="ids">包装规则Id</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRule> GetItemPackageRules(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<ItemPackageRule>();
            // Ids with no matching rule produce no row, so the result can be shorter than the
            // input list.
            return ids.Distinct().ToList().SplitContains(temp => Query<ItemPackageRule>().Where(p => temp.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 按编码获取包装规则
        /// </summary>
        /// <param name="codes">包装规则编码</param>
        /// <param name="eagerLoad">贪婪加载</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRule> GetItemPackageRules(List<string> codes, EagerLoadOptions eagerLoad = null)
        {
            if (codes == null || codes.Count == 0) return new EntityList<ItemPackageRule>();
            // Unlike the id overload, the caller's eagerLoad is forwarded to each query built
            // inside SplitContains.
            return codes.Distinct().ToList().SplitContains(temp => Query<ItemPackageRule>().Where(p => temp.Contains(p.Code)).ToList(null, eagerLoad));
        }

        /// <summary>
        /// 按编码获取包装规则
        /// </summary>
        public virtual EntityList<PackageRule> GetPackageRules(List<string> codes, EagerLoadOptions eagerLoad = null)
        {
            if (codes == null || codes.Count == 0) return new EntityList<PackageRule>();
            // Same pattern as the item rule lookup by code, but over the generic PackageRule
            // entity.
            return codes.Distinct().ToList().SplitContains(temp => Query<PackageRule>().Where(p => temp.Contains(p.Code)).ToList(null, eagerLoad));
        }

        #endregion

        #region 包装规则明细

        /// <summary>
        /// 按明细Id获取包装规则明细
        /// </summary>
        /// <param name="ids">明细Id</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetItemPackageRuleDetails(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<ItemPackageRuleDetail>();
            return ids.Distinct().ToList().SplitContains(temp => Query<ItemPackageRuleDetail>().Where(p => temp.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 获取包装规则的全部明细，按数量从小到大（由内到外）
        /// </summary>
        /// <param name="itemPackageRuleId">包装规则Id</param>
        /// <param name="eagerLoad">贪婪加载</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetItemPackageRuleDetails(double itemPackageRuleId, EagerLoadOptions eagerLoad = null)
        {
            // Sorting by Qty puts the innermost level first; GetBoxItemPackageRuleDetail relies on
            // this order to pick the smallest carton level.
            return Query<ItemPackageRuleDetail>().Where(p => p.ItemPackageRuleId == itemPackageRuleId)
                .OrderBy(p => p.Qty).ToList(null, eagerLoad);
        }

        /// <summary>
        /// 获取包装规则的明细（含视图属性时传入贪婪加载）；可按包装单位、是否序列号管理筛选，为空时不筛选
        /// </summary>
        public virtual EntityList<ItemPackageRuleDetail> GetItemPackageRuleDetailsByRuleId(double itemPackageRuleId, double? packageUnitId = null, bool? isSequence = null, EagerLoadOptions loadOptions = null)
        {
            var query = Query<ItemPackageRuleDetail>().Where(p => p.ItemPackageRuleId == itemPackageRuleId);
            if (packageUnitId.HasValue)
                query.Where(p => p.PackageUnitId == packageUnitId.Value);
            if (isSequence.HasValue)
                query.Where(p => p.IsSequence == isSequence.Value);
            // The result is ordered by Qty, innermost level first, and the caller's loadOptions
            // are passed through.
            return query.OrderBy(p => p.Qty).ToList(null, loadOptions);
        }

        /// <summary>
        /// 获取多个包装规则的明细
        /// </summary>
        /// <param name="itemPackageRuleIds">包装规则Id</param>
        /// <param name="withView">是否加载视图属性（包装单位编码、名称）</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetItemPackageRuleDetailList(List<double> itemPackageRuleIds, bool withView = false)
        {
            if (itemPackageRuleIds == null || itemPackageRuleIds.Count == 0) return new EntityList<ItemPackageRuleDetail>();
            var eagerLoad = withView ? new EagerLoadOptions().LoadWithViewProperty() : null;
            // Unlike GetItemPackageRuleDetails(double), no ordering is applied here; callers that
            // need the levels in order sort by Qty themselves, as GetItemPackageRuleDtlDatas does.
            return itemPackageRuleIds.Distinct().ToList().SplitContains(temp => Query<ItemPackageRuleDetail>()
                .Where(p => temp.Contains(p.ItemPackageRuleId))
                .ToList(null, eagerLoad));
        }

        /// <summary>
        /// 获取多个包装规则的明细（同 GetItemPackageRuleDetailList）
        /// </summary>
        public virtual EntityList<ItemPackageRuleDetail> GetItemPkgRuleDtlList(List<double> itemPackageRuleIds)
        {
            // Always loads without view properties.
            return GetItemPackageRuleDetailList(itemPackageRuleIds);
        }

        /// <summary>
        /// 获取多个包装规则的明细数据，每个规则的明细按数量从小到大编层级序号（从 1 起）
        /// </summary>
        /// <param name="itemPackageRuleIds">包装规则Id</param>
        /// <returns></returns>
        public virtual List<ItemPackageRuleDtlData> GetItemPackageRuleDtlDatas(List<double> itemPackageRuleIds)
        {
            var result = new List<ItemPackageRuleDtlData>();
            // The details come back unordered and without view properties; the grouping and
            // sorting below impose the level order.
            var details = GetItemPackageRuleDetailList(itemPackageRuleIds);
            // Each rule's details form one group, so a rule with no details produces no entries.
            foreach (var group in details.GroupBy(p => p.ItemPackageRuleId))
            {
                // index restarts at 1 for every rule, so Index is a level within its own rule, not
                // a position in the whole result.
                int index = 1;
                // Example: a rule with details of Qty 100, 1 and 10 gets Index 1 for Qty 1, 2 for
                // Qty 10 and 3 for Qty 100. Equal quantities keep their loaded order because
                // OrderBy is stable.
                foreach (var detail in group.OrderBy(p => p.Qty))
                {
                    result.Add(new ItemPackageRuleDtlData
                    {
                        Id = detail.Id,
                        ItemPackageRuleId = detail.ItemPackageRuleId,
                        PackageUnitId = detail.PackageUnitId,
                        Qty = detail.Qty,
                        Index = index++,
                        NumberRuleId = detail.NumberRuleId,
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// 按包装规则Id获取明细
        /// </summary>
        /// <param name="itemPackageRuleIds">包装规则Id</param>
        /// <param name="eagerLoad">贪婪加载</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetItemPackageRuleDetailById(List<double> itemPackageRuleIds, EagerLoadOptions eagerLoad = null)
        {
            // Same query as GetItemPackageRuleDetailList, but it takes the caller's
            // EagerLoadOptions instead of a withView flag.
            if (itemPackageRuleIds == null || itemPackageRuleIds.Count == 0) return new EntityList<ItemPackageRuleDetail>();
            return itemPackageRuleIds.Distinct().ToList().SplitContains(temp => Query<ItemPackageRuleDetail>()
                .Where(p => temp.Contains(p.ItemPackageRuleId))
                .ToList(null, eagerLoad));
        }

        /// <summary>
        /// 获取物料的包装规则明细：给出规则时取该规则，否则取物料的默认规则；给出包装单位时只取该级
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <param name="itemPackageRuleId">包装规则Id</param>
        /// <param name="packageUnitId">包装单位Id</param>
        /// <param name="eagerLoad">贪婪加载</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetItemPackageRuleDetailsByItemId(double itemId, double? itemPackageRuleId = null, double? packageUnitId = null, EagerLoadOptions eagerLoad = null)
        {
            var query = Query<ItemPackageRuleDetail>();
            // A given rule Id takes precedence, and in that branch itemId is not used at all.
            if (itemPackageRuleId.HasValue)
            {
                query.Where(p => p.ItemPackageRuleId == itemPackageRuleId.Value);
            }
            else
            {
                query.Join<ItemPackageRule>((d, r) => d.ItemPackageRuleId == r.Id)
                    .Where<ItemPackageRule>((d, r) => r.ItemId == itemId && r.IsDefault);
            }
            if (packageUnitId.HasValue)
                query.Where(p => p.PackageUnitId == packageUnitId.Value);
            // Sorting by Qty means callers that pick with FirstOrDefault, such as
            // GetItemMasterUnit and GetSeqItemPackageRuleDetail(double), get the smallest-quantity
            // match when several qualify.
            return query.OrderBy(p => p.Qty).ToList(null, eagerLoad);
        }

        /// <summary>
        /// 获取包装规则中某个包装单位的明细
        /// </summary>
        /// <param name="itemPackageRuleId">包装规则Id</param>
        /// <param name="packageUnitId">包装单位Id</param>
        /// <returns>规则中没有该包装单位时为 null</returns>
        public virtual ItemPackageRuleDetail GetItemPackageRuleDetail(double itemPackageRuleId, double packageUnitId)
        {
            // If the rule lists the same unit more than once, one of those details is returned
            // with no ordering applied.
            return Query<ItemPackageRuleDetail>()
                .Where(p => p.ItemPackageRuleId == itemPackageRuleId && p.PackageUnitId == packageUnitId)
                .FirstOrDefault();
        }

        /// <summary>
        /// 获取包装规则中某个包装单位的明细（含视图属性）
        /// </summary>
        public virtual ItemPackageRuleDetail GetItemPackageRuleDetailData(double itemPackageRuleId, double packageUnitId)
        {
            return Query<ItemPackageRuleDetail>()
                .Where(p => p.ItemPackageRuleId == itemPackageRuleId && p.PackageUnitId == packageUnitId)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取包装规则中比给出的包装单位高一级的明细（所含数量更大的下一级）
        /// </summary>
        /// <param name="itemPackageRuleId">包装规则Id</param>
        /// <param name="packageUnitId">当前包装单位Id</param>
        /// <returns>已是最高一级或没有该包装单位时为 null</returns>
        public virtual ItemPackageRuleDetail GetNextItemPackageRuleDetailData(double itemPackageRuleId, double packageUnitId)
        {
            // The details arrive sorted by Qty with view properties loaded, and the search below
            // runs in memory on this list.
            var details = GetItemPackageRuleDetails(itemPackageRuleId, new EagerLoadOptions().LoadWithViewProperty());
            // If the unit appears more than once, the sorted list makes the smallest-quantity
            // occurrence the current one.
            var current = details.FirstOrDefault(p => p.PackageUnitId == packageUnitId);
            if (current == null) return null;
            // Strictly greater Qty means a level with the same quantity is skipped. Example: with
            // levels of Qty 1, 12 and 144, giving the 12 unit returns the 144 level, and giving
            // the 144 unit returns null.
            return details.Where(p => p.Qty > current.Qty).OrderBy(p => p.Qty).FirstOrDefault();
        }

        /// <summary>
        /// 获取包装规则的主单位明细
        /// </summary>
        /// <param name="itemPackageRuleId">包装规则Id</param>
        /// <returns></returns>
        public virtual ItemPackageRuleDetail GetMasterItemPackageRuleDetail(double itemPackageRuleId)
        {
            // If several details are flagged IsMasterUnit, one of them is returned with no
            // ordering applied.
            return Query<ItemPackageRuleDetail>()
                .Where(p => p.ItemPackageRuleId == itemPackageRuleId && p.IsMasterUnit)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取包装规则的主单位明细（规则为空时为 null）
        /// </summary>
        public virtual ItemPackageRuleDetail GetMasterItemPackageRuleDetail(double? itemPackageRuleId)
        {
            if (!itemPackageRuleId.HasValue) return null;
            return GetMasterItemPackageRuleDetail(itemPackageRuleId.Value);
        }

        /// <summary>
        /// 获取多个包装规则的主单位明细
        /// </summary>
        /// <param name="itemPackageRuleIds">包装规则Id</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetMasterUnitItemPackageRuleDetails(List<double> itemPackageRuleIds)
        {
            if (itemPackageRuleIds == null || itemPackageRuleIds.Count == 0) return new EntityList<ItemPackageRuleDetail>();
            // A rule with more than one master-unit detail contributes more than one row here;
            // GetItemsMasterUnit then keeps only the first of them per rule.
            return itemPackageRuleIds.Distinct().ToList().SplitContains(temp => Query<ItemPackageRuleDetail>()
                .Where(p => temp.Contains(p.ItemPackageRuleId) && p.IsMasterUnit)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 获取物料默认包装规则的主单位明细
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <returns>物料没有默认规则或规则没有主单位时为 null</returns>
        public virtual ItemPackageRuleDetail GetItemMasterUnit(double itemId)
        {
            // No rule Id is passed, so GetItemPackageRuleDetailsByItemId takes its branch without
            // a rule Id. In the Qty-ordered list it returns, the first master-unit detail wins.
            return GetItemPackageRuleDetailsByItemId(itemId, eagerLoad: new EagerLoadOptions().LoadWithViewProperty())
                .FirstOrDefault(p => p.IsMasterUnit);
        }

        /// <summary>
        /// 获取多个物料默认包装规则的主单位明细，键为物料Id（没有主单位的物料不在其中）
        /// </summary>
        /// <param name="itemIds">物料Id</param>
        /// <returns></returns>
        public virtual Dictionary<double, ItemPackageRuleDetail> GetItemsMasterUnit(List<double> itemIds)
        {
            var result = new Dictionary<double, ItemPackageRuleDetail>();
            // Default rules are loaded without view properties; only their Id and ItemId are used
            // below.
            var rules = GetDefaultItemPackageRuleByItemIds(itemIds);
            // With no default rules, the master-unit query is skipped and the empty dictionary is
            // returned.
            if (rules.Count == 0) return result;
            var details = GetMasterUnitItemPackageRuleDetails(rules.Select(p => p.Id).ToList());
            foreach (var rule in rules)
            {
                // A linear search over the loaded details; the first master-unit detail belonging
                // to this rule is used.
                var detail = details.FirstOrDefault(p => p.ItemPackageRuleId == rule.Id);
                // ContainsKey keeps the first rule seen for an item that has several default
                // rules, so Add never meets a duplicate key. Example: for items 5 and 6, where
                // only item 5's default rule has a master-unit detail, the dictionary holds the
                // single key 5.
                if (detail != null && !result.ContainsKey(rule.ItemId))
                    result.Add(rule.ItemId, detail);
            }
            return result;
        }

        /// <summary>
        /// 获取包装规则中启用序列号管理的明细
        /// </summary>
        /// <param name="itemPackageRuleIds">包装规则Id</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetSeqItemPackageRuleDetail(List<double> itemPackageRuleIds)
        {
            if (itemPackageRuleIds == null || itemPackageRuleIds.Count == 0) return new EntityList<ItemPackageRuleDetail>();
            // Returns every IsSequence detail of the given rules with view properties loaded; one
            // rule may contribute several rows.
            return itemPackageRuleIds.Distinct().ToList().SplitContains(temp => Query<ItemPackageRuleDetail>()
                .Where(p => temp.Contains(p.ItemPackageRuleId) && p.IsSequence)
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty()));
        }

        /// <summary>
        /// 获取物料默认包装规则中启用序列号管理的明细
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <returns>没有时为 null</returns>
        public virtual ItemPackageRuleDetail GetSeqItemPackageRuleDetail(double itemId)
        {
            // Takes the branch without a rule Id again and returns the first sequence detail in
            // Qty order.
            return GetItemPackageRuleDetailsByItemId(itemId, eagerLoad: new EagerLoadOptions().LoadWithViewProperty())
                .FirstOrDefault(p => p.IsSequence);
        }

        /// <summary>
        /// 获取包装规则中启用序列号管理的明细
        /// </summary>
        /// <param name="itemPackageRuleId">包装规则Id</param>
        /// <returns>没有时为 null</returns>
        public virtual ItemPackageRuleDetail GetSeqItemPackageRuleDetailByRuleId(double itemPackageRuleId)
        {
            return Query<ItemPackageRuleDetail>()
                .Where(p => p.ItemPackageRuleId == itemPackageRuleId && p.IsSequence)
                .FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取多个物料默认包装规则中启用序列号管理的明细
        /// </summary>
        /// <param name="itemIds">物料Id</param>
        /// <returns></returns>
        public virtual EntityList<ItemPackageRuleDetail> GetDefaultSeqPRDetail(List<double> itemIds)
        {
            // Null or empty itemIds yield no rules, and the resulting empty Id list makes
            // GetSeqItemPackageRuleDetail return an empty list.
            var rules = GetDefaultItemPackageRuleByItemIds(itemIds);
            return GetSeqItemPackageRuleDetail(rules.Select(p => p.Id).ToList());
        }

        /// <summary>
        /// 获取包装规则中箱一级的明细
        /// </summary>
        /// <param name="itemPackageRuleId">包装规则Id</param>
        /// <returns>规则中没有箱时为 null</returns>
        public virtual ItemPackageRuleDetail GetBoxItemPackageRuleDetail(double itemPackageRuleId)
        {
            // The list is sorted by Qty, so with several carton-type levels the one with the
            // smallest quantity is returned.
            return GetItemPackageRuleDetails(itemPackageRuleId, new EagerLoadOptions().LoadWithViewProperty())
                .FirstOrDefault(p => p.PackageUnitType == PackageUnitType.Carton);
        }

        #endregion

        #region UDI

        /// <summary>
        /// 整理要新增的UDI物料与物料的对应关系：已存在的对应关系（同一UDI物料、同一物料）不再新增
        /// </summary>
        /// <param name="udiItemProducts">要新增的对应关系</param>
        /// <returns>需要保存的对应关系</returns>
        public virtual EntityList<UdiItemProduct> SetUdiItemProduct(List<UdiItemProduct> udiItemProducts)
        {
            // result collects only the links that pass both duplicate checks below; nothing is
            // saved here.
            var result = new EntityList<UdiItemProduct>();
            if (udiItemProducts == null || udiItemProducts.Count == 0) return result;
            var udiItemIds = udiItemProducts.Select(p => p.UdiItemId).Distinct().ToList();
            // Existing links are loaded only for the UDI items involved and then compared in
            // memory.
            var exists = udiItemIds.SplitContains(temp => Query<UdiItemProduct>().Where(p => temp.Contains(p.UdiItemId)).ToList());
            foreach (var udiItemProduct in udiItemProducts)
            {
                // Skips a link whose UdiItemId and ProductId pair is already stored.
                if (exists.Any(p => p.UdiItemId == udiItemProduct.UdiItemId && p.ProductId == udiItemProduct.ProductId)) continue;
                // Skips repeats within the input itself, so the first of several identical pairs
                // is kept. Example: for input (U1,P1), (U1,P1), (U1,P2) with (U1,P2) already
                // stored, only the first (U1,P1) is returned.
                if (result.Any(p => p.UdiItemId == udiItemProduct.UdiItemId && p.ProductId == udiItemProduct.ProductId)) continue;
                result.Add(udiItemProduct);
            }
            return result;
        }

        /// <summary>
        /// 获取工单产品对应的UDI物料
        /// </summary>
        /// <param name="workOrderId">工单Id</param>
        /// <returns>工单不存在或产品没有UDI物料时为 null</returns>
        public virtual UdiItem GetUdiItemByWoId(double workOrderId)
        {
            // The null check covers a work order that GetById did not find, returning null instead
            // of going on.
            var workOrder = GetById<WorkOrder>(workOrderId);
            if (workOrder == null) return null;
            // Only the first link for the product is followed, with no ordering applied, even if
            // the product maps to several UDI items.
            var udiItemProduct = Query<UdiItemProduct>().Where(p => p.ProductId == workOrder.ProductId).FirstOrDefault();
            if (udiItemProduct == null) return null;
            return GetById<UdiItem>(udiItemProduct.UdiItemId);
        }

        /// <summary>
        /// 工单产品的UDI包装层级明细（含编码规则、UDI物料），取第一条
        /// </summary>
        public virtual UdiItemPackageRuleDetail GetUdiItemPackageRuleDetailByWoId(double workOrderId)
        {
            var workOrder = GetById<WorkOrder>(workOrderId);
            if (workOrder == null) return null;
            var productId = workOrder.ProductId;
            // Filters through the UdiItemProduct reference; ordering by Id makes the lowest-Id
            // detail the one returned.
            return Query<UdiItemPackageRuleDetail>().Where(p => p.UdiItemProduct.ProductId == productId)
                .OrderBy(p => p.Id).FirstOrDefault(new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 产品的DI码（各包装层级一条）
        /// </summary>
        public virtual EntityList<ProductDIViewModel> GetProductDIViewModels(double productId)
        {
            return Query<ProductDIViewModel>().Where(p => p.ProductId == productId).ToList();
        }

        /// <summary>
        /// 产品的指定DI码，没有时返回 null
        /// </summary>
        public virtual ProductDIViewModel GetProductDIViewModel(double productId, string diCode)
        {
            // All DI rows of the product are loaded and then filtered in memory, and the string
            // comparison is ordinal and case-sensitive.
            return GetProductDIViewModels(productId).FirstOrDefault(p => p.DiCode == diCode);
        }

        #endregion

        #region 包装单位

        /// <summary>
        /// 按Id获取包装单位
        /// </summary>
        /// <param name="ids">包装单位Id</param>
        /// <returns></returns>
        public virtual EntityList<PackingUnit> GetPackingUnits(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<PackingUnit>();
            // Duplicate unit ids are removed here, so GetSortPackingUnitsByRuleDtls can pass one
            // id per detail.
            return ids.Distinct().ToList().SplitContains(temp => Query<PackingUnit>().Where(p => temp.Contains(p.Id)).ToList());
        }

        /// <summary>
        /// 把规则明细的包装单位按所含数量从小到大排序，SortIndex 从 1 起，越大包装越外层
        /// </summary>
        /// <param name="details">包装规则明细</param>
        /// <returns></returns>
        public virtual List<PackingUnitSortData> GetSortPackingUnitsByRuleDtls(IEnumerable<ItemPackageRuleDetail> details)
        {
            var result = new List<PackingUnitSortData>();
            // Only null returns early; an empty sequence reaches GetPackingUnits, which returns an
            // empty list for no ids.
            if (details == null) return result;
            // Materialized once so that the ordering and the unit-id list both come from the same
            // pass over the sequence.
            var ordered = details.OrderBy(p => p.Qty).ToList();
            // All units are fetched in one lookup instead of one lookup per detail.
            var units = GetPackingUnits(ordered.Select(p => p.PackageUnitId).ToList());
            int index = 1;
            foreach (var detail in ordered)
            {
                var unit = units.FirstOrDefault(p => p.Id == detail.PackageUnitId);
                // A detail whose unit was not found is dropped and does not use up an index, so
                // SortIndex runs 1, 2, 3 without gaps. Example: Qty 1 (unit A), Qty 10 (unit not
                // found) and Qty 100 (unit C) give A = 1 and C = 2.
                if (unit == null) continue;
                result.Add(new PackingUnitSortData { SortIndex = index++, PackingUnit = unit, ItemPackageRuleDetail = detail });
            }
            return result;
        }

        /// <summary>
        /// 物料默认包装规则的包装单位排序
        /// </summary>
        /// <param name="itemId">物料Id</param>
        /// <returns></returns>
        public virtual List<PackingUnitSortData> GetSortPackingUnitsByItemId(double itemId)
        {
            // The details are loaded without eager loading, because the sort helper loads the
            // units itself.
            return GetSortPackingUnitsByRuleDtls(GetItemPackageRuleDetailsByItemId(itemId));
        }

        #endregion
    }

    /// <summary>
    /// 排好序的包装单位：SortIndex 越大包装越外层
    /// </summary>
    [Serializable]
    public class PackingUnitSortData
    {
        /// <summary>
        /// 序号（从 1 起，由内到外）
        /// </summary>
        public int SortIndex { get; set; }

        /// <summary>
        /// 包装单位
        /// </summary>
        public PackingUnit PackingUnit { get; set; }

        /// <summary>
        /// 对应的包装规则明细
        /// </summary>
        public ItemPackageRuleDetail ItemPackageRuleDetail { get; set; }
    }
}
