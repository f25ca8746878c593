/*
 * Holds one report-sequence row: a required production note, an optional volume segment, a roll
 * number, shift date and shift, quantity, report state, two machines, two work groups and a
 * remark. Each value is a static registered property, and every instance accessor only forwards to
 * GetProperty/SetProperty or to the reference id and entity helpers, so the base class reads and
 * writes the registered property rather than a C# field. Each reference entity is registered
 * against its id property, so the pair shares one key. The extension region declares views through
 * RegisterView along paths through the note, the volume segment or the machines, and most of them
 * expose only a getter.
 */
using CYVIVO.MES.ProductionNotes;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.MES.AdhesiveReportSeqs.Enum;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using System;
using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Logging;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MES.ProductionNotes.ProductNodeVolumns;

namespace CYVIVO.MES.AdhesiveReportSeqs
{
	/// <summary>
	///背胶报工顺序表
	/// </summary>
	[Serializable]
	[RootEntity]
	[Label("背胶报工顺序表")]
	[ConditionQueryType(typeof(AdhesiveReportSeqCriteria))]
	[DisplayMember("Id")]
	public class AdhesiveReportSeq : DataEntity
    {
		#region 构造函数
		/// <summary>
		/// The parameterless constructor is empty, because every value lives in the registered
		/// properties below.
		/// </summary>
		public AdhesiveReportSeq()
		{ }
		#endregion

		#region 属性

		/// <summary>
		/// 生产通知单id
		/// </summary>
		[Label("生产通知单")]
		public static readonly IRefIdProperty ProductionNoteIdProperty = P<AdhesiveReportSeq>.RegisterRefId(e => e.ProductionNoteId);
        /// <summary>
        /// Unlike the volume, machine and work group ids, this id is a non-nullable double, so
        /// every row carries a production note id, and the getter casts the stored reference id
        /// straight to double.
        /// </summary>
        public double ProductionNoteId
        {
            get { return (double)GetRefId(ProductionNoteIdProperty); }
            set { SetRefId(ProductionNoteIdProperty, value); }
        }
		/// <summary>
		/// 生产通知单
		/// </summary>
		[Label("生产通知单")]
		public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<AdhesiveReportSeq>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
        /// <summary>
        /// Keyed by ProductionNoteIdProperty. The note is also the first step of the
        /// ProductionNoteNo, MachineName, MachineCode, ProcessName, ContractNo and CustShortName
        /// view paths.
        /// </summary>
        public ProductionNote ProductionNote
        {
            get { return GetRefEntity(ProductionNoteProperty); } 
            set { SetRefEntity(ProductionNoteProperty, value); }
        }
		/// <summary>
		/// 卷号段Id
		/// </summary>
		[Label("卷号段")]
		public static readonly IRefIdProperty ProductNoteVolumeIdProperty = P<AdhesiveReportSeq>.RegisterRefId(e => e.ProductNoteVolumeId);
        /// <summary>
        /// Nullable, so a row may have no volume segment, and the getter casts through double? so
        /// an empty reference can come back as null instead of a number.
        /// </summary>
        public double? ProductNoteVolumeId
        {
            get { return (double?)GetRefNullableId(ProductNoteVolumeIdProperty); }
            set { SetRefNullableId(ProductNoteVolumeIdProperty, value); }
        }
		/// <summary>
		/// 卷号段
		/// </summary>
		public static readonly RefEntityProperty<ProductNoteVolume> ProductNoteVolumeProperty = P<AdhesiveReportSeq>.RegisterRef(e => e.ProductNoteVolume, ProductNoteVolumeIdProperty);
        /// <summary>
        /// Keyed by ProductNoteVolumeIdProperty. Its ProductionVolume is the second step for
        /// VolumeNo, Prefix, StartBoxNum, SingleRollLen, SingleRollArea and ProductionWidth.
        /// </summary>
        public ProductNoteVolume ProductNoteVolume
        {
            get { return GetRefEntity(ProductNoteVolumeProperty); } 
            set { SetRefEntity(ProductNoteVolumeProperty, value); }
        }
		/// <summary>
		/// 卷号
		/// </summary>
		[Label("卷号")]
		public static readonly Property<string> ReportVolumeNoProperty = P<AdhesiveReportSeq>.Register(e => e.ReportVolumeNo);
        /// <summary>
        /// This roll number is stored on the row itself, separate from the VolumeNo view, which is
        /// read through the volume segment.
        /// </summary>
        public string ReportVolumeNo
        {
            get { return GetProperty(ReportVolumeNoProperty); }
            set { SetProperty(ReportVolumeNoProperty, value); }
        }
		/// <summary>
		/// 班次日期
		/// </summary>
		[Label("班次日期")]
		public static readonly Property<DateTime> WorkShiftDateProperty = P<AdhesiveReportSeq>.Register(e => e.WorkShiftDate);
        /// <summary>
        /// DateTime and the WorkShift below are value types, so on a row where they were never set
        /// they hold their defaults rather than null.
        /// </summary>
        public DateTime WorkShiftDate
        {
            get { return GetProperty(WorkShiftDateProperty); }
            set { SetProperty(WorkShiftDateProperty, value); }
        }
		/// <summary>
		/// 班次
		/// </summary>
		[Label("班次")]
		public static readonly Property<WorkShift> WorkShiftProperty = P<AdhesiveReportSeq>.Register(e => e.WorkShift);
        public WorkShift WorkShift
        {
            get { return GetProperty(WorkShiftProperty); }
            set { SetProperty(WorkShiftProperty, value); }
        }
		/// <summary>
		/// 数量
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<AdhesiveReportSeq>.Register(e => e.Qty);
        /// <summary>
        /// Qty is a decimal value type, so it reads as 0 when never set.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<ReportState> ReportStateProperty = P<AdhesiveReportSeq>.Register(e => e.ReportState);
        /// <summary>
        /// State of the row as a ReportState enum value. Being a value type, it holds the enum
        /// default until it is assigned.
        /// </summary>
        public ReportState ReportState
        {
            get { return GetProperty(ReportStateProperty); }
            set { SetProperty(ReportStateProperty, value); }
        }
		/// <summary>
		/// 机台id
		/// </summary>
		[Label("机台")]
		public static readonly IRefIdProperty MachineIdProperty = P<AdhesiveReportSeq>.RegisterRefId(e => e.MachineId);
        /// <summary>
        /// The row's own machine, read by AdhesiveMachineNameView and AdhesiveMachineCodeView. It
        /// differs from the production note's machine, which MachineName and MachineCode use.
        /// </summary>
        public double? MachineId
        {
            get { return (double?)GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }
		/// <summary>
		/// 机台
		/// </summary>
		public static readonly RefEntityProperty<WipResource> MachineProperty = P<AdhesiveReportSeq>.RegisterRef(e => e.Machine, MachineIdProperty);
        public WipResource Machine
        {
            get { return GetRefEntity(MachineProperty); } 
            set { SetRefEntity(MachineProperty, value); }
        }
		/// <summary>
		/// 簇绒机台
		/// </summary>
		[Label("簇绒机台")]
		public static readonly IRefIdProperty TuftingMachineIdProperty = P<AdhesiveReportSeq>.RegisterRefId(e => e.TuftingMachineId);
        /// <summary>
        /// A second WipResource reference with its own id property, so the row can point at a
        /// different machine than Machine. TuftingMachineNameView reads its Name.
        /// </summary>
        public double? TuftingMachineId
        {
            get { return (double?)GetRefNullableId(TuftingMachineIdProperty); }
            set { SetRefNullableId(TuftingMachineIdProperty, value); }
        }
		/// <summary>
		/// 簇绒机台
		/// </summary>
		public static readonly RefEntityProperty<WipResource> TuftingMachineProperty = P<AdhesiveReportSeq>.RegisterRef(e => e.TuftingMachine, TuftingMachineIdProperty);
        public WipResource TuftingMachine
        {
            get { return GetRefEntity(TuftingMachineProperty); } 
            set { SetRefEntity(TuftingMachineProperty, value); }
        }
		/// <summary>
		/// 簇绒班组
		/// </summary>
		[Label("簇绒班组")]
		public static readonly IRefIdProperty TuftingWorkGroupIdProperty = P<AdhesiveReportSeq>.RegisterRefId(e => e.TuftingWorkGroupId);
        /// <summary>
        /// Both work group references point at WorkGroup entities through separate nullable ids, so
        /// either one can be empty without the other.
        /// </summary>
        public double? TuftingWorkGroupId
        {
            get { return (double?)GetRefNullableId(TuftingWorkGroupIdProperty); }
            set { SetRefNullableId(TuftingWorkGroupIdProperty, value); }
        }
		/// <summary>
		/// 簇绒班组
		/// </summary>
		public static readonly RefEntityProperty<WorkGroup> TuftingWorkGroupProperty = P<AdhesiveReportSeq>.RegisterRef(e => e.TuftingWorkGroup, TuftingWorkGroupIdProperty);
        public WorkGroup TuftingWorkGroup
        {
            get { return GetRefEntity(TuftingWorkGroupProperty); } 
            set { SetRefEntity(TuftingWorkGroupProperty, value); }
        }
		/// <summary>
		/// 班组
		/// </summary>
		[Label("班组")]
		public static readonly IRefIdProperty WorkGroupIdProperty = P<AdhesiveReportSeq>.RegisterRefId(e => e.WorkGroupId);
        /// <summary>
        /// The plain work group id, which WorkGroupProperty below uses as its key, alongside the
        /// tufting work group pair.
        /// </summary>
        public double? WorkGroupId
        {
            get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
		/// <summary>
		/// 班组
		/// </summary>
		public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<AdhesiveReportSeq>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
        public WorkGroup WorkGroup
        {
            get { return GetRefEntity(WorkGroupProperty); } 
            set { SetRefEntity(WorkGroupProperty, value); }
        }
		/// <summary>
		/// 备注
		/// </summary>
		[Label("备注")]
		public static readonly Property<string> RemarkProperty = P<AdhesiveReportSeq>.Register(e => e.Remark);
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        #endregion

        #region 扩展属性

		/// <summary>
		/// 生产通知单号
		/// </summary>
		[Label("生产通知单号")]
		public static readonly Property<string> ProductionNoteNoProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.ProductionNoteNo,p => p.ProductionNote.No);
        /// <summary>
        /// Registered with RegisterView over ProductionNote.No instead of Register. Unlike most
        /// views here, it also declares a setter through SetProperty.
        /// </summary>
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
		/// <summary>
		/// 卷号段
		/// </summary>
		[Label("卷号段")]
		public static readonly Property<string> VolumeNoProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.VolumeNo,p => p.ProductNoteVolume.ProductionVolume.VolumeNo);
        /// <summary>
        /// Two-step path through ProductNoteVolume and then ProductionVolume, unlike the stored
        /// ReportVolumeNo. Like ProductionNoteNo, it has a setter.
        /// </summary>
        public string VolumeNo
        {
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }
		/// <summary>
		/// 前缀
		/// </summary>
		[Label("前缀")]
		public static readonly Property<string> PrefixProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.Prefix,p => p.ProductNoteVolume.ProductionVolume.Prefix);
        /// <summary>
        /// Getter only: this view and every view after it expose no setter, so they cannot be
        /// assigned through the entity's accessors.
        /// </summary>
        public string Prefix
        {
            get { return GetProperty(PrefixProperty); }
        }
		/// <summary>
		/// 开始卷号
		/// </summary>
		[Label("开始卷号")]
		public static readonly Property<decimal> StartBoxNumProperty = P<AdhesiveReportSeq>.RegisterView<decimal>(e => e.StartBoxNum,p => p.ProductNoteVolume.ProductionVolume.StartBoxNum);
        /// <summary>
        /// A decimal view from the segment's production volume. As a value type, it cannot show an
        /// absent segment as null.
        /// </summary>
        public decimal StartBoxNum
        {
            get { return GetProperty(StartBoxNumProperty); }
        }
		/// <summary>
		/// 机台名称
		/// </summary>
		[Label("机台名称")]
		public static readonly Property<string> MachineNameProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.MachineName,p => p.ProductionNote.Machine.Name);
        /// <summary>
        /// Reads the machine of the referenced production note, not this row's Machine;
        /// AdhesiveMachineNameView reads that one.
        /// </summary>
        public string MachineName
        {
            get { return GetProperty(MachineNameProperty); }
        }
		/// <summary>
		/// 机台编码
		/// </summary>
		[Label("机台编码")]
		public static readonly Property<string> MachineCodeProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.MachineCode,p => p.ProductionNote.Machine.Code);
        public string MachineCode
        {
            get { return GetProperty(MachineCodeProperty); }
        }
		/// <summary>
		/// 机台名称
		/// </summary>
		[Label("机台名称")]
		public static readonly Property<string> TuftingMachineNameViewProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.TuftingMachineNameView,p => p.TuftingMachine.Name);
        /// <summary>
        /// Has the same label as MachineName but follows TuftingMachine.Name, so two values from
        /// different sources show under one caption.
        /// </summary>
        public string TuftingMachineNameView
        {
            get { return GetProperty(TuftingMachineNameViewProperty); }
        }
		/// <summary>
		/// 生产机台名称
		/// </summary>
		[Label("生产机台名称")]
		public static readonly Property<string> AdhesiveMachineNameViewProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.AdhesiveMachineNameView,p => p.Machine.Name);
        /// <summary>
        /// Follows this row's own Machine reference. AdhesiveMachineCodeView below takes Code along
        /// the same path.
        /// </summary>
        public string AdhesiveMachineNameView
        {
            get { return GetProperty(AdhesiveMachineNameViewProperty); }
        }
		/// <summary>
		/// 生产机台编码
		/// </summary>
		[Label("生产机台编码")]
		public static readonly Property<string> AdhesiveMachineCodeViewProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.AdhesiveMachineCodeView,p => p.Machine.Code);
        public string AdhesiveMachineCodeView
        {
            get { return GetProperty(AdhesiveMachineCodeViewProperty); }
        }
		/// <summary>
		/// 工序
		/// </summary>
		[Label("工序")]
		public static readonly Property<string> ProcessNameProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.ProcessName,p => p.ProductionNote.Process.Name);
        /// <summary>
        /// This view and the contract number and customer short name views take their values from
        /// the production note along one-step or two-step paths.
        /// </summary>
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }
		/// <summary>
		/// 合同号
		/// </summary>
		[Label("合同号")]
		public static readonly Property<string> ContractNoProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.ContractNo,p => p.ProductionNote.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
        }
		/// <summary>
		/// 客户简称
		/// </summary>
		[Label("客户简称")]
		public static readonly Property<string> CustShortNameProperty = P<AdhesiveReportSeq>.RegisterView<string>(e => e.CustShortName,p => p.ProductionNote.CustShortName);
        public string CustShortName
        {
            get { return GetProperty(CustShortNameProperty); }
        }
		/// <summary>
		/// 理论单卷长度（m)
		/// </summary>
		[Label("理论单卷卷长")]
		public static readonly Property<decimal> SingleRollLenProperty = P<AdhesiveReportSeq>.RegisterView<decimal>(e => e.SingleRollLen,p => p.ProductNoteVolume.ProductionVolume.SingleRollLen);
        /// <summary>
        /// The length, area and width views all come from ProductNoteVolume.ProductionVolume, so a
        /// row with no volume segment has no source for them.
        /// </summary>
        public decimal SingleRollLen
        {
            get { return GetProperty(SingleRollLenProperty); }
        }
		/// <summary>
		/// 理论单卷面积(m²)
		/// </summary>
		[Label("理论单卷面积")]
		public static readonly Property<decimal> SingleRollAreaProperty = P<AdhesiveReportSeq>.RegisterView<decimal>(e => e.SingleRollArea,p => p.ProductNoteVolume.ProductionVolume.SingleRollArea);
        public decimal SingleRollArea
        {
            get { return GetProperty(SingleRollAreaProperty); }
        }
		/// <summary>
		/// 生产幅宽(m)
		/// </summary>
		[Label("生产幅宽(m)")]
		public static readonly Property<decimal> ProductionWidthProperty = P<AdhesiveReportSeq>.RegisterView<decimal>(e => e.ProductionWidth,p => p.ProductNoteVolume.ProductionVolume.ProductionWidth);
        public decimal ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
        }
        #endregion   
    }
}
