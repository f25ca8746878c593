using System;

namespace CYVIVO.Diagnostics
{
    /// <summary>
    /// 调试计时：<c>using (DebugTrace.Start("名称")) { ... }</c>，同 EventTrace 的一段（无对象）
    /// </summary>
    public static class DebugTrace
    {
        /// <summary>
        /// 开始一段计时，Dispose 时结束并交给事件追踪的监听者
        /// </summary>
        public static IDisposable Start(string target)
        {
            return EventTrace.Start(target, null);
        }
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 投影查询的排序扩展
    /// </summary>
    public static class GroupHSelectQueryerExtension
    {
        /// <summary>
        /// 按排序信息（属性名、方向、顺序号）排序投影查询，同实体查询的 OrderBy(orderInfos)
        /// </summary>
        public static ISelectQueryer<T, TResult> OrderBy<T, TResult>(this ISelectQueryer<T, TResult> queryer, System.Collections.Generic.IEnumerable<OrderInfo> orderInfos)
            where T : Entity
        {
            if (orderInfos != null && queryer is SelectQueryer<T, TResult> select)
            {
                select.Queryer.OrderBy(orderInfos);
            }
            return queryer;
        }
    }
}
