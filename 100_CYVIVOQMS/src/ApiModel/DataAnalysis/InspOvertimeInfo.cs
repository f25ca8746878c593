using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 检验时效信息
    /// </summary>
    [Serializable]
    public class InspOvertimeInfo
    {
        /// <summary>
        /// 常规检验超时率
        /// </summary>
        public double RegularRate { get; set; }

        /// <summary>
        /// 加严检验超时率
        /// </summary>
        public double OverTimeRate { get; set; }
    }
}
