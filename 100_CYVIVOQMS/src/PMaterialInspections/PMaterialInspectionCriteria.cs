/*
 * Carries the search fields for P material inspections as managed properties and holds no query
 * logic itself. Text fields are plain strings. Product, result and status are nullable, so an
 * unset field can be told apart from a real value. The creation date is one range value.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.PMaterialInspections.Enums;

namespace CYVIVO.QMS.PMaterialInspections
{
    /// <summary>
    /// P料检验查询条件：单号、合同号、生产通知单号、机台按包含匹配，其余按相等，创建日期按区间（含两端）。
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("P料检验查询")]
    public class PMaterialInspectionCriteria : Criteria
    {
        /// <summary>
        /// The four text fields (number, contract, production notice number and machine) are
        /// strings, so null or empty is how a blank search field shows up.
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<PMaterialInspectionCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<PMaterialInspectionCriteria>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<PMaterialInspectionCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
        [Label("机台")]
        public static readonly Property<string> MachineCodeProperty = P<PMaterialInspectionCriteria>.Register(e => e.MachineCode);
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
            set { SetProperty(MachineCodeProperty, value); }
        }
        /// <summary>
        /// Nullable double, so null means no product was chosen, while an id of 0 would still be a
        /// concrete value.
        /// </summary>
        [Label("产品")]
        public static readonly Property<double?> ProductIdProperty = P<PMaterialInspectionCriteria>.Register(e => e.ProductId);
        public double? ProductId
        {
            get { return GetProperty(ProductIdProperty); }
            set { SetProperty(ProductIdProperty, value); }
        }
        /// <summary>
        /// Result and status are nullable enums, so leaving them null is different from picking the
        /// enum member whose value is zero.
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<PMaterialInspectionCriteria>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult
        {
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        [Label("检验状态")]
        public static readonly Property<InspectionStatus?> InspectionStatusProperty = P<PMaterialInspectionCriteria>.Register(e => e.InspectionStatus);
        public InspectionStatus? InspectionStatus
        {
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }
        /// <summary>
        /// The creation-date bounds travel as a single DateRange value rather than as two separate
        /// date fields.
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<PMaterialInspectionCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
    }
}
