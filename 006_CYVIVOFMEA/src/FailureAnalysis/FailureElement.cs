using System;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.FMEA.FailureAnalysis
{
    /// <summary>
    /// 失效分析
    /// </summary>
    [Serializable]
    [ConditionQueryType(typeof(FailureElementCriteria))]
    [RootEntity]
    [DisplayMember(nameof(Name))]
    [Label("FMEA失效分析")]
    public class FailureElement : FmeaElement
    {
    }
}
