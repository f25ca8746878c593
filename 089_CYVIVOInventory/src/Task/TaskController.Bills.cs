/*
 * Looks up the newest task for a single bill line, either by bill number and line number or by
 * bill number, line id and order type.
 */
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;

namespace CYVIVO.Inventory.Task
{
    public partial class TaskController
    {
        /// <summary>
        /// 按单号和单据行号取单据行最新的任务
        /// </summary>
        public virtual TaskManagement GetTaskManagement(string billNo, string billDtlNo)
        {
            // The newest task is taken to be the one with the highest Id. Null is returned when no
            // task matches.
            return Query<TaskManagement>().Where(p => p.BillNo == billNo && p.BillDtlNo == billDtlNo)
                .OrderByDescending(p => p.Id).FirstOrDefault();
        }

        /// <summary>
        /// 按单号、单据行Id和单据类型取单据行最新的任务
        /// </summary>
        public virtual TaskManagement GetTaskManagement(string billNo, double billDtlId, OrderType orderType)
        {
            // Matches on order type as well as line id, so lines of different order types with the
            // same id stay apart.
            return Query<TaskManagement>().Where(p => p.BillNo == billNo && p.BillDtlId == billDtlId && p.OrderType == orderType)
                .OrderByDescending(p => p.Id).FirstOrDefault();
        }
    }
}
