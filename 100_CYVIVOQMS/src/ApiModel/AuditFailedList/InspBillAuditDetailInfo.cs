using CYVIVO.Defects.InspectionItems;
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.AuditFailedList
{
    /// <summary>
    /// 检验单明细信息
    /// </summary>
    [Serializable]
    public class InspBillAuditDetailInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 检验项目名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 不良图片
        /// </summary>
        public List<AttachmentInfo> DefectPictures { get; set; }

        /// <summary>
        /// 检验值
        /// </summary>
        public List<CheckValueInfo> ValueList { get; set; }

        /// <summary>
        /// 缺陷信息
        /// </summary>
        public List<DefectInfo> DefectList { get; set; }

        /// <summary>
        /// 下限比较符
        /// </summary>
        public string LimitLowCompare { get; set; }

        /// <summary>
        /// 下限值
        /// </summary>
        public decimal? LimitLow { get; set; }

        /// <summary>
        /// 上限比较符
        /// </summary>
        public string LimitMaxCompare { get; set; }

        /// <summary>
        /// 上限值
        /// </summary>
        public decimal? LimitMax { get; set; }

        /// <summary>
        /// 检验项目标签组
        /// </summary>
        public CheckTag Tag { get; set; }

        /// <summary>
        /// 缺陷数
        /// </summary>
        public decimal? DefectQty { get; set; }

        /// <summary>
        /// 制程阶段名称
        /// </summary>
        public string Process { get; set; }
    }
}
