using CYVIVO.Common.InvOrg;
using CYVIVO.Domain;
using System.Linq;

namespace CYVIVO.Common.Domain;
/// <summary>
/// 实体锚
/// </summary>
public class EntitySlot : IEntitySlot
{
    /// <summary>
    /// 批量自定义设置id
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="entityList"></param>
    public void BatchSetId<T>(EntityList<T> entityList) where T : Entity
    {
        // Uses the same id rules as the bulk saver, so only new entities without an id get one.
        BulkSaver.SetBatchEntityId(entityList);
    }
    /// <summary>
    /// 批量设置库存组织
    /// </summary>
    /// <param name="entityList"></param>
    public void BatchSetInvOrgId(EntityList entityList)
    {
        // Only entities with no inventory org get the current runtime one; existing values stay.
        entityList.OfType<Entity>().Where(p => p.GetInvOrgId().HasValue == false).ForEach(p =>
        {
            p.SetInvOrgId(AppRuntime.InvOrg);
        });
    }
}
