using CYVIVO.Core.Inspections;

namespace CYVIVO.QMS.AuditFailedList.Models
{
    /// <summary>
    /// 不合格审核查询
    /// </summary>
    public class UnqualifiedAudit
    {
        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspectionType { get; set; }
        /// <summary>
        /// 检验单Id
        /// </summary>
        public double BillId { get; set; }
    }
}
