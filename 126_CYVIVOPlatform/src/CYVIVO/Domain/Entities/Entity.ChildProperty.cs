/*
 * Returns an entity's child list by element type: it scans the entity's registered properties for
 * a list property and reads it through Entity.GetList.
 */
namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体子列表的读取
    /// </summary>
    public static class EntityChildPropertyExtension
    {
        /// <summary>
        /// 读取实体中元素类型为 TChild 的子列表（未加载时经数据层加载）；实体没有这种子列表时返回空列表
        /// </summary>
        public static EntityList GetChildProperty<TChild>(this Entity entity) where TChild : Entity
        {
            foreach (var property in CYVIVO.ManagedProperty.ManagedPropertyRepository.GetProperties(entity.GetType()))
            {
                var listProperty = property as IListProperty;
                // Item types must match exactly, so a list of a subclass of TChild is not matched;
                // the first matching property wins.
                if (listProperty != null && listProperty.ItemType == typeof(TChild))
                {
                    return entity.GetList(listProperty);
                }
            }
            // The fallback list is new on each call, is not stored on the entity and has no
            // parent.
            return new EntityList<TChild>();
        }
    }
}
