using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 供应合格率统计列表
    /// </summary>
    [Serializable]
    public class InspBillSuppRateInfoList
    {
        /// <summary>
        /// 供应合格率统计列表
        /// </summary>
        public List<InspBillSuppRateInfo> RateInfoList { get; set; }
    }
}
