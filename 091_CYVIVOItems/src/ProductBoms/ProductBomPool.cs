/*
 * Builds an in-memory map of product BOMs level by level, starting from a set of items, then
 * answers child lookups and computes low-level codes. LoadData drives the process: each round
 * loads the current items, queries BOMs for those whose source passes the filter, and hands them
 * to AddBoms. AddBoms turns each BOM's detail rows into relation view models and indexes them both
 * by BOM id and by product id, while _items caches every item read so far. GetChildBomList,
 * GetDicBomIdDetailListValue and Validate read those dictionaries. ComputeLLC rebuilds DicLLC at
 * the end of each LoadData call. The pool keeps its state across calls, so a BOM already built is
 * never rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items.ProductBoms.Models;

namespace CYVIVO.Items.ProductBoms
{
    /// <summary>
    /// 产品BOM池：按物料逐层载入BOM，计算低层码（LLC），并按产品属性组取直属子件
    /// </summary>
    public class ProductBomPool
    {
        /// <summary>
        /// 产品Id → [(产品属性组, 子件关系)]，每个BOM一项
        /// </summary>
        public Dictionary<double, List<Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>>> DicProductBomRel { get; private set; }
            = new Dictionary<double, List<Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>>>();

        /// <summary>
        /// BOM Id → (产品Id, 子件关系)
        /// </summary>
        public Dictionary<double, Tuple<double, List<ProductBomRelationViewModel>>> DicBomIdDetailList { get; private set; }
            = new Dictionary<double, Tuple<double, List<ProductBomRelationViewModel>>>();

        /// <summary>
        /// 物料Id → [(物料及属性组, 低层码)]：顶层物料为 0，子件比它的任一父件至少低一层；物料在BOM中的每个属性组各一项
        /// </summary>
        public Dictionary<double, List<Tuple<ItemUniqueInfo, int>>> DicLLC { get; private set; } = new Dictionary<double, List<Tuple<ItemUniqueInfo, int>>>();

        /// <summary>
        /// 属性池（补属性名称与属性组用）
        /// </summary>
        protected ItemPropertyValuePool PropertyValuePool { get; set; }

        /// <summary>
        /// 从给定物料起逐层载入BOM：只展开来源在 itemSources 中的物料（含“全部”时不限来源），并计算低层码
        /// </summary>
        public virtual void LoadData(List<double> itemIds, List<ItemSourceType> itemSources, ItemPropertyValuePool pvPool = null)
        {
            // The pool is stored before any BOM is added so that SetGroup uses it while building
            // property groups; BOMs loaded earlier without a pool keep the groups they were built
            // with.
            this.PropertyValuePool = pvPool;
            var sources = itemSources ?? new List<ItemSourceType>();
            // A null or empty source list, or one that contains All, turns the source filter off;
            // the controller relies on this by passing an empty list.
            var allSource = sources.Count == 0 || sources.Contains(ItemSourceType.All);
            var items = new Dictionary<double, Item>();
            var current = (itemIds ?? new List<double>()).Distinct().ToList();
            // Holds the ids already expanded; it keeps rounds from re-querying items and stops a
            // cyclic BOM from looping forever.
            var visited = new HashSet<double>();
            while (current.Count > 0)
            {
                this.LoadItems(current, items);
                // visited.Add runs before the source check, so an item that is filtered out or not
                // found is still marked visited and is never retried. For example, if the filter
                // excludes item 10's source, 10 is marked visited but no BOM is queried for it.
                var expand = current.Where(id => visited.Add(id))
                    .Where(id => items.ContainsKey(id) && (allSource || (items[id].ItemSourceType != null && sources.Contains(items[id].ItemSourceType.Value))))
                    .ToList();
                // The query is skipped when nothing is left to expand. Otherwise all BOMs of each
                // expanded product are loaded, so a product with several BOMs contributes children
                // from each of them.
                var boms = expand.Count == 0 ? new List<ProductBom>() : DB.Query<ProductBom>().Where(p => expand.Contains(p.ProductId)).ToList().ToList();
                this.AddBoms(boms);
                // At this point DicBomIdDetailList holds every BOM in boms, whether AddBoms built
                // it now or in an earlier call, so this lookup cannot miss.
                current = boms.SelectMany(b => DicBomIdDetailList[b.Id].Item2)
                    .Where(r => r.ChildItemId.HasValue).Select(r => r.ChildItemId.Value)
                    .Distinct().Where(id => !visited.Contains(id)).ToList();
            }
            // Levels start from the caller's ids, not from everything loaded; ComputeLLC removes
            // duplicate ids itself.
            this.ComputeLLC(itemIds ?? new List<double>());
        }

        /// <summary>
        /// 载入给定的BOM（按BOM Id）
        /// </summary>
        public virtual void InitDicBomIdDetailList(List<double> productBomIds)
        {
            var ids = (productBomIds ?? new List<double>()).Distinct().Where(id => !DicBomIdDetailList.ContainsKey(id)).ToList();
            if (ids.Count == 0) return;
            this.AddBoms(DB.Query<ProductBom>().Where(p => ids.Contains(p.Id)).ToList().ToList());
        }

        /// <summary>
        /// BOM 的子件关系（未载入时先载入；BOM 不存在时返回空列表）
        /// </summary>
        public virtual List<ProductBomRelationViewModel> GetDicBomIdDetailListValue(double productBomId)
        {
            Tuple<double, List<ProductBomRelationViewModel>> tuple;
            if (!DicBomIdDetailList.TryGetValue(productBomId, out tuple))
            {
                this.InitDicBomIdDetailList(new List<double> { productBomId });
                if (!DicBomIdDetailList.TryGetValue(productBomId, out tuple)) return new List<ProductBomRelationViewModel>();
            }
            // ToList returns a new list, so callers can add or remove entries without changing the
            // pool; the relation objects inside it are still shared.
            return tuple.Item2.ToList();
        }

        /// <summary>
        /// 物料的直属子件：属性为空时取没有产品属性的BOM（没有时取第一个BOM）；
        /// 否则取产品属性组与给定属性相交的BOM，找不到时退回没有产品属性的BOM
        /// </summary>
        public virtual List<ProductBomRelationViewModel> GetChildBomList(double itemId, List<ItemPropertyInfo> propertyInfos)
        {
            List<Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>> groups;
            if (!DicProductBomRel.TryGetValue(itemId, out groups) || groups.Count == 0) return new List<ProductBomRelationViewModel>();
            var generic = groups.FirstOrDefault(g => g.Item1.Count == 0);
            if (propertyInfos == null || propertyInfos.Count == 0)
                return (generic ?? groups[0]).Item2.ToList();
            // Only groups that have product properties are tested, and the first one
            // IntersectPropertyGroup accepts wins, in list order.
            var match = groups.FirstOrDefault(g => g.Item1.Count > 0 && ItemPropertyExtension.IntersectPropertyGroup(g.Item1, propertyInfos));
            // If nothing matches and no BOM without properties exists, the result is empty even
            // though the item has BOMs.
            return (match ?? generic)?.Item2.ToList() ?? new List<ProductBomRelationViewModel>();
        }

        /// <summary>
        /// 校验BOM没有循环：物料不能出现在自己的下级
        /// </summary>
        public virtual void Validate()
        {
            var children = DicProductBomRel.ToDictionary(p => p.Key,
                p => p.Value.SelectMany(g => g.Item2).Where(r => r.ChildItemId.HasValue).Select(r => r.ChildItemId.Value).Distinct().ToList());
            // The state map is shared across roots: 1 marks a node on the current path and 2 marks
            // a node fully explored, so each node is walked at most once overall.
            var state = new Dictionary<double, int>();
            foreach (var root in children.Keys)
            {
                var path = new List<double>();
                if (HasCycle(root, children, state, path))
                {
                    // HasCycle appends nodes while unwinding, from the repeated item back to the
                    // start; reversing the list gives A -> B -> C -> A.
                    path.Reverse();
                    throw new ValidationException("产品BOM存在循环：{0}".L10nFormat(string.Join(" -> ", path.Select(ItemCode))));
                }
            }
        }

        #region 内部

        private readonly Dictionary<double, Item> _items = new Dictionary<double, Item>();

        private string ItemCode(double itemId)
        {
            Item item;
            // Falls back to the numeric id when the item was never loaded, so the cycle message
            // still names every step.
            return _items.TryGetValue(itemId, out item) ? item.Code : itemId.ToString();
        }

        private void LoadItems(List<double> itemIds, Dictionary<double, Item> items)
        {
            // Only uncached ids are queried; an id that matches no Item row stays uncached and is
            // queried again on later calls.
            var ids = itemIds.Where(id => !_items.ContainsKey(id)).Distinct().ToList();
            if (ids.Count > 0)
            {
                foreach (var item in DB.Query<Item>().Where(p => ids.Contains(p.Id)).ToList()) _items[item.Id] = item;
            }
            foreach (var id in itemIds)
            {
                Item item;
                if (_items.TryGetValue(id, out item)) items[id] = item;
            }
        }

        private void AddBoms(List<ProductBom> boms)
        {
            // Skipping BOMs already in DicBomIdDetailList keeps relations from being added twice
            // to a product's group list.
            boms = boms.Where(b => !DicBomIdDetailList.ContainsKey(b.Id)).ToList();
            if (boms.Count == 0) return;
            var bomIds = boms.Select(b => b.Id).ToList();
            // A single query fetches the details of all BOMs in the batch, ordered by Id so that
            // each BOM's relations keep detail order.
            var details = DB.Query<ProductBomDetail>().Where(p => bomIds.Contains(p.ProductBomId)).OrderBy(p => p.Id).ToList().ToList();
            var detailIds = details.Select(d => d.Id).ToList();
            var values = detailIds.Count == 0 ? new List<ProductBomDetailPropertyValue>()
                : DB.Query<ProductBomDetailPropertyValue>().Where(p => detailIds.Contains(p.DetailId)).ToList().ToList();
            // Each detail's values are sorted by DefinitionId so the joined text is stable: values
            // 7:L and 3:Red join as 3:Red;7:L.
            var valueDic = values.GroupBy(v => v.DetailId).ToDictionary(g => g.Key, g => g.OrderBy(v => v.DefinitionId).ToList());
            // The new dictionary is passed only because LoadItems requires one; the call fills
            // _items with both the children and the products.
            this.LoadItems(details.Select(d => d.ItemId).Concat(boms.Select(b => b.ProductId)).Distinct().ToList(), new Dictionary<double, Item>());

            foreach (var bom in boms)
            {
                var productProps = this.SetGroup(bom.ItemExtProp.ItemExtPropToList(bom.ProductId));
                var rels = new List<ProductBomRelationViewModel>();
                foreach (var d in details.Where(x => x.ProductBomId == bom.Id))
                {
                    Item child;
                    _items.TryGetValue(d.ItemId, out child);
                    List<ProductBomDetailPropertyValue> pvs;
                    valueDic.TryGetValue(d.Id, out pvs);
                    var extProp = d.ItemExtProp;
                    // The detail's own text takes precedence; stored value rows are used only when
                    // that text is empty.
                    if (string.IsNullOrEmpty(extProp) && pvs != null)
                        extProp = string.Join(";", pvs.Select(v => v.DefinitionId + ":" + v.Value));
                    var childProps = this.SetGroup(extProp.ItemExtPropToList(d.ItemId));
                    var extPropName = d.ItemExtPropName;
                    if (string.IsNullOrEmpty(extPropName) && childProps.Count > 0)
                        extPropName = string.Join(";", childProps.Select(v => (v.DefinitionName ?? v.DefinitionId.ToString()) + ":" + v.Value));
                    // ChildItemCode, ChildItemName, ChildType and the child's source stay null
                    // when the child item was not found in _items.
                    rels.Add(new ProductBomRelationViewModel
                    {
                        DetailId = d.Id,
                        ProductBomId = bom.Id,
                        ProductId = bom.ProductId,
                        ParentId = bom.ProductId,
                        ProductExtProp = bom.ItemExtProp,
                        ProductExtPropName = bom.ItemExtPropName,
                        ProductPropertyInfoList = productProps,
                        ChildItemId = d.ItemId,
                        ChildItemCode = child?.Code,
                        ChildItemName = child?.Name,
                        ChildType = child?.Type,
                        ChildItemSourceType = child?.ItemSourceType,
                        ChildItemExtProp = extProp ?? string.Empty,
                        ChildItemExtPropName = extPropName ?? string.Empty,
                        ChildItemPropertyInfoList = childProps,
                        UnitQty = d.UnitQty,
                        LossRate = d.LossRate,
                        ProcessSegmentId = d.ProcessSegmentId,
                    });
                }
                DicBomIdDetailList[bom.Id] = new Tuple<double, List<ProductBomRelationViewModel>>(bom.ProductId, rels);
                List<Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>> groups;
                if (!DicProductBomRel.TryGetValue(bom.ProductId, out groups)) DicProductBomRel[bom.ProductId] = groups = new List<Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>>();
                // 默认BOM排在前面，取子件时优先
                if (bom.IsDefault) groups.Insert(0, new Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>(productProps, rels));
                else groups.Add(new Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>(productProps, rels));
            }
        }

        private List<ItemPropertyInfo> SetGroup(List<ItemPropertyInfo> infos)
        {
            // Without a pool the parsed list is returned unchanged, so names and groups depend on
            // LoadData having been given one.
            return this.PropertyValuePool != null ? this.PropertyValuePool.SetPropertyGroup(infos) : infos;
        }

        /// <summary>
        /// 低层码：从顶层物料按层向下，子件取其所有父件层级加一的最大值
        /// </summary>
        private void ComputeLLC(List<double> rootIds)
        {
            var children = DicProductBomRel.ToDictionary(p => p.Key,
                p => p.Value.SelectMany(g => g.Item2).Where(r => r.ChildItemId.HasValue).Select(r => r.ChildItemId.Value).Distinct().ToList());
            var llc = new Dictionary<double, int>();
            var current = rootIds.Distinct().ToList();
            foreach (var id in current) llc[id] = 0;
            var guard = 0;
            // The cap on rounds lets a cyclic BOM, where levels would keep rising, still
            // terminate.
            var maxDepth = children.Count + rootIds.Count + 1;
            while (current.Count > 0 && guard++ <= maxDepth)
            {
                var next = new List<double>();
                foreach (var parent in current)
                {
                    List<double> kids;
                    if (!children.TryGetValue(parent, out kids)) continue;
                    foreach (var kid in kids)
                    {
                        int level;
                        var newLevel = llc[parent] + 1;
                        // A child is raised only when this path is longer, which gives the longest
                        // path from any root. For A→B, A→C and B→C, round one sets B=1 and C=1,
                        // and round two raises C to 2 through B. A root that is also another
                        // root's child is raised the same way.
                        if (!llc.TryGetValue(kid, out level) || level < newLevel)
                        {
                            llc[kid] = newLevel;
                            next.Add(kid);
                        }
                    }
                }
                current = next.Distinct().ToList();
            }
            // DicLLC is replaced rather than merged, so it covers only items reachable from the
            // last call's roots, and each item's level is repeated for every property group it
            // has.
            DicLLC = llc.ToDictionary(p => p.Key, p => this.GetItemUniqueInfos(p.Key).Select(u => new Tuple<ItemUniqueInfo, int>(u, p.Value)).ToList());
        }

        /// <summary>
        /// 物料在已载入BOM中出现的属性组（作为父件的产品属性、作为子件的子件属性），按属性文本去重；都没有时为一项空属性
        /// </summary>
        private List<ItemUniqueInfo> GetItemUniqueInfos(double itemId)
        {
            var groups = new List<List<ItemPropertyInfo>>();
            List<Tuple<List<ItemPropertyInfo>, List<ProductBomRelationViewModel>>> boms;
            if (DicProductBomRel.TryGetValue(itemId, out boms)) groups.AddRange(boms.Select(g => g.Item1));
            groups.AddRange(DicBomIdDetailList.Values.SelectMany(v => v.Item2).Where(r => r.ChildItemId == itemId).Select(r => r.ChildItemPropertyInfoList));
            // Groups are keyed by their ToItemExtProp text and the first of each key is kept, so
            // the same combination appearing in two BOMs counts once.
            var result = groups.Where(g => g != null && g.Count > 0).GroupBy(g => g.ToItemExtProp())
                .Select(g => new ItemUniqueInfo { ItemId = itemId, ItemPropertyInfoList = g.First() }).ToList();
            if (result.Count == 0) result.Add(new ItemUniqueInfo { ItemId = itemId });
            return result;
        }

        private static bool HasCycle(double node, Dictionary<double, List<double>> children, Dictionary<double, int> state, List<double> path)
        {
            int s;
            if (state.TryGetValue(node, out s))
            {
                // Reaching a node still on the path closes a cycle; a finished node cannot lead to
                // one because its subtree was already explored without finding any.
                if (s == 1) { path.Add(node); return true; }
                return false;
            }
            state[node] = 1;
            List<double> kids;
            if (children.TryGetValue(node, out kids))
            {
                foreach (var kid in kids)
                {
                    if (HasCycle(kid, children, state, path)) { path.Add(node); return true; }
                }
            }
            state[node] = 2;
            return false;
        }

        #endregion
    }
}
