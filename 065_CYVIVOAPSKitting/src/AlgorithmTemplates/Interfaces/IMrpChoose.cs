/*
 * Contract for choosing which demands in a list get assigned, given a demand already picked for
 * advance assignment and the MrpTemplate context. GetMonitorPointList searches for it under
 * ChooseAssign.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces
{
    public interface IMrpChoose
    {
        /// <summary>
        /// 选择分配需求
        /// </summary>
        /// <param name="sourceList">需求列表</param>
        /// <param name="preAssignDemand">提前分配需求</param>
        /// <param name="kittingManager">齐套上下文</param>
        /// <returns>选择分配需求</returns>
        List<DemandDetailInfo> GetChoosedData(List<DemandDetailInfo> sourceList, DemandDetailInfo preAssignDemand, MrpTemplate kittingManager);
    }
}
