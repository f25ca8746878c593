/*
 * Property bag of work-order fields captured at one moment. WorkOrderCacheService.BuildSnapshot
 * fills it, and ApplySnapshot then copies it onto each WOSecurity row, so rows read these frozen
 * values instead of current screen state.
 */
using System;
using CYVIVO.MES.Securitys;

namespace CYVIVO.Wpf.MES.Security.V2.Models
{
    /// <summary>
    /// 工单数据快照 — 冻结加工中不变的工单字段
    /// </summary>
    public class WorkOrderSnapshot
    {
        public double? WorkOrderId { get; set; }
        public string WorkOrderNo { get; set; }
        public MachineConfig? MachineConfig { get; set; }
        public string DepartMentName { get; set; }
        public string LanguageTypeName { get; set; }
        public LangType? LangType { get; set; }
        public string InspectorNo { get; set; }
        public DateTime? QualifiedDate { get; set; }
        public string CustomerRemark { get; set; }
        public string ProdName { get; set; }
        public string ProdNameEn { get; set; }
        /// <summary>
        /// BuildSnapshot fills both ModelTypeName and UdiModel from the same udiModel argument.
        /// </summary>
        public string ModelTypeName { get; set; }
        public string UdiModel { get; set; }
        public bool MadeInChina { get; set; }
        public bool MadeInChinaForBox { get; set; }
        public bool MadeInChinaForQualified { get; set; }
        public string DiCode { get; set; }
        public string BatchNo { get; set; }
        /// <summary>
        /// Kept as text, unlike ProduceDate, and copied to the row unchanged.
        /// </summary>
        public string ManufactureDate { get; set; }
        public DateTime? ProduceDate { get; set; }
        public double ProcessId { get; set; }
        public double StationId { get; set; }
        public bool BatchPrintModel { get; set; }
        public bool WorkMode { get; set; }
        /// <summary>
        /// Local time at which BuildSnapshot created this object.
        /// </summary>
        public DateTime SnapshotTime { get; set; }
    }
}
