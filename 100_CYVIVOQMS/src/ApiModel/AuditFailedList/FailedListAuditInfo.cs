using CYVIVO.Core.Inspections;
using System;

namespace CYVIVO.QMS.ApiModel.AuditFailedList
{
    /// <summary>
    /// 待确认列表
    /// </summary>
    [Serializable]
    public class FailedListAuditInfo
    {
        /// <summary>
        /// id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 失败检验单Id
        /// </summary>
        public double BillId { get; set; }

        /// <summary>
        /// 检验单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspType { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string Creator { set; get; }
    }
}
