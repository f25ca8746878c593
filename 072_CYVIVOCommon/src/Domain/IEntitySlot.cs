using CYVIVO.Domain;

namespace CYVIVO.Common.Domain;

/// <summary>
/// 实体锚：批量保存前为实体列表设置 Id 与库存组织
/// </summary>
public interface IEntitySlot
{
    /// <summary>
    /// 批量自定义设置id
    /// </summary>
    void BatchSetId<T>(EntityList<T> entityList) where T : Entity;

    /// <summary>
    /// 批量设置库存组织
    /// </summary>
    void BatchSetInvOrgId(EntityList entityList);
}
