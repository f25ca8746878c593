using System;
using CYVIVO.Domain;

namespace CYVIVO.MetaModel
{
    /// <summary>
    /// 实体配置映射到查询视图（视图由查询对象给出，而非 SQL 文本）
    /// </summary>
    public static class EntityConfigViewExtension
    {
        /// <summary>
        /// 映射到视图：查询在需要时才构造
        /// </summary>
        public static EntityMeta MapView<TEntity>(this EntityConfig<TEntity> config, Func<object> viewQuery) => config.Meta.MapView(viewQuery);
    }
}

namespace CYVIVO.ObjectModel
{
    /// <summary>
    /// 属性无论是否变更都参与校验
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class AlwaysValidateAttribute : Attribute
    {
    }
}
