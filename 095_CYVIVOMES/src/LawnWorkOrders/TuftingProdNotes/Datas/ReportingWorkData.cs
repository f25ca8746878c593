/*
 * Holds one work-report record as a flat, serializable set of properties, and copies it member by
 * member through Copy.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.MES.LawnWorkOrders.TuftingProdNotes.Datas
{
    /// <summary>
    /// Every member is a value type, a nullable value or a string, so the clone from Copy shares no
    /// mutable object with the original.
    /// </summary>
    [Serializable]
    public class ReportingWorkData
    {
        public double ProductionNoteId { get; set; }
        /// <summary>
        /// Shift, ProductVolumeId and CurrMachineId are nullable, so null means not set, while each
        /// decimal quantity starts at zero.
        /// </summary>
        public WorkShift? Shift { get; set; }
        public DateTime RecordTime { get; set; }
        public double? ProductVolumeId { get; set; }
        public decimal StartBoxNum { get; set; }
        public decimal EndBoxNum { get; set; }
        public decimal Meters { get; set; }
        public decimal PilotQty { get; set; }
        public decimal PersonQty { get; set; }
        public decimal WorkingHours { get; set; }
        public decimal MachineHours { get; set; }
        public decimal RestingTime { get; set; }
        public string Remark { get; set; }
        public double? CurrMachineId { get; set; }
        public decimal ScadarMeters { get; set; }
        public decimal EaltimeMeters { get; set; }

        /// <summary>
        /// 复制一份报工数据（浅复制）
        /// </summary>
        public ReportingWorkData Copy() => (ReportingWorkData)this.MemberwiseClone();
    }
}
