/*
 * Looks up a product family's task generation rule by filtering TaskConfig on ProductFamilyId and
 * taking the first match.
 */
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.MES.TaskManagement.TaskConfigs
{
    /// <summary>
    /// 任务单生成规则控制器
    /// </summary>
    public class TaskConfigController : DomainController
    {
        /// <summary>
        /// 取产品族的任务单生成规则，未配置时为 null
        /// </summary>
        public virtual TaskConfig GetTaskConfig(double productFamilyId)
        {
            // The query sets no ordering, so if two rows share one family id, which of them is
            // returned is not fixed here.
            return Query<TaskConfig>().Where(p => p.ProductFamilyId == productFamilyId).FirstOrDefault();
        }
    }
}
