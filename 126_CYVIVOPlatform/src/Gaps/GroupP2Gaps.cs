using System.Collections.Generic;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体列表的转换帮助（P2 缺口）。
    /// </summary>
    public static class GroupP2EntityListExtension
    {
        /// <summary>
        /// 把实体序列复制为新的实体列表。
        /// </summary>
        public static EntityList<T> ToEntityList<T>(this IEnumerable<T> source) where T : Entity
        {
            var list = new EntityList<T>();
            if (source != null) list.AddRange(source);
            return list;
        }
    }
}

namespace CYVIVO.Data
{
    /// <summary>
    /// 分布式部署时各模块的数据库连接名（P2 缺口）。
    /// </summary>
    public static class DistributeDb
    {
        /// <summary>
        /// MES 模块的连接名
        /// </summary>
        public const string MES = DbAccesserFactory.MES_DB_KEY;
    }
}
