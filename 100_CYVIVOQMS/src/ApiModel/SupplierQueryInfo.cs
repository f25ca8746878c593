using CYVIVO.Core.Inspections;
using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 供应商查询Api模型
    /// </summary>
    [Serializable]
    public class SupplierQueryInfo
    {
        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspType { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int? PageNumber { get; set; }

        /// <summary>
        /// 页面范围
        /// </summary>
        public int? PageSize { get; set; }

        /// <summary>
        /// 检索关键字
        /// </summary>
        public string Keyword { get; set; }
    }
}
