using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 不合格制程分布信息
    /// </summary>
    [Serializable]
    public class FailModeInfo
    {
        /// <summary>
        /// 比率
        /// </summary>
        public double Rate { get; set; }

        /// <summary>
        /// 制程模式
        /// </summary>
        public string ProcessMode { get; set; }
    }
}
