using System;

namespace CYVIVO.QMS.ApiModel.DataAnalysis
{
    /// <summary>
    /// 主要不良线体信息
    /// </summary>
    [Serializable]
    public class InspBillMainFailedLineInfo
    {
        /// <summary>
        /// 线体名称
        /// </summary>
        public string LineName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Qty { get; set; }

        /// <summary>
        /// 占百分比
        /// </summary>
        public double Rate { get; set; }
    }
}
