using System;
using System.Collections.Generic;
using CYVIVO.QMS.Common;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 质检单查询Api模型
    /// </summary>
    [Serializable]
    public class InspBillQueryInfo : IPageQuery
    {
        /// <summary>
        /// 员工id
        /// </summary>
        public double? EmployeeId { get; set; }

        /// <summary>
        /// 质检班组Id
        /// </summary>
        public double? InspGroupId { get; set; }

        /// <summary>
        /// 供应商id列表
        /// </summary>
        public List<double> SupplierIds { get; set; }

        /// <summary>
        /// 物料Id列表
        /// </summary>
        public List<double> ItemIds { get; set; }

        /// <summary>
        /// 是否加急
        /// </summary>
        public bool? IsUrgent { get; set; }

        /// <summary>
        /// 单据状态
        /// </summary>
        public InspectionStatus? InspStatus { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 页面范围
        /// </summary>
        public int? PageSize { get; set; }

        /// <summary>
        /// 车间ID
        /// </summary>
        public List<double?> WorkShopIds { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public List<double?> CustomersIds { get; set; }

        /// <summary>
        /// 日期类型
        /// </summary>
        public Enum.QueryDateType? QueryDateType { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword { get; set; }
    }
}
