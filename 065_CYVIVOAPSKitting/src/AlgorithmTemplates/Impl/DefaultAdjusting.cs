/*
 * Supplies an adjust-sequence step that hands back the demand details it receives without changing
 * their order or content.
 */
using CYVIVO.APS.Kitting.AlgorithmTemplates.Attributes;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Demands;
using CYVIVO.APS.Kitting.AlgorithmTemplates.Interfaces;
using CYVIVO.APS.Kitting.KittingProjects;
using System;
using System.Collections.Generic;

namespace CYVIVO.APS.Kitting.AlgorithmTemplates.Impl
{
    /// <summary>
    /// 默认调整，不作任何处理
    /// </summary>
    [MonitorPoint("默认调整", "默认调整，不作任何处理", InterfaceType.AdjustSequence, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    [Serializable]
    public class DefaultAdjusting : IMrpAdjusting
    {
        /// <summary>
        /// 将处理结果存入供给需求池
        /// </summary>
        /// <param name="sourceList">上一步骤的输入</param>
        /// <param name="kittingManager">供需需求管理器</param>
        /// <returns>针对供给需求对象的结果集合</returns>
        public List<DemandDetailInfo> GetAdjustedData(List<DemandDetailInfo> sourceList, MrpTemplate kittingManager)
        {
            // Returns the same list instance, not a copy, so later changes to the result also
            // change the caller's list.
            return sourceList;
        }
    }
}
