/*
 * Helpers for count task groups. It issues group numbers from the configured number rule and lists
 * groups, and their tasks, per warehouse. Callers can add their own conditions to each query
 * before it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.INV.Count;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务组控制器
    /// </summary>
    public class TaskGroupController : DomainController
    {
        /// <summary>
        /// 按任务组单号规则生成若干任务组号
        /// </summary>
        /// <param name="count">数量</param>
        public virtual List<string> GetTaskGroupNos(int count)
        {
            // A count of zero or less returns an empty list before the configuration is read, so
            // no rule is needed in that case.
            if (count <= 0) return new List<string>();
            var config = ConfigService.GetConfig<NoConfigValue>(new NoConfig(), typeof(TaskGroup));
            if (config == null || config.BacodeRule == null)
                throw new ValidationException("未找到任务组号生成规则,请检查规则配置".L10N());
            // All numbers come from one GenerateSegment call, so a count of 3 asks the rule for 3
            // numbers.
            return AppRuntime.Service.Resolve<NumberRuleController>().GenerateSegment(config.BacodeRule.Id, count).ToList();
        }

        /// <summary>
        /// 仓库下的任务组（可附加条件、分页）
        /// </summary>
        public virtual EntityList<TaskGroup> GetTaskGroupDatas(double warehouseId, Action<IEntityQueryer<TaskGroup>> query = null, PagingInfo pagingInfo = null)
        {
            var q = Query<TaskGroup>().Where(p => p.WarehouseId == warehouseId);
            // The caller's action runs after the warehouse filter and works on the same query. A
            // null pagingInfo loads every row.
            query?.Invoke(q);
            return q.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 仓库下某任务组的任务（可附加条件）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskDatas(double warehouseId, double taskGroupId, Action<IEntityQueryer<TaskManagement>> query = null)
        {
            // A task matches when either its source warehouse or its target warehouse is the given
            // one.
            var q = Query<TaskManagement>().Where(p => p.TaskGroupId == taskGroupId && (p.FromWarehouseId == warehouseId || p.ToWarehouseId == warehouseId));
            query?.Invoke(q);
            return q.ToList(null, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
