/*
 * Declares one method that takes keyed time segments and a main resource id, and returns the
 * secondary resource segments that are continuous with that main resource.
 */
using System.Collections.Generic;

using CYVIVO.APS.Simulations.Solver.ConstraintResource;

namespace CYVIVO.APS.Simulations.Solver.Interfaces
{
    public interface IContinueUsableSpace
    {
        /// <summary>
        /// 计算与主资源连续的副资源可用时段
        /// </summary>
        /// <param name="dicSpace"></param>
        /// <param name="resId"></param>
        Dictionary<string, List<TimeSegment>> CalculateUseableCombinationSpace(Dictionary<string, List<TimeSegment>> dicSpace, double resId);
    }
}
