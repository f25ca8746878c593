/*
 * An update step that leaves the demand details and the template unchanged. It is registered as a
 * monitor point for both short and long kitting projects.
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
    /// 数据更新模式 - 默认数据更新同步逻辑
    /// </summary>
    [Serializable]
    [MonitorPoint("默认更新数据处理", "默认更新数据处理，不作任何处理", InterfaceType.UpdateData,
        KittingProjectType.ShortKiiting | KittingProjectType.LongKitting)]
    public class DefaultUpdating : IMrpUpdating
    {
        /// <summary>
        /// The body is empty, so calling it has no effect.
        /// </summary>
        public void UpdateData(List<DemandDetailInfo> demandDetailList, MrpTemplate mrpTemplate)
        {

        }
    }
}
