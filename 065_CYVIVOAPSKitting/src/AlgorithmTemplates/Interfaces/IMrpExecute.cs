using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;

using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    /// <summary>
    /// 执行清单接口
    /// </summary>
    public interface IMrpExecute
    {
        /// <summary>
        /// 执行处理数据
        /// </summary>
        /// <param name="demandDetailList">需求集合</param>
        /// <param name="dicSupply">供应集合</param>
        /// <param name="kittingManager">齐套上下文</param>
        void ExecuteData(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager);
    }
}
