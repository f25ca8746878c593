/*
 * Serializable query that holds an inspection type and a double-typed bill id; it has no logic of
 * its own.
 */
using System;

namespace CYVIVO.QMS.ApiModel.AuditFailedList
{
    [Serializable]
    public class InspBillAuditQueryInfo
    {
        /// <summary>
        /// 类型
        /// </summary>
        public Core.Inspections.InspectionType InspType { get; set; }

        /// <summary>
        /// 检验单Id
        /// </summary>
        public double BillId { set; get; }
    }
}
