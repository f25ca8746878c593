using System;

namespace CYVIVO.Domain
{
    // 预加载选项以其它命名参数给出的 ToList（同 EntityQueryerExtension.cs 中的 elo:/eager: 等）

    /// <summary>预加载选项以命名参数 imports: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerImportsArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions imports = null) where T : Entity
            => queryer.ToList(pagingInfo, imports);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions imports = null) where T : Entity
            => queryer.FirstOrDefault(imports);
    }

    /// <summary>预加载选项以命名参数 queryProperty: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerQueryPropertyArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions queryProperty = null) where T : Entity
            => queryer.ToList(pagingInfo, queryProperty);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions queryProperty = null) where T : Entity
            => queryer.FirstOrDefault(queryProperty);
    }

    /// <summary>预加载选项以命名参数 includeOptions: 给出的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerIncludeOptionsArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, EagerLoadOptions includeOptions = null) where T : Entity
            => queryer.ToList(pagingInfo, includeOptions);

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, EagerLoadOptions includeOptions = null) where T : Entity
            => queryer.FirstOrDefault(includeOptions);
    }

    /// <summary>预加载选项由命名参数 loadOptionsGetter: 的委托给出（执行查询时调用一次）的 ToList / FirstOrDefault</summary>
    public static class EntityQueryerLoadOptionsGetterArgument
    {
        public static EntityList<T> ToList<T>(this IEntityQueryer<T> queryer, PagingInfo pagingInfo = null, Func<EagerLoadOptions> loadOptionsGetter = null) where T : Entity
            => queryer.ToList(pagingInfo, loadOptionsGetter?.Invoke());

        public static T FirstOrDefault<T>(this IEntityQueryer<T> queryer, Func<EagerLoadOptions> loadOptionsGetter = null) where T : Entity
            => queryer.FirstOrDefault(loadOptionsGetter?.Invoke());
    }
}
