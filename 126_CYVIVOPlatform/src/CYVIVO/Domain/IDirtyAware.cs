namespace CYVIVO.Domain
{
    /// <summary>
    /// 知道自己是否被修改过的对象（实体、实体列表）
    /// </summary>
    public interface IDirtyAware
    {
        /// <summary>是否被修改过（未保存）</summary>
        bool IsDirty { get; }

        /// <summary>标记为已保存</summary>
        void MarkSaved();
    }

    public abstract partial class Entity : IDirtyAware { }

    public abstract partial class EntityList : IDirtyAware { }
}
