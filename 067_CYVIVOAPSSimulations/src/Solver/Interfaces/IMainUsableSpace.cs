using CYVIVO.APS.Simulations.Solver.ConstraintResource;

namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Only the start point is widened here; the end of each period is left for the operation to
    /// settle.
    /// </summary>
    public interface IMainUsableSpace
    {
        /// <summary>
        /// 计算资源可用空间
        /// 说明：仅用于扩展开始时间点，结束时间点由工序来判定
        /// </summary>
        /// <param name="sim"></param>
        /// <param name="resId"></param>
        /// <param name="startTime"></param>
        List<TimeSegment> GetResourceUsableSpace(Simulation sim, double resId, DateTime startTime);
    }
}
