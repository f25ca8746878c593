using CYVIVO.Core.Inspections;
using CYVIVO.QMS.ApiModel.Enum;
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel.AuditFailedList
{
    /// <summary>
    /// 待确认列表查询条件
    /// </summary>
    [Serializable]
    public class FailedListAuditQueryInfo : IPageQuery
    {
        /// <summary>
        /// 单号
        /// </summary>
        public string InspNo { get; set; }

        /// <summary>
        /// 检验类型
        /// </summary>
        public List<InspectionType> InspTypes { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public List<double> ItemIds { get; set; }

        /// <summary>
        /// 查询时间类型（创建时间、检验时间）
        /// </summary>
        public QueryDateType? QueryDateType { get; set; }

        /// <summary>
        /// 第几页，默认第一页
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int? PageSize { get; set; }
    }
}
