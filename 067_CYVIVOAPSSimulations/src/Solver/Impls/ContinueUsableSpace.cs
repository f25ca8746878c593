/*
 * Registers a same-material continuous-production constraint point through its attribute, but the
 * combination-space calculation does no filtering and hands back the per-key segment dictionary it
 * was given.
 */
using CYVIVO.APS.Common.Schedulings.Attributes;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;
using CYVIVO.APS.Simulations.Solver.Interfaces;
using System.Collections.Generic;

namespace CYVIVO.APS.Simulations.Solver.Impls
{
    /// <summary>
    /// 相同物料连续生产（最小批量和相同订单归集）
    /// 必须相邻的时间，时间上必须要衔接,
    /// 相同物料的订单有多条，按照小订单成交量固定式，每次只需判断小订单即可，固定之后就不 可再拆单和合并(比如算法前用小订单来算批量，然后拆单合单)。
    /// 判定标准：物料料号+产线型号一致 （物料料号，生产配方）
    /// 
    /// 先分割可用的时间段，频繁判断约束，会造成性能问题
    /// </summary>
    [ConstraintPoint("相同物料连续生产约束", "", 120, 1, 1)]//先放在设备数量后
    public class ContinueUsableSpace : IContinueUsableSpace
    {

        /// <summary>
        /// 计算连续可用空间
        /// </summary>
        /// <param name="dicSpace">机台可以空间数据</param>
        /// <param name="resId">工序中使用物料的工作中心</param>
        /// <returns>连续可用空间</returns>
        public Dictionary<string, List<TimeSegment>> CalculateUseableCombinationSpace(Dictionary<string, List<TimeSegment>> dicSpace, double resId)
        {
            // The same dictionary instance is returned, so callers get no copy and resId has no
            // effect on the result.
            return dicSpace;
        }

    }
}
