/*
 * Structure-analysis query criteria that fix the stage to StructureAnalysis and hand themselves,
 * with paging and ordering, to FmeaElementService.
 */
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.StructAnalysis
{
    [QueryEntity]
    [Serializable]
    [Label("FMEA聚焦元素查询实体")]
    public class StrucElementCriteria : FmeaElementCriteria
    {
        /// <summary>
        /// 获取结构分析节点数据
        /// </summary>
        /// <returns></returns>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // Set before the call, since this criteria object itself is what the service receives.
            Stage = FMEAStage.StructureAnalysis;
            return AppRuntime.Service.Resolve<FmeaElementService>().GetFmeaElementList(this, this.PagingInfo, this.OrderInfoList);
        }

    }
}
