/*
 * Serializable input for creating a debug notice. It carries the referenced record ids and the
 * free-text descriptions of the problem. ProductionNoteId, WipResourceId and WorkGroupId are
 * non-nullable doubles, while ItemId, InspectorId, Inspectime, WorkShift and ExceptionQty may be
 * left null.
 */
using System;

namespace CYVIVO.QMS.DebugNotices
{
    [Serializable]
    public class DebugNoticeCreateInfo
    {
        public double ProductionNoteId { get; set; }
        public double? ItemId { get; set; }
        public double WipResourceId { get; set; }
        /// <summary>
        /// A single string, unlike the other ids, which are doubles.
        /// </summary>
        public string ProcessIds { get; set; }
        public double WorkGroupId { get; set; }
        /// <summary>
        /// Nullable, so a shift can be left unset; the enum comes from the ZENNOTIA BaseData
        /// namespace.
        /// </summary>
        public CYVIVO.ZENNOTIA.BaseData.Enums.WorkShift? WorkShift { get; set; }
        public string PhDescription { get; set; }
        public string JoinDefectCodes { get; set; }
        public string DefectCodes { get; set; }
        public string JoinDefectCodeDescriptions { get; set; }
        public string JoinCategoryDescriptions { get; set; }
        public double? InspectorId { get; set; }
        public DateTime? Inspectime { get; set; }
        public string ProductModel { get; set; }
        public string VolumeNoSortie { get; set; }
        public decimal? ExceptionQty { get; set; }
        public DebugNoticeType NoticeType { get; set; }
        public string SilkName { get; set; }
        public string ColorMasterBatch { get; set; }
        public string BatchNo { get; set; }
        public string BillType { get; set; }
    }
}
