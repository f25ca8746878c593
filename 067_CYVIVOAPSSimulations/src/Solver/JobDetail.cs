/*
 * Declares a job detail type that adds only a parameterless constructor to BaseTaskDetail.
 */
using CYVIVO.APS.Common.Schedulings;

namespace CYVIVO.APS.Simulations.Solver
{
    /// <summary>
    /// 排程任務明細
    /// </summary>
    public class JobDetail : BaseTaskDetail
    {
        public JobDetail()
        {
        }
    }
}
