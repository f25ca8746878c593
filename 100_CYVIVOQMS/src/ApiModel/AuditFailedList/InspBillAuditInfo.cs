using CYVIVO.Core.Inspections;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.EventMessages.MES.Inspection;
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.AuditFailedList
{
    /// <summary>
    /// 检验单审核信息
    /// </summary>
    [Serializable]
    public class InspBillAuditInfo : InspBillAuditInfoBase
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 详情列表
        /// </summary>
        public List<InspBillAuditDetailInfo> DetailList { get; set; }

        /// <summary>
        /// 处理方式Id
        /// </summary>
        public int? ProcessModeId { get; set; }

        /// <summary>
        /// 处理方式名称
        /// </summary>
        public string ProcessModeName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }

        /// <summary>
        /// 失败待确认listId
        /// </summary>
        public double? FailedAuditId { set; get; }
    }
}
