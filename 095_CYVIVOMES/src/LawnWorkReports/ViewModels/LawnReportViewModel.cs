/*
 * Holds the inputs of a lawn production-note work report as a view model with no behaviour of its
 * own. Every value is a registered property, read and written through GetProperty/SetProperty.
 * Three links use a nullable ref id paired with a ref entity property: one to a volume segment,
 * one to a process and one to a machine. Most quantities are decimal?, so null stays distinct from
 * zero, while FinishQty, ReportQty, RecordTime and the two plain double ids are non-nullable. No
 * value is derived from another here: the meter readings, names, quantities and ids are each set
 * independently.
 */
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using System;


namespace CYVIVO.MES.LawnWorkReports.ViewModels
{
    /// <summary>
    /// 生产通知单报工实体ViewModle
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("草坪生产通知单报工 ViewModel")]
    public class LawnReportViewModel : ViewModel
    {
        #region 属性
        /// <summary>
        /// 属性 生产通知单Id
        /// </summary>
        [Label("生产通知单Id")]
        public static readonly Property<double> ProductionNoteIdProperty = P<LawnReportViewModel>.Register(e => e.ProductNoteId);

        /// <summary>
        /// 属性 生产通知单Id
        /// </summary>
        public double ProductNoteId
        {
            // Backed by ProductionNoteIdProperty, whose field name differs from this property's
            // name, so any lookup by static field must use ProductionNoteIdProperty. It is a plain
            // double, not a registered reference, so no production note entity is loaded through
            // it.
            get { return this.GetProperty(ProductionNoteIdProperty); }
            // As a non-nullable double, an id that was never set reads as the property's default,
            // not null.
            set { this.SetProperty(ProductionNoteIdProperty, value); }
        }

        /// <summary>
        /// 属性 生产班次
        /// </summary>
        [Label("生产班次")]
        public static readonly Property<WorkShift?> ShiftProperty = P<LawnReportViewModel>.Register(e => e.Shift);

        /// <summary>
        /// 属性 生产班次
        /// </summary>
        public WorkShift? Shift
        {
            // Nullable, so a report with no shift chosen holds null instead of default(WorkShift).
            get { return this.GetProperty(ShiftProperty); }
            set { this.SetProperty(ShiftProperty, value); }
        }


        /// <summary>
        /// 属性 记录时间
        /// </summary>
        [Label("记录时间")]
        public static readonly Property<DateTime> RecordTimeProperty = P<LawnReportViewModel>.Register(e => e.RecordTime);

        /// <summary>
        /// 属性 记录时间
        /// </summary>
        public DateTime RecordTime
        {
            // Unlike Shift, this is non-nullable, so it yields a DateTime value even before a
            // caller sets one.
            get { return this.GetProperty(RecordTimeProperty); }
            set { this.SetProperty(RecordTimeProperty, value); }
        }

        /// <summary>
        /// 属性 卷号段
        /// </summary>
        [Label("卷号段")]
        public static readonly IRefIdProperty ProductVolumeIdProperty = P<LawnReportViewModel>.RegisterRefId(e => e.ProductVolumeId);

        /// <summary>
        /// 属性 卷号段
        /// </summary>
        public Double? ProductVolumeId
        {
            get
            {
                // GetRefNullableId gives the raw id of the ProductVolume link. It is cast to
                // Double? to match the double ids used across this model, and null means no volume
                // segment is linked.
                return (Double?)this.GetRefNullableId(ProductVolumeIdProperty);
            }
            set
            {
                // Writing null clears the link; a non-null id becomes the key that ProductVolume
                // resolves.
                this.SetRefNullableId(ProductVolumeIdProperty, value);
            }
        }


        /// <summary>
        /// 属性 卷号段
        /// </summary>
        public static readonly RefEntityProperty<ProductNoteVolume> ProductVolumeProperty = P<LawnReportViewModel>.RegisterRef(e => e.ProductVolume, ProductVolumeIdProperty);

        /// <summary>
        /// 属性 卷号段
        /// </summary>
        public ProductNoteVolume ProductVolume
        {
            // ProductVolumeProperty is registered with ProductVolumeIdProperty, so this entity and
            // ProductVolumeId describe one link, not two separate values.
            get { return this.GetRefEntity(ProductVolumeProperty); }
            set { this.SetRefEntity(ProductVolumeProperty, value); }
        }

        /// <summary>
        /// 属性 开始卷号
        /// </summary>
        [Label("开始卷号")]
        public static readonly Property<decimal?> StartBoxNumProperty = P<LawnReportViewModel>.Register(e => e.StartBoxNum);

        /// <summary>
        /// 属性 开始卷号
        /// </summary>
        public decimal? StartBoxNum
        {
            // Start and end roll numbers are independent decimal? values, and this class does not
            // relate them to each other or to ProductVolume.
            get { return this.GetProperty(StartBoxNumProperty); }
            set { this.SetProperty(StartBoxNumProperty, value); }
        }


        /// <summary>
        /// 属性 结束卷号
        /// </summary>
        [Label("结束卷号")]
        public static readonly Property<decimal?> EndBoxNumProperty = P<LawnReportViewModel>.Register(e => e.EndBoxNum);

        /// <summary>
        /// 属性 结束卷号
        /// </summary>
        public decimal? EndBoxNum
        {
            // Kept nullable like StartBoxNum, so an unset end stays null and does not read as
            // zero.
            get { return this.GetProperty(EndBoxNumProperty); }
            set { this.SetProperty(EndBoxNumProperty, value); }
        }

        /// <summary>
        /// 属性 米数
        /// </summary>
        [Label("米数")]
        public static readonly Property<decimal?> MetersProperty = P<LawnReportViewModel>.Register(e => e.Meters);

        /// <summary>
        /// 属性 米数
        /// </summary>
        public decimal? Meters
        {
            // One of three meter readings on this model, with ScadarMeters and EaltimeMeters. Each
            // is stored separately, and none is computed from the others here.
            get { return this.GetProperty(MetersProperty); }
            set { this.SetProperty(MetersProperty, value); }
        }


        /// <summary>
        /// 属性 调试品产品
        /// </summary>
        [Label("调试品产品")]
        public static readonly Property<decimal?> PilotQtyProperty = P<LawnReportViewModel>.Register(e => e.PilotQty);

        /// <summary>
        /// 属性 调试品产品
        /// </summary>
        public decimal? PilotQty
        {
            // Nullable, so a report without pilot output can hold null rather than zero.
            get { return this.GetProperty(PilotQtyProperty); }
            set { this.SetProperty(PilotQtyProperty, value); }
        }


        /// <summary>
        /// 属性 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<LawnReportViewModel>.Register(e => e.Remark);

        /// <summary>
        /// 属性 备注
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 属性 人数
        /// </summary>
        [Label("人数")]
        public static readonly Property<decimal?> PersonQtyProperty = P<LawnReportViewModel>.Register(e => e.PersonQty);

        /// <summary>
        /// 属性 人数
        /// </summary>
        public decimal? PersonQty
        {
            // PersonQty, WorkingHours, MachineHours and RestingTime are four separate nullable
            // decimals. This class derives no hours figure from the head count or from one
            // another.
            get { return this.GetProperty(PersonQtyProperty); }
            set { this.SetProperty(PersonQtyProperty, value); }
        }


        /// <summary>
        /// 属性 工时
        /// </summary>
        [Label("工时")]
        public static readonly Property<decimal?> WorkingHoursProperty = P<LawnReportViewModel>.Register(e => e.WorkingHours);

        /// <summary>
        /// 属性 工时
        /// </summary>
        public decimal? WorkingHours
        {
            get { return this.GetProperty(WorkingHoursProperty); }
            set { this.SetProperty(WorkingHoursProperty, value); }
        }


        /// <summary>
        /// 属性 台时
        /// </summary>
        [Label("台时")]
        public static readonly Property<decimal?> MachineHoursProperty = P<LawnReportViewModel>.Register(e => e.MachineHours);

        /// <summary>
        /// 属性 台时
        /// </summary>
        public decimal? MachineHours
        {
            get { return this.GetProperty(MachineHoursProperty); }
            set { this.SetProperty(MachineHoursProperty, value); }
        }


        /// <summary>
        /// 属性 休息时间
        /// </summary>
        [Label("休息时间")]
        public static readonly Property<decimal?> RestingTimeProperty = P<LawnReportViewModel>.Register(e => e.RestingTime);

        /// <summary>
        /// 属性 休息时间
        /// </summary>
        public decimal? RestingTime
        {
            get { return this.GetProperty(RestingTimeProperty); }
            set { this.SetProperty(RestingTimeProperty, value); }
        }


        /// <summary>
        /// 属性 班组名称
        /// </summary>
        [Label("班组名称")]
        public static readonly Property<string> WorkGroupNameProperty = P<LawnReportViewModel>.Register(e => e.WorkGroupName);

        /// <summary>
        /// 属性 班组名称
        /// </summary>
        public string WorkGroupName
        {
            // The work group is held as a name string, not as a reference id, so no group entity
            // is loaded with it.
            get { return this.GetProperty(WorkGroupNameProperty); }
            set { this.SetProperty(WorkGroupNameProperty, value); }
        }


        /// <summary>
        /// 属性 报废数
        /// </summary>
        [Label("报废数")]
        public static readonly Property<decimal?> ScrappedQtyProperty = P<LawnReportViewModel>.Register(e => e.ScrappedQty);

        /// <summary>
        /// 属性 报废数
        /// </summary>
        public decimal? ScrappedQty
        {
            // ScrappedQty is nullable while ReportQty and FinishQty are not, so a missing scrap
            // count stays null, whereas those two always read as a number.
            get { return this.GetProperty(ScrappedQtyProperty); }
            set { this.SetProperty(ScrappedQtyProperty, value); }
        }


        /// <summary>
        /// 属性 卷号段名称
        /// </summary>
        [Label("卷号段名称")]
        public static readonly Property<string> ProductionVolumeNameProperty = P<LawnReportViewModel>.Register(e => e.ProductionVolumeName);

        /// <summary>
        /// 属性 卷号段名称
        /// </summary>
        public string ProductionVolumeName
        {
            // Stored as its own string, apart from the ProductVolume reference; setting one does
            // not update the other in this class.
            get { return this.GetProperty(ProductionVolumeNameProperty); }
            set { this.SetProperty(ProductionVolumeNameProperty, value); }
        }

        /// <summary>
        /// 属性 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> ReportVolumeNoProperty = P<LawnReportViewModel>.Register(e => e.ReportVolumeNo);

        /// <summary>
        /// 属性 卷号
        /// </summary>
        public string ReportVolumeNo
        {
            // The roll number is text, unlike the decimal StartBoxNum and EndBoxNum, so values
            // that contain non-digit characters fit.
            get { return this.GetProperty(ReportVolumeNoProperty); }
            set { this.SetProperty(ReportVolumeNoProperty, value); }
        }

        /// <summary>
        /// 属性 背胶报工顺序Id
        /// </summary>
        [Label("背胶报工顺序Id")]
        public static readonly Property<double> AdhesiveReportSeqIdProperty = P<LawnReportViewModel>.Register(e => e.AdhesiveReportSeqId);

        /// <summary>
        /// 属性 背胶报工顺序Id
        /// </summary>
        public double AdhesiveReportSeqId
        {
            // A plain double registered with Register, not RegisterRefId, so no sequence entity is
            // attached to it or loaded through it.
            get { return this.GetProperty(AdhesiveReportSeqIdProperty); }
            set { this.SetProperty(AdhesiveReportSeqIdProperty, value); }
        }

        /// <summary>
        /// 属性已完成数量
        /// </summary>
        [Label("已报工数量")]
        public static readonly Property<decimal> FinishQtyProperty = P<LawnReportViewModel>.Register(e => e.FinishQty);

        /// <summary>
        /// 属性已完成数量
        /// </summary>
        public decimal FinishQty
        {
            // Non-nullable, so it reads as a number even when never set. Its registration carries
            // the label for the quantity already reported.
            get { return this.GetProperty(FinishQtyProperty); }
            set { this.SetProperty(FinishQtyProperty, value); }
        }

        /// <summary>
        /// 属性 报工数量
        /// </summary>
        [Label("报工数量")]
        public static readonly Property<decimal> ReportQtyProperty = P<LawnReportViewModel>.Register(e => e.ReportQty);

        /// <summary>
        /// 属性 报工数量
        /// </summary>
        public decimal ReportQty
        {
            // Non-nullable like FinishQty; the two sit side by side, and this class computes
            // neither from the other.
            get { return this.GetProperty(ReportQtyProperty); }
            set { this.SetProperty(ReportQtyProperty, value); }
        }

        /// <summary>
        /// 属性 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<LawnReportViewModel>.RegisterRefId(e => e.ProcessId);

        /// <summary>
        /// 属性 工序
        /// </summary>
        public Double? ProcessId
        {
            get
            {
                // Follows the same pattern as ProductVolumeId: the raw reference id is cast to
                // Double?, and null means no process is linked.
                return (Double?)this.GetRefNullableId(ProcessIdProperty);
            }
            set
            {
                this.SetRefNullableId(ProcessIdProperty, value);
            }
        }


        /// <summary>
        /// 属性 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<LawnReportViewModel>.RegisterRef(e => e.Process, ProcessIdProperty);

        /// <summary>
        /// 属性 工序
        /// </summary>
        public Process Process
        {
            // Resolves the Process whose id ProcessId holds, through ProcessProperty's pairing
            // with ProcessIdProperty.
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 属性 当前机台号
        /// </summary>
        [Label("当前机台号")]
        public static readonly IRefIdProperty CurrMachineIdProperty = P<LawnReportViewModel>.RegisterRefId(e => e.CurrMachineId);

        /// <summary>
        /// 属性 当前机台号
        /// </summary>
        public Double? CurrMachineId
        {
            get
            {
                // The raw id of the machine link, cast to Double?; null means no current machine
                // is recorded.
                return (Double?)this.GetRefNullableId(CurrMachineIdProperty);
            }
            set
            {
                this.SetRefNullableId(CurrMachineIdProperty, value);
            }
        }


        /// <summary>
        /// 属性 当前机台号
        /// </summary>
        public static readonly RefEntityProperty<WipResource> CurrMachineProperty = P<LawnReportViewModel>.RegisterRef(e => e.CurrMachine, CurrMachineIdProperty);

        /// <summary>
        /// 属性 当前机台号
        /// </summary>
        public WipResource CurrMachine
        {
            // CurrMachineProperty pairs with CurrMachineIdProperty, so CurrMachine is the
            // WipResource behind CurrMachineId.
            get { return this.GetRefEntity(CurrMachineProperty); }
            set { this.SetRefEntity(CurrMachineProperty, value); }
        }


        /// <summary>
        /// 属性 计米器米数
        /// </summary>
        [Label("计米器米数")]
        public static readonly Property<decimal?> ScadarMetersProperty = P<LawnReportViewModel>.Register(e => e.ScadarMeters);

        /// <summary>
        /// 属性 计米器米数
        /// </summary>
        public decimal? ScadarMeters
        {
            // This counter reading is kept apart from Meters and EaltimeMeters, and this class
            // does not choose which of them is used.
            get { return this.GetProperty(ScadarMetersProperty); }
            set { this.SetProperty(ScadarMetersProperty, value); }
        }


        /// <summary>
        /// 属性 激光计米器米数
        /// </summary>
        [Label("激光计米器米数")]
        public static readonly Property<decimal?> EaltimeMetersProperty = P<LawnReportViewModel>.Register(e => e.EaltimeMeters);

        /// <summary>
        /// 属性 激光计米器米数
        /// </summary>
        public decimal? EaltimeMeters
        {
            // The last of the three meter readings. Like the other two it is nullable, so a
            // missing reading stays null instead of zero.
            get { return this.GetProperty(EaltimeMetersProperty); }
            set { this.SetProperty(EaltimeMetersProperty, value); }
        }
        #endregion
    }
}
