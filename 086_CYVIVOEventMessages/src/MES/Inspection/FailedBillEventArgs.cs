using System;

namespace CYVIVO.EventMessages.MES.Inspection
{
    /// <summary>
    /// 不合格单据事件参数
    /// </summary>
    [Serializable]
    public class FailedBillEventArgs
    {
        /// <summary>
        /// 单据Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 检验类型（整数值）
        /// </summary>
        public int InspectionTypeInt { get; set; }
    }
}
