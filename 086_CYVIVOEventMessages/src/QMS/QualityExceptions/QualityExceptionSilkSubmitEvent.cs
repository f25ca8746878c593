using System;

namespace CYVIVO.EventMessages.QMS.QualityExceptions
{
    /// <summary>
    /// 丝异常提交事件消息
    /// </summary>
    [Serializable]
    public class QualityExceptionSilkSubmitEvent
    {
        /// <summary>
        /// 源头单据号
        /// </summary>
        public string SourceNo { get; set; }

        /// <summary>
        /// 上源类型
        /// </summary>
        public int SourceType { get; set; }

        /// <summary>
        /// 生产用料计划ID
        /// </summary>
        public double? ProductionUsagePlanId { get; set; }

        /// <summary>
        /// 责任方
        /// </summary>
        public string Responsible { get; set; }

        /// <summary>
        /// 协同责任方
        /// </summary>
        public string JoinResponsible { get; set; }

        /// <summary>
        /// 解决方案类型
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode { get; set; }

        /// <summary>
        /// 检验结果
        /// </summary>0不合格/1合格
        public int InspectionResult { get; set; }
    }
}
