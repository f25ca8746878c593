/*
 * Defines the risk-analysis root entity and its query criteria. Fetch resolves FmeaElementService
 * from the application runtime and passes the criteria, paging and ordering to GetFmeaElementList.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.FMEA.RiskAnalysis
{
    [Serializable]
    [DisplayMember(nameof(RiskElement.Name))]
    [Label("FMEA风险分析")]
    [ConditionQueryType(typeof(RiskElementCriteria))]
    [RootEntity]
    public class RiskElement : FmeaElement
    { }

    [Serializable]
    [QueryEntity]
    [Label("FMEA聚焦元素查询实体")]
    public class RiskElementCriteria : FmeaElementCriteria
    {
        protected override EntityList Fetch()
        {
            // The assignment overwrites any Stage a caller set, so every fetch through these
            // criteria is sent with the risk-analysis stage.
            Stage = FMEAStage.RiskAnalysis;
            return ((IServiceResolver)AppRuntime.Service).Resolve<FmeaElementService>().GetFmeaElementList(this, PagingInfo, OrderInfoList);
        }
    }
}
