/*
 * Static counterparts of the EntityMeta mapping calls. Each one rejects a null meta with
 * ArgumentNullException, then forwards to the instance method and returns the same meta for
 * further chaining. A lambda argument picks the Func<object> overload, while other objects go
 * through the runtime dispatch of MapView(object).
 */
using System;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体元数据映射的静态写法：MetaExtension.MapAllProperties(MetaExtension.MapTable(Meta, "T"))，
    /// 与 Meta.MapTable("T").MapAllProperties() 相同
    /// </summary>
    public static class MetaExtension
    {
        /// <summary>映射到数据表</summary>
        public static EntityMeta MapTable(EntityMeta meta, string tableName) => Check(meta).MapTable(tableName);

        /// <summary>映射到数据表（表名由实体类名生成）</summary>
        public static EntityMeta MapTable(EntityMeta meta) => Check(meta).MapTable();

        /// <summary>映射到视图：SQL 文本、查询对象或生成查询的委托（如 Func&lt;IQuery&gt;）</summary>
        public static EntityMeta MapView(EntityMeta meta, object viewQuery) => Check(meta).MapView(viewQuery);

        /// <summary>映射到由委托生成的查询视图</summary>
        public static EntityMeta MapView(EntityMeta meta, Func<object> viewQuery) => Check(meta).MapView(viewQuery);

        /// <summary>映射所有可映射的属性到列</summary>
        public static EntityMeta MapAllProperties(EntityMeta meta) => Check(meta).MapAllProperties();

        private static EntityMeta Check(EntityMeta meta) => meta ?? throw new ArgumentNullException(nameof(meta));
    }
}
