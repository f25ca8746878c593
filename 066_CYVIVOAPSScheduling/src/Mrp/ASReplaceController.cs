/*
 * Finds the forbidden-item replacement records whose item is used in a process tech order BOM that
 * has plan tasks starting within a date window, by chaining joins in one database query.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting.ForbidItemReplaces;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.Scheduling.PlanTasks;

namespace CYVIVO.APS.Scheduling.Mrp
{
    public class ASReplaceController : DomainController
    {
        /// <summary>
        /// 获取今天之后、指定日期之前有排程任务的对象物料禁出替代信息
        /// </summary>
        /// <param name="deadline"></param>
        /// <returns></returns>
        public virtual EntityList<ForbidItemReplace> GetForbidItemList(DateTime deadline)
        {
            // The window runs from just after today's midnight up to the deadline's midnight, time
            // of day dropped, so a deadline of the 10th at 15:00 excludes tasks starting later on
            // the 10th.
            EntityList<ForbidItemReplace> quaryList = DB.Query<ForbidItemReplace>("z1")
                    .Join<ProcessTechOrderBom>("z2", (a, b) => a.ItemId == b.ItemId)
                    .Join<ProcessTechOrderBom, PlanTaskDetail>("z3", (c, d) => c.ProcessTechOrderId == d.ProcessTechTaskId)
                    .Join<PlanTaskDetail, PlanTask>("z4",(c,d) => c.PlanTaskId == d.Id && d.StartTime > DateTime.Now.Date && d.StartTime <= deadline.Date).ToList();
                    
            return quaryList;
        }
    }
}
