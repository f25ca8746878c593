using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 质检班组查询Api模型
    /// </summary>
    [Serializable]
    public class InspGroupQueryInfo
    {
        /// <summary>
        /// 员工ID
        /// </summary>
        public double EmployeeId { get; set; }
    }
}
