/*
 * Lets a projection query be sorted from OrderInfo records by handing them to the entity queryer
 * it wraps.
 */
namespace CYVIVO.Domain
{
    /// <summary>
    /// 投影查询的排序扩展
    /// </summary>
    public static class SelectQueryerOrderInfoExtension
    {
        /// <summary>
        /// 按排序信息（属性名、方向、顺序号）排序投影查询，同实体查询的 OrderBy(orderInfos)
        /// </summary>
        public static ISelectQueryer<T, TResult> OrderBy<T, TResult>(this ISelectQueryer<T, TResult> queryer, System.Collections.Generic.IEnumerable<OrderInfo> orderInfos)
            where T : Entity
        {
            // Null orderInfos, or a queryer that is not a SelectQueryer, are returned unchanged
            // without sorting.
            if (orderInfos != null && queryer is SelectQueryer<T, TResult> select)
            {
                // The sort is applied to the wrapped entity queryer, so it uses the same ordering
                // rules as an entity query.
                select.Queryer.OrderBy(orderInfos);
            }
            return queryer;
        }
    }
}
