/*
 * Provides task queries used around receipt and labels: a paged list with an optional state
 * filter, a lookup by bill number and optional line number, and a predicate query.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Task
{
    public partial class TaskController
    {
        /// <summary>
        /// 某作业类型的任务（分页）；列表模式(isList)只取待执行、已分配、作业中及已完成的任务，查询模式不限状态
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements2(OperationType operationType, double? warehouseId, bool isList, Action<IEntityQueryer<TaskManagement>> query, PagingInfo pagingInfo)
        {
            var q = Query<TaskManagement>().Where(p => p.OperationType == operationType);
            if (warehouseId.HasValue) q.Where(p => p.FromWarehouseId == warehouseId.Value || p.ToWarehouseId == warehouseId.Value);
            // List mode keeps only Pending, Assigned, Processing and Done, and the caller's
            // callback then narrows further. Query mode applies no state filter.
            if (isList) q.Where(p => p.State == TaskState.Pending || p.State == TaskState.Assigned || p.State == TaskState.Processing || p.State == TaskState.Done);
            query?.Invoke(q);
            return q.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 单据号及明细行号（标签的来源数据）对应的任务；行号为空时取整张单据的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(string billNo, string billDtlNo)
        {
            var q = Query<TaskManagement>().Where(p => p.BillNo == billNo);
            // When billDtlNo is null or empty, only BillNo is matched, so every task of the bill
            // is returned.
            if (!string.IsNullOrEmpty(billDtlNo)) q.Where(p => p.BillDtlNo == billDtlNo);
            return q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 某作业类型（仓库为空时不限仓库）满足条件的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(OperationType operationType, double? warehouseId, Expression<Func<TaskManagement, bool>> predicate)
        {
            // The predicate is wrapped as a query callback for the overload taking operationType,
            // warehouseId and an optional callback. That overload returns all matches with no
            // paging and no eager loading.
            return GetTaskManagements(operationType, warehouseId, q => q.Where(predicate));
        }
    }
}
