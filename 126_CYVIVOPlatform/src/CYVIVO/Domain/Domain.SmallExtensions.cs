namespace CYVIVO.Domain
{
    /// <summary>
    /// EntityList 按 Id 查找（列表.Find(id)）
    /// </summary>
    public static class EntityListFindExtension
    {
        /// <summary>
        /// 按 Id 在列表中查找实体，没有时为空
        /// </summary>
        public static T Find<T>(this EntityList<T> list, double id) where T : Entity
        {
            return list?.FindById(id);
        }
    }

    /// <summary>
    /// 对象转换
    /// </summary>
    public static class ObjectAsExtension
    {
        /// <summary>
        /// 转为指定类型（类型不符时抛出 InvalidCastException）
        /// </summary>
        public static T As<T>(this object value)
        {
            return (T)value;
        }
    }
}
