using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 工单检验单合格率分析信息
    /// </summary>
    [Serializable]
    public class InspBillRateInfo
    {
        /// <summary>
        /// 比率
        /// </summary>
        public double Rate { get; set; }

        /// <summary>
        /// 进厂日期
        /// </summary>
        public DateTime AdmittedDate { get; set; }
    }
}
