using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 色母/母粒排产
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(UnifiedMasterbatchCriteria))]
    [Label("色母/母粒排产")]
    public class UnifiedMasterbatch : SchedulingBase { }
}
