namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    using System.Collections.Generic;

    using CYVIVO.APS.Simulations.Solver.ConstraintResource;

    /// <summary>
    /// GetUsableSpace must take the resource's own state and its capability and capacity into
    /// account, and IsUsableSpace also checks equipment status.
    /// </summary>
    public interface IUsableSpace
    {
        /// <summary>
        /// 计算工作可用空间
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="lstSpaces">可用的时间段列表</param>
        List<TimeSegment> CalculateJobUsableSpace(Solution solution, Job job, List<TimeSegment> lstSpaces);

        /// <summary>
        /// 获取资源可用空闲时间（注意考虑资源本身的状态，加工能力和加工产能）
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="ts">验证时间段</param>
        List<TimeSegment> GetUsableSpace(Solution solution, Job job, TimeSegment ts);

        /// <summary>
        /// 是否可用时间段（包括对设备状态进行判定）
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="job"></param>
        /// <param name="ts"></param>
        bool IsUsableSpace(Solution solution, Job job, TimeSegment ts);
    }
}
