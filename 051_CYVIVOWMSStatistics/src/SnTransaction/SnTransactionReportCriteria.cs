using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.SnTransaction
{
    /// <summary>
    /// 序列号交易报表查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("序列号交易报表查询")]
    public class SnTransactionReportCriteria : Criteria
    {
    }
}
