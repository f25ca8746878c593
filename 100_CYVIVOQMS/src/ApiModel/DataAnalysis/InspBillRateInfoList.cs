using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 工单检验单合格率分析列表
    /// </summary>
    [Serializable]
    public class InspBillRateInfoList
    {
        /// <summary>
        /// 合格率列表
        /// </summary>
        public List<InspBillRateInfo> RateInfoList { get; set; }

        /// <summary>
        /// 目标线
        /// </summary>
        public double Target { get; set; }
    }
}
