/*
 * Supplies a choose-and-assign step that selects every demand detail it is given. It ignores the
 * pre-assigned demand and the manager and returns a new list holding the same detail objects.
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
    /// 默认挑选分配，不作任何处理
    /// </summary>
    [MonitorPoint("默认挑选分配", "默认挑选分配，不作任何处理", InterfaceType.ChooseAssign, KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    [Serializable]
    public class DefaultChoose : IMrpChoose
    {
        /// <summary>
        /// 将处理结果存入供给需求池
        /// </summary>
        /// <param name="sourceList">上一步骤的输入,需求明细列表</param>
        /// <param name="preAssignDemand">预分配的需求作为挑选条件</param>
        /// <param name="kittingManager">供需需求管理器</param>
        /// <returns>针对供给需求对象的结果集合，需求明细列表</returns>
        public List<DemandDetailInfo> GetChoosedData(List<DemandDetailInfo> sourceList, DemandDetailInfo preAssignDemand, MrpTemplate kittingManager)
        {
            // A new list is built so callers can add or remove entries without altering
            // sourceList, though the detail objects themselves stay shared.
            List<DemandDetailInfo> resultList = new List<DemandDetailInfo>();
            // An empty source yields an empty, non-null result list.
            if (sourceList.Count > 0)
                resultList.AddRange(sourceList);
            return resultList;
        }
    }
}
