/*
 * Defines the persisted detail line of a work report (报工记录) that hangs under a dispatch task,
 * together with its table mapping. Each CLR property is a thin wrapper over a static
 * managed-property registration made through P<ReportingDetail>, and reads or writes go through
 * GetProperty, SetProperty, GetRefId or GetRefEntity instead of backing fields. References come in
 * pairs, an id property plus an entity property registered against that id. The view properties
 * near the end have no setters and take their values from navigation paths such as
 * DispatchTask.WorkOrder.No. ReportingDetailConfig maps every property to TASK_REPORT_DTL except
 * ProdNoteState.
 */
namespace CYVIVO.MES.TaskManagement.WorkOrders
{
    using System;
    using System.Linq.Expressions;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MES.ProductionNotes;
    using CYVIVO.MES.TaskManagement.Dispatchs;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// Marked as a child entity. WipResource and WorkGroup, used by the view paths below, are not
    /// declared in this class, so they come from ReportingBase or its bases.
    /// </summary>
    [Serializable]
    [CYVIVO.ObjectModel.Label("报工记录")]
    [ChildEntity()]
    public class ReportingDetail : ReportingBase
    {
        #region DispatchTaskId

        /// <summary>
        /// Registered with ReferenceType.Parent, so the owning DispatchTask is the parent of this
        /// child entity. The getter uses GetRefId&lt;double&gt;, not the nullable form, so the id
        /// is exposed as a plain double with no null state.
        /// </summary>
        [CYVIVO.ObjectModel.Label("派工任务")]
        public static readonly IRefIdProperty DispatchTaskIdProperty = P<ReportingDetail>.RegisterRefId<double>(e => e.DispatchTaskId, ReferenceType.Parent);

        public double DispatchTaskId
        {
            get { return this.GetRefId<double>(DispatchTaskIdProperty); }
            set { this.SetRefId(DispatchTaskIdProperty, value); }
        }

        /// <summary>
        /// The entity property is registered against DispatchTaskIdProperty, so DispatchTask and
        /// DispatchTaskId describe one reference rather than two independent values.
        /// </summary>
        public static readonly RefEntityProperty<DispatchTask> DispatchTaskProperty = P<ReportingDetail>.RegisterRef(e => e.DispatchTask, DispatchTaskIdProperty);

        public DispatchTask DispatchTask
        {
            get { return this.GetRefEntity<DispatchTask>(DispatchTaskProperty); }
            set { this.SetRefEntity(DispatchTaskProperty, value); }
        }

        #endregion

        #region ItemLabelId

        /// <summary>
        /// Registered as RegisterRefId&lt;double&gt;, like the parent id, but the accessors below
        /// use GetRefNullableId and SetRefNullableId, so the label reference is optional and
        /// exposed as double?.
        /// </summary>
        [CYVIVO.ObjectModel.Label("标签")]
        public static readonly IRefIdProperty ItemLabelIdProperty = P<ReportingDetail>.RegisterRefId<double>(e => e.ItemLabelId, ReferenceType.Normal);

        public double? ItemLabelId
        {
            get { return this.GetRefNullableId<double>(ItemLabelIdProperty); }
            set { this.SetRefNullableId(ItemLabelIdProperty, value); }
        }

        /// <summary>
        /// Pairs with ItemLabelIdProperty. ItemLabelNo at the end of the class reads through this
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Packages.ItemLabels.ItemLabel> ItemLabelProperty = P<ReportingDetail>.RegisterRef(e => e.ItemLabel, ItemLabelIdProperty);

        public CYVIVO.Packages.ItemLabels.ItemLabel ItemLabel
        {
            get { return this.GetRefEntity<CYVIVO.Packages.ItemLabels.ItemLabel>(ItemLabelProperty); }
            set { this.SetRefEntity(ItemLabelProperty, value); }
        }

        #endregion ItemLabel

        /// <summary>
        /// Nullable enum, so null is a state separate from every InspectionResult value.
        /// </summary>
        [Label("合格与否")]
        public static readonly Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = P<ReportingDetail>.Register(e => e.InspectionResult);

        public CYVIVO.Common.InspectionResult? InspectionResult
        {
            get { return this.GetProperty(InspectionResultProperty); }
            set { this.SetProperty(InspectionResultProperty, value); }
        }

        #region UploadTag

        /// <summary>
        /// Nullable bool, so the flag has three states: true, false and null.
        /// </summary>
        [Label("上传标记")]
        public static readonly Property<bool?> UploadTagProperty = P<ReportingDetail>.Register(e => e.UploadTag);

        public bool? UploadTag
        {
            get { return this.GetProperty(UploadTagProperty); }
            set { this.SetProperty(UploadTagProperty, value); }
        }

        #endregion

        #region WorkGuid

        /// <summary>
        /// Stored as a plain string. No format is checked here, so any value, including null or
        /// empty, is accepted.
        /// </summary>
        [Label("报工Guid")]
        public static readonly Property<string> WorkGuidProperty = P<ReportingDetail>.Register(e => e.WorkGuid);

        public string WorkGuid
        {
            get { return this.GetProperty(WorkGuidProperty); }
            set { this.SetProperty(WorkGuidProperty, value); }
        }

        #endregion

        #region ConfirmationRowNo

        /// <summary>
        /// Plain string with no format or uniqueness check in this class.
        /// </summary>
        [Label("确认行号")]
        public static readonly Property<string> ConfirmationRowNoProperty = P<ReportingDetail>.Register(e => e.ConfirmationRowNo);

        public string ConfirmationRowNo
        {
            get { return this.GetProperty(ConfirmationRowNoProperty); }
            set { this.SetProperty(ConfirmationRowNoProperty, value); }
        }

        #endregion

        #region LawnWorkReportDetailId

        /// <summary>
        /// Registered with Register, not RegisterRefId, so it is a stored number with no paired
        /// entity property and no navigation to the related record.
        /// </summary>
        [Label("关联的草坪报工明细ID")]
        public static readonly Property<double?> LawnWorkReportDetailIdProperty = P<ReportingDetail>.Register(e => e.LawnWorkReportDetailId);

        public double? LawnWorkReportDetailId
        {
            get { return this.GetProperty(LawnWorkReportDetailIdProperty); }
            set { this.SetProperty(LawnWorkReportDetailIdProperty, value); }
        }

        #endregion

        #region ProductionNoteId

        /// <summary>
        /// A normal, nullable reference like ItemLabelId. The ProductionNoteProcName and
        /// ProductionNoteNo views read through it.
        /// </summary>
        [Label("通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ReportingDetail>.RegisterRefId<double>(e => e.ProductionNoteId, ReferenceType.Normal);

        public double? ProductionNoteId
        {
            get { return this.GetRefNullableId<double>(ProductionNoteIdProperty); }
            set { this.SetRefNullableId(ProductionNoteIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ReportingDetail>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);

        public ProductionNote ProductionNote
        {
            get { return this.GetRefEntity<ProductionNote>(ProductionNoteProperty); }
            set { this.SetRefEntity(ProductionNoteProperty, value); }
        }

        #endregion

        #region ProdNoteState

        /// <summary>
        /// ReportingDetailConfig excludes this property from column mapping, so its value is not
        /// stored in TASK_REPORT_DTL.
        /// </summary>
        [Label("生产通知单状态")]
        public static readonly Property<string> ProdNoteStateProperty = P<ReportingDetail>.Register(e => e.ProdNoteState);

        public string ProdNoteState
        {
            get { return this.GetProperty(ProdNoteStateProperty); }
            set { this.SetProperty(ProdNoteStateProperty, value); }
        }

        #endregion

        #region ProductBatch

        /// <summary>
        /// Stored as free text. No format is enforced here.
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<ReportingDetail>.Register(e => e.ProductBatch);

        public string ProductBatch
        {
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }

        #endregion

        #region OnhandLot

        /// <summary>
        /// Stored as free text, separate from ProductBatch. Neither value is derived from the other
        /// in this class.
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<string> OnhandLotProperty = P<ReportingDetail>.Register(e => e.OnhandLot);

        public string OnhandLot
        {
            get { return this.GetProperty(OnhandLotProperty); }
            set { this.SetProperty(OnhandLotProperty, value); }
        }

        #endregion

        #region IsSummary

        /// <summary>
        /// Although the name reads like a yes/no flag, the type is string, and this class places no
        /// limit on which values it holds.
        /// </summary>
        [Label("工时是否已汇总")]
        public static readonly Property<string> IsSummaryProperty = P<ReportingDetail>.Register(e => e.IsSummary);

        public string IsSummary
        {
            get { return this.GetProperty(IsSummaryProperty); }
            set { this.SetProperty(IsSummaryProperty, value); }
        }

        #endregion

        #region ColorMasterBatch

        /// <summary>
        /// Plain string with no validation here.
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMasterBatchProperty = P<ReportingDetail>.Register(e => e.ColorMasterBatch);

        public string ColorMasterBatch
        {
            get { return this.GetProperty(ColorMasterBatchProperty); }
            set { this.SetProperty(ColorMasterBatchProperty, value); }
        }

        #endregion

        #region IsLast

        /// <summary>
        /// String typed like IsSummary, not bool, so callers must agree on the values that mean yes
        /// and no.
        /// </summary>
        [Label("是否尾卷")]
        public static readonly Property<string> IsLastProperty = P<ReportingDetail>.Register(e => e.IsLast);

        public string IsLast
        {
            get { return this.GetProperty(IsLastProperty); }
            set { this.SetProperty(IsLastProperty, value); }
        }

        #endregion

        #region Remark

        /// <summary>
        /// Free-text note with no length or content check in this class.
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ReportingDetail>.Register(e => e.Remark);

        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        #endregion

        #region IsSchedule

        /// <summary>
        /// String typed like IsSummary and IsLast, with no limit here on its values.
        /// </summary>
        [Label("是否已同步排产")]
        public static readonly Property<string> IsScheduleProperty = P<ReportingDetail>.Register(e => e.IsSchedule);

        public string IsSchedule
        {
            get { return this.GetProperty(IsScheduleProperty); }
            set { this.SetProperty(IsScheduleProperty, value); }
        }

        #endregion

        #region 扩展属性

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<ReportingDetail>.RegisterView(e => e.Unit, p => p.DispatchTask.WorkOrder.Product.Unit.Name);

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            // Read-only view value taken from DispatchTask.WorkOrder.Product.Unit.Name. It has no
            // setter, so changing it means changing the product's unit, not this record.
            get { return this.GetProperty(UnitProperty); }
        }

        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<ReportingDetail>.RegisterView(e => e.WorkOrderNo, p => p.DispatchTask.WorkOrder.No);

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkOrderNo
        {
            // View value taken from DispatchTask.WorkOrder.No, reached through the parent dispatch
            // task.
            get { return this.GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// 工单报工数
        /// </summary>
        [Label("工单报工数")]
        public static readonly Property<decimal> WoReportQtyProperty = P<ReportingDetail>.RegisterView(e => e.WoReportQty, p => p.DispatchTask.ReportQty);

        /// <summary>
        /// 工单报工数
        /// </summary>
        public decimal WoReportQty
        {
            // This is the parent dispatch task's ReportQty, not a quantity belonging to this
            // detail line. The type is non-nullable decimal.
            get { return this.GetProperty(WoReportQtyProperty); }
        }

        /// <summary>
        /// 外部物料组编码
        /// </summary>
        [Label("外部物料组编码")]
        public static readonly Property<string> ExternalCodeProperty = P<ReportingDetail>.RegisterView(e => e.ExternalCode, p => p.DispatchTask.WorkOrder.Product.ExternalCode);

        /// <summary>
        /// 外部物料组编码
        /// </summary>
        public string ExternalCode
        {
            // View value taken from DispatchTask.WorkOrder.Product.ExternalCode, the same product
            // path that Unit uses.
            get { return this.GetProperty(ExternalCodeProperty); }
        }

        /// <summary>
        /// 工序序号
        /// </summary>
        [Label("工序序号")]
        public static readonly Property<string> ProcessNumViewProperty = P<ReportingDetail>.RegisterView(e => e.ProcessNumView, p => p.DispatchTask.ProcessNum);

        /// <summary>
        /// 工序序号
        /// </summary>
        public string ProcessNumView
        {
            // View value taken from DispatchTask.ProcessNum.
            get { return this.GetProperty(ProcessNumViewProperty); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> WipResourceNoProperty = P<ReportingDetail>.RegisterView(e => e.WipResourceNo, p => p.WipResource.Code);

        /// <summary>
        /// 机台号
        /// </summary>
        public string WipResourceNo
        {
            // View value taken from WipResource.Code. The path starts at a reference that this
            // class does not declare.
            get { return this.GetProperty(WipResourceNoProperty); }
        }

        /// <summary>
        /// 标签号
        /// </summary>
        [Label("标签号")]
        public static readonly Property<string> ItemLabelNoProperty = P<ReportingDetail>.RegisterView(e => e.ItemLabelNo, p => p.ItemLabel.Label);

        /// <summary>
        /// 标签号
        /// </summary>
        public string ItemLabelNo
        {
            // View value taken from ItemLabel.Label. It rests on ItemLabelId, which is optional,
            // so a detail with no label has nothing for this path to reach.
            get { return this.GetProperty(ItemLabelNoProperty); }
        }

        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameViewProperty = P<ReportingDetail>.RegisterView(e => e.ProcessNameView, p => p.DispatchTask.Process.Name);

        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessNameView
        {
            // Process name taken through the dispatch task (DispatchTask.Process).
            // ProductionNoteProcName below takes a process name through ProductionNote instead, so
            // the two can differ.
            get { return this.GetProperty(ProcessNameViewProperty); }
        }

        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeViewProperty = P<ReportingDetail>.RegisterView(e => e.ProcessCodeView, p => p.DispatchTask.Process.Code);

        /// <summary>
        /// 工序编码
        /// </summary>
        public string ProcessCodeView
        {
            // Process code taken from DispatchTask.Process.Code, the same source as
            // ProcessNameView.
            get { return this.GetProperty(ProcessCodeViewProperty); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly Property<string> ProductionNoteProcNameProperty = P<ReportingDetail>.RegisterView(e => e.ProductionNoteProcName, p => p.ProductionNote.Process.Name);

        /// <summary>
        /// 工序
        /// </summary>
        public string ProductionNoteProcName
        {
            // Process name taken from ProductionNote.Process.Name. It depends on the optional
            // ProductionNoteId reference, not on the dispatch task.
            get { return this.GetProperty(ProductionNoteProcNameProperty); }
        }

        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ReportingDetail>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);

        /// <summary>
        /// 通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            // View value taken from ProductionNote.No through the optional ProductionNote
            // reference.
            get { return this.GetProperty(ProductionNoteNoProperty); }
        }

        /// <summary>
        /// 班组名称
        /// </summary>
        [Label("班组名称")]
        public static readonly Property<string> WorkGroupNameViewProperty = P<ReportingDetail>.RegisterView(e => e.WorkGroupNameView, p => p.WorkGroup.Name);

        /// <summary>
        /// 班组名称
        /// </summary>
        public string WorkGroupNameView
        {
            // View value taken from WorkGroup.Name. WorkGroup is not declared in this class.
            get { return this.GetProperty(WorkGroupNameViewProperty); }
        }

        #endregion
    }

    /// <summary>
    /// Mapping configuration for ReportingDetail.
    /// </summary>
    internal class ReportingDetailConfig : EntityConfig<ReportingDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to TASK_REPORT_DTL. The next call
            // then removes ProdNoteState from that mapping, so the exclusion comes after the
            // blanket mapping.
            Meta.MapTable("TASK_REPORT_DTL").MapAllProperties();
            // Without this call, ProdNoteState would be mapped to a column like the other
            // properties.
            Meta.Property(ReportingDetail.ProdNoteStateProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
