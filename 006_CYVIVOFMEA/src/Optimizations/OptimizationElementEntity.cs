/*
 * Declares the optimization-stage focus element and its query criteria. Fetching through the
 * criteria fixes the stage to Optimize and passes the criteria, paging and ordering to
 * FmeaElementService.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.Optimizations
{
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("优化聚焦元素")]
    [ConditionQueryType(typeof(OptimizationElementCriteria))]
    public class OptimizationElement : FmeaElement
    {

    }

    [QueryEntity]
    [Serializable]
    [Label("FMEA优化聚焦元素查询实体")]
    public class OptimizationElementCriteria : FmeaElementCriteria
    {
        protected override EntityList Fetch()
        {
            // Set on every fetch, overwriting any caller value, so the service always receives
            // Optimize as the stage.
            Stage = FMEAStage.Optimize;
            return AppRuntime.Service.Resolve<FmeaElementService>().GetFmeaElementList(this, this.PagingInfo, this.OrderInfoList);
        }
    }
}
