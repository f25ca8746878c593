using System;
using System.Collections.Generic;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体取其仓库（元数据、表名）的扩展
    /// </summary>
    public static class EntityRepositoryExtension
    {
        /// <summary>实体类型的仓库</summary>
        public static EntityRepository Repository(this Entity entity) => RepositoryFactory.Find(entity.GetType());
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 不指定实体类型的查询：按已设置的投影（Select）把结果读成给定类型的行
    /// </summary>
    public static class EntityQueryerProjectionExtension
    {
        /// <summary>执行查询，按列名把投影结果填入 <typeparamref name="TOut"/></summary>
        public static List<TOut> ToList<TOut>(this IEntityQueryer queryer, PagingInfo pagingInfo)
        {
            var query = (CYVIVO.Domain.Query.SqlQuery)queryer.ToQuery();
            return CYVIVO.Domain.Query.EntityLoader.LoadProjected<TOut>(RepositoryFactory.Find(query.EntityType), query, pagingInfo, null);
        }
    }
}
