/*
 * Holds the filter values for searching adhesive report-sequence records, and on fetch passes
 * itself as a whole to the controller's GetAdhesiveReportSeqs, which produces the list. Each
 * filter is a managed property registered through P<AdhesiveReportSeqCriteria>. The production
 * note and the machine each pair a nullable id property with a reference property built on that
 * id. Volume number, contract number, state and the two date ranges are plain values. Nullable ids
 * and state let a filter stay unset.
 */
namespace CYVIVO.MES.AdhesiveReportSeqs
{
    using System;
    using ObjectModel;
    using ManagedProperty;
    using Domain;
    using MES.AdhesiveReportSeqs.Enum;
    using Resources.WipResources;
    using MES.ProductionNotes;

    [Serializable]
    [QueryEntity]
    public class AdhesiveReportSeqCriteria : Domain.Criteria
    {
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<AdhesiveReportSeqCriteria>.RegisterRefId<double>(e => e.ProductionNoteId);
        /// <summary>
        /// 生产通知单
        /// </summary>
        public double? ProductionNoteId
        {
            // The id is kept as a nullable reference id, so it reads null when no production note
            // has been set.
            get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
            // The change is tagged ManagedPropertyChangedSource.FromInternalMethod, the same
            // source every reference setter in this class uses.
            set { SetRefNullableId(ProductionNoteIdProperty, value, ManagedPropertyChangedSource.FromInternalMethod); }
        }
        /// <summary>
        /// 生产通知单
        /// </summary>
        [Label("生产通知单")]
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<AdhesiveReportSeqCriteria>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// 生产通知单
        /// </summary>
        public ProductionNote ProductionNote
        {
            // ProductionNoteProperty was registered on top of ProductionNoteIdProperty, so the
            // note read here is the one referenced by that id.
            get { return GetRefEntity(ProductionNoteProperty); }
            set { SetRefEntity(ProductionNoteProperty, value, ManagedPropertyChangedSource.FromInternalMethod); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> ReportVolumeNoProperty = P<AdhesiveReportSeqCriteria>.Register(e => e.ReportVolumeNo);
        /// <summary>
        /// 卷号
        /// </summary>
        public string ReportVolumeNo
        {
            // A plain string value; nothing here trims it or turns an empty string into null.
            get { return GetProperty(ReportVolumeNoProperty); }
            set { SetProperty(ReportVolumeNoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ReportState?> ReportStateProperty = P<AdhesiveReportSeqCriteria>.Register(e => e.ReportState);
        /// <summary>
        /// 状态
        /// </summary>
        public ReportState? ReportState
        {
            // Nullable so the state can be left unset; the value is a ReportState from the
            // AdhesiveReportSeqs enum namespace.
            get { return GetProperty(ReportStateProperty); }
            set { SetProperty(ReportStateProperty, value); }
        }

        /// <summary>
        /// 合同号
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<AdhesiveReportSeqCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<AdhesiveReportSeqCriteria>.RegisterRefId<double>(e => e.MachineId);
        /// <summary>
        /// 机台号
        /// </summary>
        public double? MachineId
        {
            // Like ProductionNoteId, a nullable reference id; MachineProperty is registered on
            // this id and resolves it to a WipResource.
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value, ManagedPropertyChangedSource.FromInternalMethod); }
        }
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<AdhesiveReportSeqCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号
        /// </summary>
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value, ManagedPropertyChangedSource.FromInternalMethod); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<AdhesiveReportSeqCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateRange CreateDate
        {
            // The creation-date filter is held as one DateRange value rather than two separate
            // dates.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// 修改日期
        /// </summary>
        [Label("修改日期")]
        public static readonly Property<DateRange> UpdateDateProperty = P<AdhesiveReportSeqCriteria>.Register(e => e.UpdateDate);
        /// <summary>
        /// 修改日期
        /// </summary>
        public DateRange UpdateDate
        {
            // Kept apart from CreateDate so creation and modification dates can be filtered
            // independently.
            get { return GetProperty(UpdateDateProperty); }
            set { SetProperty(UpdateDateProperty, value); }
        }
        /// <summary>
        /// Loading goes through this override, which does no filtering itself.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each call, and the criteria
            // object itself is passed, so every filter property reaches GetAdhesiveReportSeqs.
            return AppRuntime.Service.Resolve<AdhesiveReportSeqController>().GetAdhesiveReportSeqs(this);
        }
    }
}
