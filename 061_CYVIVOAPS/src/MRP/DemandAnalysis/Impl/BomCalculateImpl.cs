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
    }

    /// <summary>
    /// Builds a tree from a flat list by matching root and child predicates.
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
            // entity is default when called at the top, so rootwhere must handle a default first
            // argument.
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
                        // childswhere is passed as the root predicate, so the next level is the
                        // children of item1; a cycle in the data recurses without end.
                        List<T> ss = ToTree(list, childswhere, childswhere, addchilds, item1);
                        // Children of each child are attached before the child list is attached to
                        // its parent.
                        addchilds(item1, ss);
                    }
                    addchilds(item, items);
                    
                }
            }
            return rell;
        }
    }
    
}
