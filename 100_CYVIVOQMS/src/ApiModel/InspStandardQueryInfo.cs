using CYVIVO.Core.Inspections;
using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 检验标准查询Api模型
    /// </summary>
    [Serializable]
    public class InspStandardQueryInfo
    {
        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspType { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public double? CustomerId { get; set; }
    }
}
