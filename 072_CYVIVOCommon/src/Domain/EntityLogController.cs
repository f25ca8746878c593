/*
 * Lists the recorded changes for one entity.
 */
using CYVIVO.Domain;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CYVIVO.Common.Domain;

/// <summary>
/// EntityLog控制器
/// </summary>
public class EntityLogController : DomainController
{
    /// <summary>
    /// 查询
    /// </summary>
    public virtual EntityList<EntityLog> GetList(Type entityType, double entityId, IList<OrderInfo> sortInfo
                                              , PagingInfo pagingInfo)
    {

        // Filters on both the id and the qualified type name, so records of different types that
        // share an id stay apart. Sorting and paging come from the caller.
        return this.Query<EntityLog>().Where(p => p.EntityId == entityId && p.TypeName == entityType.GetQualifiedName())
                                      .OrderBy(sortInfo)
                                      .ToList(pagingInfo);
    }
}
