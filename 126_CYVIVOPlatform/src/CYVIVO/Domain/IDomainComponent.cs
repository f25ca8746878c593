namespace CYVIVO.Domain
{
    /// <summary>
    /// 领域对象：实体或实体列表（视图的数据、查询的结果）
    /// </summary>
    public interface IDomainComponent : IDirtyAware
    {
    }

    public abstract partial class Entity : IDomainComponent { }

    public abstract partial class EntityList : IDomainComponent { }
}
