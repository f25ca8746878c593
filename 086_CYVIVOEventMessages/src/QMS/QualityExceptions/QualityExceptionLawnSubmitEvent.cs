using System;

namespace CYVIVO.EventMessages.QMS.QualityExceptions
{
    /// <summary>
    /// 草丝异常提交事件消息
    /// </summary>
    [Serializable]
    public class QualityExceptionLawnSubmitEvent
    {
        /// <summary>
        /// 源头单据号
        /// </summary>
        public string SourceNo { get; set; }

        /// <summary>
        /// 工艺单号
        /// </summary>
        public string VolumeSortie { get; set; }

        /// <summary>
        /// 上源类型
        /// </summary>
        public int SourceType { get; set; }

        /// <summary>
        /// 解决方案类型
        /// </summary>
        public ZENNOTIAProcessMode? ProcessMode { get; set; }

        /// <summary>
        /// 责任方
        /// </summary>
        public string Responsible { get; set; }

        /// <summary>
        /// 协同责任方
        /// </summary>
        public string JoinResponsible { get; set; }
    }
}
