/*
 * Supplies a choose-result step that leaves remaining quantities untouched and reports success, so
 * choosing it makes post-choice allocation do nothing.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Supplys;
using CYVIVO.APS.Kitting.KittingProjects;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 默认选择结果处理，不作任何处理
    /// </summary>
    [MonitorPoint("默认选择结果处理", "默认选择结果处理，不作任何处理", InterfaceType.ChooseResult, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    [Serializable]
    public class DefaultChooseResult : IMrpChooseResult
    {

        /// <summary>
        /// 对剩余数量进行分配
        /// </summary>
        /// <param name="demandDetailList"></param>
        /// <param name="dicSupply"></param>
        /// <param name="kittingManager"></param>
        /// <returns></returns>
        public bool ChooseResult(List<DemandDetailInfo> demandDetailList, Dictionary<double, List<SupplyInfo>> dicSupply, MrpTemplate kittingManager)
        {
            // Always reports true without reading the demand details, the supply dictionary or the
            // manager, so nothing is allocated, reordered or changed.
            return true;
        }
    }
}
