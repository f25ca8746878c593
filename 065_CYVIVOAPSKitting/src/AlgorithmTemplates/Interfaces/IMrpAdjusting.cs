using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 调整顺序接口
    /// </summary>
    public interface IMrpAdjusting
    {
        /// <summary>
        /// 调整数据
        /// </summary>
        /// <param name="sourceList">需求列表</param>
        /// <param name="kittingManager">齐套上下文</param>
        /// <returns>调整后的顺序</returns>
        List<DemandDetailInfo> GetAdjustedData(List<DemandDetailInfo> sourceList, MrpTemplate kittingManager);
    }
}
