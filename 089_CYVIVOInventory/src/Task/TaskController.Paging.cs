/*
 * Builds paged task lists for one or several operation types. The query is narrowed by type, then
 * by warehouse, then by the caller's callback, and is read with view properties and optionally the
 * operator list.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Task
{
    public partial class TaskController
    {
        /// <summary>
        /// 某作业类型的任务（可分页，可同时加载作业人员）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(OperationType operationType, double? warehouseId, Action<IEntityQueryer<TaskManagement>> query, PagingInfo pagingInfo, bool loadOperators = false)
        {
            // The single type is wrapped in a one-element list, so both overloads run the same
            // query path.
            return GetTaskManagements(new List<OperationType> { operationType }, warehouseId, query, pagingInfo, loadOperators);
        }

        /// <summary>
        /// 若干作业类型的任务（可分页，可同时加载作业人员）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(List<OperationType> operationTypes, double? warehouseId, Action<IEntityQueryer<TaskManagement>> query, PagingInfo pagingInfo, bool loadOperators)
        {
            // A null type list becomes an empty list, so the Contains filter matches nothing and
            // the result is empty rather than an error.
            var types = operationTypes ?? new List<OperationType>();
            var q = Query<TaskManagement>().Where(p => types.Contains(p.OperationType));
            if (warehouseId.HasValue) q.Where(p => p.FromWarehouseId == warehouseId.Value || p.ToWarehouseId == warehouseId.Value);
            query?.Invoke(q);
            var elo = new EagerLoadOptions().LoadWithViewProperty();
            // Operators are only eager-loaded on request, which keeps plain list pages lighter.
            if (loadOperators) elo.LoadWith(TaskManagement.OperatorListProperty);
            return q.ToList(pagingInfo, elo);
        }
    }
}
