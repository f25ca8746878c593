using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Core.DispatchTasks
{
    /// <summary>
    /// APS 与 MES 的计划任务关联查询
    /// </summary>
    public class ApsMesTaskController : DomainController
    {
        /// <summary>
        /// 按计划任务ID取计划任务关联，没有时返回 null
        /// </summary>
        public virtual TaskUnion GetTaskUnion(string planTaskId)
        {
            return Query<TaskUnion>().Where(p => p.PlanTaskId == planTaskId).FirstOrDefault();
        }

        /// <summary>
        /// 按明细ID取计划任务明细，没有时返回 null
        /// </summary>
        public virtual TaskUnionDetail GetTaskUnionDetail(string detailId)
        {
            return Query<TaskUnionDetail>().Where(p => p.DetailId == detailId).FirstOrDefault();
        }
    }
}
