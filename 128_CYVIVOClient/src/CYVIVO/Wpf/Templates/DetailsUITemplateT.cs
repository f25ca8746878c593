/*
 * Generic details template taking the entity from T; UITemplate.Create picks the three-parameter
 * constructor, which falls back to T for a null entity type and to the details group for a null
 * view group.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 实体 <typeparamref name="T"/> 的明细界面（视图组默认为明细视图）
    /// </summary>
    public class DetailsUITemplate<T> : DetailsUITemplate
    {
        public DetailsUITemplate() : base(typeof(T)) { }

        /// <summary>模块 <paramref name="moduleKey"/> 下的明细界面</summary>
        public DetailsUITemplate(string moduleKey) : base(typeof(T), moduleKey: moduleKey) { }

        public DetailsUITemplate(System.Type entityType, string viewGroup, string moduleKey = null) : base(entityType ?? typeof(T), viewGroup, moduleKey) { }
    }
}
