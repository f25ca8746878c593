using CYVIVO.Domain;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 查询的补充写法
    /// </summary>
    public static class QueryerShortArgumentExtension
    {
        /// <summary>
        /// 以短参数名（pi: 分页, eo: 预加载选项）给出的 ToList
        /// </summary>
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pi, EagerLoadOptions eo) where T : Entity
            => queryer.ToList(pi, eagerLoadOptions: eo);
    }
}
