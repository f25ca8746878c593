using System;

namespace CYVIVO.QMS.ApiModel.InspectionMode
{
    /// <summary>
    /// 检验方式查询条件
    /// </summary>
    [Serializable]
    public class InspectionModeQueryInfo
    {
        /// <summary>
        /// 检验类型
        /// </summary>
        public Core.Inspections.InspectionType InspType { get; set; }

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
