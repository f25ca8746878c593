/*
 * Looks up tasks of one order type under a set of bill detail ids, optionally narrowed to given
 * task source ids. Ids are deduplicated and queried in batches, and the source filter is applied
 * in memory.
 */
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Task
{
    public partial class TaskController
    {
        /// <summary>
        /// 单据明细下、来源（分配）在 taskSourceIds 中的任务；taskSourceIds 为 null 时不按来源过滤（eagerLoad 为贪婪加载选项）
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(OrderType orderType, List<double> billDtlIds, List<double> taskSourceIds, EagerLoadOptions eagerLoad = null)
        {
            // A null taskSourceIds disables the source filter. An empty list builds an empty set,
            // so every task is filtered out.
            var sourceIds = taskSourceIds == null ? null : new HashSet<double>(taskSourceIds);
            var list = new EntityList<TaskManagement>();
            var keys = (billDtlIds ?? new List<double>()).Distinct().ToList();
            // Keys are queried in batches of 1000. For example, 2500 distinct ids run three
            // queries of 1000, 1000 and 500. A null or empty billDtlIds runs no query and returns
            // an empty list.
            for (int i = 0; i < keys.Count; i += 1000)
            {
                var part = keys.Skip(i).Take(1000).ToList();
                var tasks = Query<TaskManagement>().Where(p => p.OrderType == orderType && part.Contains(p.BillDtlId)).ToList(eagerLoad);
                list.AddRange(sourceIds == null ? tasks : tasks.Where(t => sourceIds.Contains(t.TaskSourceId)));
            }
            return list;
        }
    }
}
