/*
 * Serializable flat model mirroring a RepairQuality record, with equipment details copied out as
 * plain codes and names. State and result are held as strings rather than enums, and it carries no
 * entity references.
 */
using CYVIVO.Common.Attachments;
using CYVIVO.EMS.Repairs.QualityRepairs;
using System;

namespace CYVIVO.EMS.Repairs.QualityRepairs.Models
{
    [Serializable]
    public class RepairQualityInfo
    {
        public string No { get; set; }
        public DateTime? HappenTime { get; set; }
        public string Description { get; set; }
        public string Degrade { get; set; }
        public string RepairInfo { get; set; }
        public string AuditInfo { get; set; }
        /// <summary>
        /// Holds the state as text; the entity keeps it as the RepareQualityState enum.
        /// </summary>
        public string RepareQualityState { get; set; }
        public string AuditorName { get; set; }
        public string RepaireResult { get; set; }
        public string EquipAccountCode { get; set; }
        public string EquipAccountName { get; set; }
        public string ModelName { get; set; }
        public string ResPersonName { get; set; }
        public string UseDepartmentName { get; set; }
        public string UseLevel { get; set; }
    }
}
