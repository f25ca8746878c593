using System;
using System.Collections.Generic;
using CYVIVO.Common;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 出货检验单提交（或审核完成）事件
    /// </summary>
    [Serializable]
    public class ShippingBillSubmittedEvent
    {
        /// <summary>
        /// 检验完成时间
        /// </summary>
        public DateTime InspectDate { get; set; }

        /// <summary>
        /// 报检记录Id
        /// </summary>
        public double InspLogId { get; set; }

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult Result { get; set; }

        /// <summary>
        /// 检验单号
        /// </summary>
        public string CheckNo { get; set; }

        /// <summary>
        /// 处理方式（不合格审核的处理方式名称）
        /// </summary>
        public string ProcessMode { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 检验员Id
        /// </summary>
        public double InspectorId { get; set; }

        /// <summary>
        /// 样本
        /// </summary>
        public List<ProductSample> SampleList { get; set; } = new List<ProductSample>();

        /// <summary>
        /// 缺陷Id
        /// </summary>
        public List<double> DefectIds { get; set; } = new List<double>();
    }
}
