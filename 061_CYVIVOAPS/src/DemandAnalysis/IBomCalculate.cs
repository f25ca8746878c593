using System.Collections.Generic;
using CYVIVO.APS.MRP.DemandAnalysis;

namespace CYVIVO.APS.DemandAnalysis
{
    /// <summary>
    /// BOM相关计算器接口
    /// </summary>
    public interface IBomCalculate
    {
        /// <summary>
        /// 低阶码计算
        /// </summary>
        /// <param name="Boms">相关的BOM</param>
        /// <returns>物料ID与相关BOM的低阶码组成的字典</returns>
        Dictionary<double, int> LowLevelCodeCalculate(List<BaseBom> Boms);

        /// <summary>
        /// BOM有效性计算
        /// </summary>
        /// <param name="Boms">有关的BOM</param>
        /// <returns>物料ID与物料BOM有效行性构成的字典</returns>
        Dictionary<double, string> ValidityCalculate(List<BaseBom> Boms);
    }
}
