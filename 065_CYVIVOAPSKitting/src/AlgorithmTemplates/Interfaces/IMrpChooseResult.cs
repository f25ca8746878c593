using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;

using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 选择结果接口
    /// </summary>
    public interface IMrpChooseResult
    {
        /// <summary>
        /// 选择结果
        /// </summary>
        /// <param name="demandDetailList">需求集合</param>
        /// <param name="dicSupply">供应集合</param>
        /// <param name="kittingManager">齐套上下文</param>
        /// <returns>选择结果</returns>
        bool ChooseResult(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager);
    }
}
