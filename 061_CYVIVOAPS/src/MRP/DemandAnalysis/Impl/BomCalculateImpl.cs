/*
 * Computes low-level codes and per-parent validity messages for a BOM given as parent/child rows
 * with string ids. Both public methods first turn the rows into a parent-to-children map keyed by
 * parsed numeric ids. SetLevel walks that map depth first to give each item its longest distance
 * from a root, and IsInCycle checks whether a parent can reach itself. A separate static
 * extension, ToTree, builds an object tree from a flat list using caller-supplied root, child and
 * attach delegates.
 */
using CYVIVO.APS.DemandAnalysis;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using CYVIVO.APS.MRP.DemandAnalysis.Impl;
using CYVIVO.APS.MRP.DemandAnalysis.Rules;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.APS.MRP.DemandAnalysis.Impl
{
    public partial class BomCalculateImpl : IBomCalculate
    {
        /// <summary>
        /// 低阶码计算：不作为任何物料子件的物料为 0 阶，子件的低阶码为其所有父件低阶码加 1 的最大值。
        /// 循环引用中的物料不会无限加深（每条路径只访问一次同一物料）。ID 无法解析为数字的行被忽略。
        /// 计算结果同时写回每行的 LLC（子件的低阶码）。
        /// </summary>
        public virtual Dictionary<double, int> LowLevelCodeCalculate(List<BaseBom> Boms)
        {
            var result = new Dictionary<double, int>();
            if (Boms == null || Boms.Count == 0) return result;
            var children = BuildChildren(Boms);
            var allChildIds = new HashSet<double>(children.Values.SelectMany(p => p));
            // Roots are parents that never appear as a child; items that are only children get
            // their level through the walk from a root.
            var roots = children.Keys.Where(p => !allChildIds.Contains(p)).ToList();
            foreach (var root in roots)
            {
                // Each root gets a fresh path set, so cycle checks are per walk, while levels in
                // result are shared and only ever raised. Example with A→C and A→B→C, where A
                // lists C before B: C first gets 1, then the walk through B reaches C at 2 and
                // overwrites it, so C ends at 2.
                SetLevel(root, 0, children, result, new HashSet<double>());
            }
            // 只存在于循环中的物料（没有根）从 0 阶开始
            foreach (var id in children.Keys.Concat(allChildIds))
            {
                // Items reached from no root start here at 0. For A→B→A, A gets 0 and B gets 1,
                // and the step back to A stops because A is already on the path.
                if (!result.ContainsKey(id)) SetLevel(id, 0, children, result, new HashSet<double>());
            }
            foreach (var bom in Boms)
            {
                // Only rows whose MaterialId parses and was reached get LLC set; other rows keep
                // their current value.
                if (double.TryParse(bom.MaterialId, out var materialId) && result.TryGetValue(materialId, out var llc))
                    bom.LLC = llc;
            }
            return result;
        }

        /// <summary>
        /// BOM 有效性计算：每个父件物料对应一条说明，有效时为空字符串；
        /// 存在循环引用或单位用量不大于 0 的子件时给出原因。
        /// </summary>
        public virtual Dictionary<double, string> ValidityCalculate(List<BaseBom> Boms)
        {
            var result = new Dictionary<double, string>();
            if (Boms == null || Boms.Count == 0) return result;
            var children = BuildChildren(Boms);
            foreach (var group in Boms.GroupBy(p => p.ItemId))
            {
                // Grouping is by the raw ItemId string, and a group whose id does not parse gets
                // no entry.
                if (!double.TryParse(group.Key, out var itemId)) continue;
                var messages = new List<string>();
                if (IsInCycle(itemId, children))
                    messages.Add("BOM存在循环引用".L10N());
                // Lines with zero or negative UnitQty are named by MaterialCode, or by MaterialId
                // when MaterialCode is null.
                var badLines = group.Where(p => p.UnitQty <= 0).Select(p => p.MaterialCode ?? p.MaterialId).ToList();
                if (badLines.Count > 0)
                    messages.Add("子件单位用量必须大于0：".L10N() + string.Join(",", badLines));
                // A parent with no problems maps to the empty string; several problems are joined
                // with semicolons.
                result[itemId] = string.Join(";", messages);
            }
            return result;
        }

        /// <summary>
        /// Rows with an unparsable ItemId or MaterialId are dropped, and each parent keeps its
        /// distinct children in first-seen order.
        /// </summary>
        private static Dictionary<double, List<double>> BuildChildren(List<BaseBom> boms)
        {
            var children = new Dictionary<double, List<double>>();
            foreach (var bom in boms)
            {
                if (!double.TryParse(bom.ItemId, out var itemId) || !double.TryParse(bom.MaterialId, out var materialId)) continue;
                if (!children.TryGetValue(itemId, out var list))
                {
                    list = new List<double>();
                    children.Add(itemId, list);
                }
                if (!list.Contains(materialId)) list.Add(materialId);
            }
            return children;
        }

        private static void SetLevel(double id, int level, Dictionary<double, List<double>> children, Dictionary<double, int> result, HashSet<double> path)
        {
            // 已有不低于当前的阶数时，其子件也已按更深的阶数处理过，无需重复
            if (result.TryGetValue(id, out var current) && current >= level) return;
            // The path set holds the items on the current recursion chain; meeting one of them
            // again means a cycle, and the walk stops there instead of recursing without end.
            if (!path.Add(id)) return;
            result[id] = level;
            if (children.TryGetValue(id, out var list))
            {
                foreach (var child in list) SetLevel(child, level + 1, children, result, path);
            }
            // Removing the item on the way back lets another branch pass through it again, as in
            // diamond-shaped BOMs where two parents share a child.
            path.Remove(id);
        }

        /// <summary>
        /// Iterative depth-first search from the start item's children, where reaching the start
        /// again proves a cycle. For A→B→A, B is popped and A is pushed, then popping A returns
        /// true. The visited set keeps other cycles that do not contain the start from looping.
        /// </summary>
        private static bool IsInCycle(double start, Dictionary<double, List<double>> children)
        {
            var visited = new HashSet<double>();
            var stack = new Stack<double>();
            if (children.TryGetValue(start, out var first)) foreach (var c in first) stack.Push(c);
            while (stack.Count > 0)
            {
                var id = stack.Pop();
                if (id == start) return true;
                if (!visited.Add(id)) continue;
                if (children.TryGetValue(id, out var list)) foreach (var c in list) stack.Push(c);
            }
            return false;
        }
    }

    /// <summary>
    /// Holds the ToTree extension, which does not use BomCalculateImpl.
    /// </summary>
    public static class BomCalculateImpl1
    {
        /// <summary>
        /// 遞迴
        /// </summary>
        /// <typeparam name="T">泛型泳用的類別</typeparam>
        /// <param name="list">樹的來源</param>
        /// <param name="rootwhere">樹的根的條件。 可以透過如果  List 與根條件為空的話則這個屬性為空；T 代表 參數 entity。</typeparam>
        /// <param name="childswhere">子樹的條件 T1 代表 遞迴的主體 T2 代表 List 的子物件</param>
        /// <param name="addchilds">目前的的物家以遞迴的子物件設定到到父物件，要把什麼屬性設定到那個主體。T1 代表遞迴的主體 IEnumerable</typeparam> 代表所有新找到的子物件
        /// <param name="entity">代表遞迴的參數本體可以設定是null。</param>
        public static List<T> ToTree<T>(this List<T> list, Func<T, T, bool> rootwhere, Func<T, T, bool> childswhere, Action<T, IEnumerable<T>> addchilds, T entity = default(T))
        {
            List<T> rell = new List<T>();
            if (list == null || list.Count == 0)
            {
                return rell;
            }
            // With no item matching rootwhere the result is empty; entity is passed to rootwhere
            // as its first argument, and it is default(T) when omitted.
            if (!list.Any(e => rootwhere(entity, e)))
            {
                return rell;
            }
            if (list.Any(e => rootwhere(entity, e)))
            {
                rell.AddRange(list.Where(e => rootwhere(entity, e)));
            }

            foreach (var item in rell)
            {
                if (list.Any(e => childswhere(item, e)))
                {
                    List<T> items = list.Where(e => childswhere(item, e)).ToList();
                    foreach (var item1 in items)
                    {
                        // Each child is expanded by a recursive call that uses childswhere as the
                        // root test with the child as entity. That call returns the child's own
                        // children, already filled, and they are then attached to the child.
                        // Recursion ends only at items with no matches, so childswhere must not
                        // link items in a cycle.
                        List<T> ss = ToTree(list, childswhere, childswhere, addchilds, item1);
                        addchilds(item1, ss);
                    }
                    // The parent receives the same child instances that were just filled, so the
                    // whole subtree hangs off each returned root.
                    addchilds(item, items);
                    
                }
            }
            // Only the top-level roots are returned; deeper levels are reachable only through what
            // addchilds attached.
            return rell;
        }
    }
    
}
