using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.StockAge
{
    /// <summary>
    /// 库龄报表查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("库龄报表查询")]
    public class StockAgeReportCriteria : Criteria
    {
    }
}
