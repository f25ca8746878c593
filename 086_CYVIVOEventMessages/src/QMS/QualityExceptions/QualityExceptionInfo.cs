using System;

namespace CYVIVO.EventMessages.QMS.QualityExceptions
{
    /// <summary>
    /// 质量异常基础信息
    /// </summary>
    [Serializable]
    public class QualityExceptionInfo
    {
        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription { get; set; }

        /// <summary>
        /// 缺陷因子集合
        /// </summary>
        public string DefectIds { get; set; }

        /// <summary>
        /// 缺陷代码集合
        /// </summary>
        public string DefectCodes { get; set; }

        /// <summary>
        /// 上源类型（8计划来料检 9草丝验证 10过单拉丝 23量产检验）
        /// </summary>
        public int? SourceType { get; set; }

        /// <summary>
        /// 源头单据号
        /// </summary>
        public string SourceNo { get; set; }
        /// <summary>
        /// 外箱标签
        /// </summary>
        public string LabelNo { get; set; }
    }
}
