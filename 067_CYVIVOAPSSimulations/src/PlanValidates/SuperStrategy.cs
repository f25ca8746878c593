using CYVIVO.APS.Common.Schedulings;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    /// <summary>
    /// 策略类
    /// </summary>
    public abstract class SuperStrategy
    {
        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public abstract List<TaskExceptionSingleViewModel> Validate(List<ProductionTask> tasks);

        /// <summary>
        /// 自动处理异常数据之前调用
        /// </summary>
        /// <param name="snapshots"></param>
        /// <param name="proData"></param>
        /// <returns>返回 true 继续调用自动处理</returns>
        public virtual bool AutoProcessDataChanged(SchedulingSnapshotCollection snapshots, List<TaskExceptionViewModel> proData)
        {
            return true;
        }

        /// <summary>
        /// 自动处理完异常数据之后调用
        /// </summary>
        /// <param name="snapshots"></param>
        /// <param name="proData"></param>
        /// <param name="success"></param>
        public virtual void ProcessDataChangedCompleted(SchedulingSnapshotCollection snapshots, List<TaskExceptionViewModel> proData, bool success)
        {

        }


    }
}
