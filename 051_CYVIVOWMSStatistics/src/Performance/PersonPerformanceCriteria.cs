using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.Performance
{
    /// <summary>
    /// 人员绩效统计查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("人员绩效统计查询")]
    public class PersonPerformanceCriteria : Criteria
    {
    }
}
