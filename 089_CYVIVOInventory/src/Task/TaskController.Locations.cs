/*
 * Returns the open tasks at one location, meaning those whose state is neither 完成 nor 关闭, ordered
 * by task number. locType 1 matches on the suggested target location and any other value matches
 * on the suggested source location; each task's suggested target location is loaded with it.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Task
{
    public partial class TaskController
    {
        /// <summary>
        /// 库位上未完成（非完成、非关闭）的任务，按任务号顺序：
        /// locType 为 1 时取建议目标库位是该库位的任务（在途入），否则取建议来源库位是该库位的任务
        /// </summary>
        public virtual EntityList<TaskManagement> GetTaskManagements(double locationId, int locType)
        {
            var query = Query<TaskManagement>().Where(p => p.State != TaskState.完成 && p.State != TaskState.关闭);
            if (locType == 1) query.Where(p => p.SuggestToLocId == locationId);
            else query.Where(p => p.SuggestFromLocId == locationId);
            return query.OrderBy(p => p.No).ToList(null, new EagerLoadOptions().LoadWith(TaskManagement.SuggestToLocProperty));
        }
    }
}
