using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 补货计划查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("补货计划查询")]
    public class ReplenishPlanCriteria : Criteria
    {
    }
}
