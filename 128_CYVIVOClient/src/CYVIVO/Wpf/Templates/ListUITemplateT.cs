/*
 * Generic list template taking the entity from T; the three-parameter form, chosen by
 * UITemplate.Create, falls back to T for a null entity type.
 */
namespace CYVIVO.Wpf
{
    /// <summary>
    /// 实体 <typeparamref name="T"/> 的列表界面（视图组默认为列表视图）
    /// </summary>
    public class ListUITemplate<T> : ListUITemplate
    {
        public ListUITemplate() : base(typeof(T)) { }

        public ListUITemplate(System.Type entityType, string viewGroup, string moduleKey = null) : base(entityType ?? typeof(T), viewGroup, moduleKey) { }
    }
}
