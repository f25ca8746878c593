using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 工单检验单合格率对比分析列表
    /// </summary>
    [Serializable]
    public class InspBillCompareInfoList
    {
        /// <summary>
        /// 合格率列表
        /// </summary>
        public List<InspBillCompareInfo> RateComplareList { get; set; }
    }
}
