/*
 * Defines per-label reporting records. The main row holds physical and good quantities, inspection
 * and recording details, and an Open or Closed state. A detail row keeps a nullable label id and a
 * deleted flag. Each is a root entity whose config names its own table, so the two connect only
 * through the label id value, not through a registered reference.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.LawnWorkReports
{
    /// <summary>
    /// 物料标签的报工数据：每卷标签的实物数、合格数与检验；报工后关闭
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签报工数据")]
    public class ReportingWorkItemLabelData : DataEntity
    {
        /// <summary>
        /// A plain required double, not a registered reference, so no label entity is reached from
        /// this row; the detail row holds the same id as nullable.
        /// </summary>
        [Label("物料标签")]
        public static readonly Property<double> ItemLabelIdProperty = P<ReportingWorkItemLabelData>.Register(e => e.ItemLabelId);
        public double ItemLabelId { get => GetProperty(ItemLabelIdProperty); set => SetProperty(ItemLabelIdProperty, value); }

        [Label("状态")]
        public static readonly Property<ReportingWorkItemLabelDataState> StateProperty = P<ReportingWorkItemLabelData>.Register(e => e.State);
        /// <summary>
        /// Uses the state enum below, whose Open member is 0, the default of the enum type.
        /// </summary>
        public ReportingWorkItemLabelDataState State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        [Label("实物数量")]
        public static readonly Property<decimal> PhysicalQtyProperty = P<ReportingWorkItemLabelData>.Register(e => e.PhysicalQty);
        /// <summary>
        /// Decimal, so fractional amounts such as 12.5 are kept exactly; GoodQty below is a
        /// separate decimal set on its own.
        /// </summary>
        public decimal PhysicalQty { get => GetProperty(PhysicalQtyProperty); set => SetProperty(PhysicalQtyProperty, value); }

        [Label("合格数量")]
        public static readonly Property<decimal> GoodQtyProperty = P<ReportingWorkItemLabelData>.Register(e => e.GoodQty);
        public decimal GoodQty { get => GetProperty(GoodQtyProperty); set => SetProperty(GoodQtyProperty, value); }

        /// <summary>
        /// Nullable, so a row can exist before any result is set; the inspector id and inspection
        /// time are nullable alongside it.
        /// </summary>
        [Label("检验结果")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<ReportingWorkItemLabelData>.Register(e => e.InspectionResult);
        public InspectionResult? InspectionResult { get => GetProperty(InspectionResultProperty); set => SetProperty(InspectionResultProperty, value); }

        /// <summary>
        /// A plain nullable double, not a reference to a user entity.
        /// </summary>
        [Label("检验人")]
        public static readonly Property<double?> InspectionUserIdProperty = P<ReportingWorkItemLabelData>.Register(e => e.InspectionUserId);
        public double? InspectionUserId { get => GetProperty(InspectionUserIdProperty); set => SetProperty(InspectionUserIdProperty, value); }

        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionTimeProperty = P<ReportingWorkItemLabelData>.Register(e => e.InspectionTime);
        public DateTime? InspectionTime { get => GetProperty(InspectionTimeProperty); set => SetProperty(InspectionTimeProperty, value); }

        /// <summary>
        /// Employee and work group are stored as two independent nullable ids.
        /// </summary>
        [Label("员工")]
        public static readonly Property<double?> EmployeeIdProperty = P<ReportingWorkItemLabelData>.Register(e => e.EmployeeId);
        public double? EmployeeId { get => GetProperty(EmployeeIdProperty); set => SetProperty(EmployeeIdProperty, value); }

        [Label("班组")]
        public static readonly Property<double?> WorkGroupIdProperty = P<ReportingWorkItemLabelData>.Register(e => e.WorkGroupId);
        public double? WorkGroupId { get => GetProperty(WorkGroupIdProperty); set => SetProperty(WorkGroupIdProperty, value); }

        /// <summary>
        /// Recorder id and record time are both nullable and are not tied to each other in this
        /// class.
        /// </summary>
        [Label("记录人")]
        public static readonly Property<double?> RecordUserIdProperty = P<ReportingWorkItemLabelData>.Register(e => e.RecordUserId);
        public double? RecordUserId { get => GetProperty(RecordUserIdProperty); set => SetProperty(RecordUserIdProperty, value); }

        [Label("记录时间")]
        public static readonly Property<DateTime?> RecordTimeProperty = P<ReportingWorkItemLabelData>.Register(e => e.RecordTime);
        public DateTime? RecordTime { get => GetProperty(RecordTimeProperty); set => SetProperty(RecordTimeProperty, value); }
    }

    /// <summary>
    /// 标签报工数据的明细（报工关闭时标记删除）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("标签报工数据明细")]
    public class ReportingWorkItemLabelDataDetail : DataEntity
    {
        /// <summary>
        /// Nullable here, while the main row's label id is required.
        /// </summary>
        [Label("物料标签")]
        public static readonly Property<double?> ItemLabelIdProperty = P<ReportingWorkItemLabelDataDetail>.Register(e => e.ItemLabelId);
        public double? ItemLabelId { get => GetProperty(ItemLabelIdProperty); set => SetProperty(ItemLabelIdProperty, value); }

        /// <summary>
        /// A bool property on the row itself; setting it true does not remove the record within
        /// this class.
        /// </summary>
        [Label("已删除")]
        public static readonly Property<bool> Is_DeletedProperty = P<ReportingWorkItemLabelDataDetail>.Register(e => e.Is_Deleted);
        public bool Is_Deleted { get => GetProperty(Is_DeletedProperty); set => SetProperty(Is_DeletedProperty, value); }
    }

    /// <summary>
    /// 标签报工数据状态
    /// </summary>
    public enum ReportingWorkItemLabelDataState
    {
        /// <summary>
        /// Value 0, so it is the default for an unset value of this enum type.
        /// </summary>
        [Label("待报工")]
        Open = 0,
        /// <summary>
        /// Value 1; these two are the only states defined.
        /// </summary>
        [Label("已关闭")]
        Closed = 1,
    }

    internal class ReportingWorkItemLabelDataConfig : EntityConfig<ReportingWorkItemLabelData>
    {
        protected override void ConfigMeta()
        {
            // Names the table explicitly, then maps every registered property of the main row.
            Meta.MapTable("MES_REPORTING_WORK_LABEL_DATA").MapAllProperties();
        }
    }

    internal class ReportingWorkItemLabelDataDetailConfig : EntityConfig<ReportingWorkItemLabelDataDetail>
    {
        protected override void ConfigMeta()
        {
            // The detail entity gets its own table name, apart from the main row's table.
            Meta.MapTable("MES_REPORTING_WORK_LABEL_DATA_DTL").MapAllProperties();
        }
    }
}
