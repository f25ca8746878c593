/*
 * A contract for returning an entity list for a given input.
 */
using CYVIVO.Domain;

namespace CYVIVO.WorkFlow.Core
{
    /// <summary>
    /// 活动定义
    /// </summary>
    public interface IActivityListQueryerBase
    {
        EntityList GetEntityList(GetEntityListInput input);
    }
}
