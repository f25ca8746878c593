/*
 * Query entity that lists the focus elements for function analysis by delegating to the shared
 * FmeaElementService with its own paging and ordering.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using CYVIVO.Common;

namespace CYVIVO.FMEA.FunctionAnalysis
{
    [Serializable]
    [QueryEntity]
    [LabelAttribute("FMEA功能分析聚焦元素查询实体")]
    public class FunctionElementCriteria : FmeaElementCriteria
    {
        protected override EntityList Fetch()
        {
            // Stage is overwritten on every fetch, so whatever stage a caller set is replaced by
            // FunctionAnalysis before the query runs.
            this.Stage = FMEAStage.FunctionAnalysis;
            return AppRuntime.Service.Resolve<FmeaElementService>().GetFmeaElementList(this, 
                                                                                       PagingInfo, 
                                                                                       OrderInfoList);
        }
    }
}
