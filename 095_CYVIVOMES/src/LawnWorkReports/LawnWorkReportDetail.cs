/*
 * Holds one line of a lawn work report as a serializable child entity: shift, work group,
 * machines, roll numbers, quantities, areas, hours, inspection result and label data. Each value
 * is kept in a static registered property and is read or written through GetProperty/SetProperty
 * or the reference helpers, so the instance declares no fields of its own. Each reference pairs an
 * id property with an entity property registered on that id. The link to LawnWorkReport is
 * registered as a Parent reference. The view region exposes read-only values that follow paths
 * from the label, the parent report and the tufting machine.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Diagnostics;
using CYVIVO.Items;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Receipt;
using CYVIVO.Core;
using CYVIVO.Packages;
namespace CYVIVO.MES.LawnWorkReports
{
	/// <summary>
	/// 报工明细
	/// </summary>
	[Serializable]
	[ChildEntity]
	[Label("报工明细")]
	public class LawnWorkReportDetail : DataEntity
	{
		#region 属性定义（persistent）

		/// <summary>
		/// 生产班次
		/// </summary>
		[Label("生产班次")]
		public static readonly Property<WorkShift?> ShiftProperty = P<LawnWorkReportDetail>.Register(e => e.Shift);

		/// <summary>
		/// 生产班次
		/// </summary>
		public WorkShift? Shift
		{
			// Reads go through the registered ShiftProperty, and the nullable enum lets a detail
			// exist with no shift assigned.
			get { return GetProperty(ShiftProperty); }
			// Writing through SetProperty rather than a field lets the property framework see the
			// change to ShiftProperty.
			set { SetProperty(ShiftProperty, value); }
		}

		/// <summary>
		/// 班组
		/// </summary>
		[Label("班组")]
		public static readonly IRefIdProperty WorkGroupIdProperty = P<LawnWorkReportDetail>.RegisterRefId<double>(e => e.WorkGroupId, ReferenceType.Normal);
		/// <summary>
		/// 班组
		/// </summary>
		public double? WorkGroupId
		{
			// The group id sits in the reference slot of WorkGroupIdProperty; GetRefNullableId
			// allows an absent group, which reads back as null.
			get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
			set { SetRefNullableId(WorkGroupIdProperty, value); }
		}

		/// <summary>
		/// 班组
		/// </summary>
		public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<LawnWorkReportDetail>.RegisterRef<WorkGroup>(e => e.WorkGroup, WorkGroupIdProperty);
		/// <summary>
		/// 班组
		/// </summary>
		public WorkGroup WorkGroup
		{
			// Resolves the group through WorkGroupProperty, which is registered on
			// WorkGroupIdProperty, so this entity and WorkGroupId describe one link.
			get { return GetRefEntity(WorkGroupProperty); }
			set { SetRefEntity(WorkGroupProperty, value); }
		}

		/// <summary>
		/// 生产机台
		/// </summary>
		[Label("生产机台")]
		public static readonly IRefIdProperty WipResourceIdProperty = P<LawnWorkReportDetail>.RegisterRefId<double>(e => e.WipResourceId, ReferenceType.Normal);
		/// <summary>
		/// 生产机台
		/// </summary>
		public double WipResourceId
		{
			// Unlike WorkGroupId, this property is typed as a plain double, yet the id is read
			// through the nullable accessor and then cast, so a machine id must be assigned before
			// this getter is read.
			get { return (double)GetRefNullableId(WipResourceIdProperty); }
			// The value is stored through the nullable-id setter even though the property type
			// itself cannot hold null.
			set { SetRefNullableId(WipResourceIdProperty, value); }
		}

		/// <summary>
		/// 生产机台
		/// </summary>
		public static readonly RefEntityProperty<WipResource> WipResourceProperty = P<LawnWorkReportDetail>.RegisterRef<WipResource>(e => e.WipResource, WipResourceIdProperty);
		/// <summary>
		/// 生产机台
		/// </summary>
		public WipResource WipResource
		{
			// WipResource and TuftingMachine both reference WipResource through separate id
			// properties, so one detail can point to two different machines.
			get { return GetRefEntity(WipResourceProperty); }
			set { SetRefEntity(WipResourceProperty, value); }
		}

		/// <summary>
		/// 过账日期
		/// </summary>
		[Label("过账日期")]
		public static readonly Property<DateTime?> LogTimeProperty = P<LawnWorkReportDetail>.Register(e => e.LogTime);
		/// <summary>
		/// 过账日期
		/// </summary>
		public DateTime? LogTime
		{
			// LogTime is nullable, so a detail with no posting date returns null here.
			get { return GetProperty(LogTimeProperty); }
			set { SetProperty(LogTimeProperty, value); }
		}

		/// <summary>
		/// 卷号段
		/// </summary>
		[Label("卷号段")]
		public static readonly Property<String> VolumeNoProperty = P<LawnWorkReportDetail>.Register(e => e.VolumeNo);
		/// <summary>
		/// 卷号段
		/// </summary>
		public String VolumeNo
		{
			// VolumeNo is free text, and nothing in this class ties it to StartBoxNum or
			// EndBoxNum.
			get { return GetProperty(VolumeNoProperty); }
			set { SetProperty(VolumeNoProperty, value); }
		}

		/// <summary>
		/// 开始卷号
		/// </summary>
		[Label("开始卷号")]
		public static readonly Property<decimal?> StartBoxNumProperty = P<LawnWorkReportDetail>.Register(e => e.StartBoxNum);
		/// <summary>
		/// 开始卷号
		/// </summary>
		public decimal? StartBoxNum
		{
			// StartBoxNum and EndBoxNum are nullable decimals, so a detail may carry only the
			// segment text, only one end of the range, or neither.
			get { return GetProperty(StartBoxNumProperty); }
			set { SetProperty(StartBoxNumProperty, value); }
		}

		/// <summary>
		/// 结束卷号
		/// </summary>
		[Label("结束卷号")]
		public static readonly Property<decimal?> EndBoxNumProperty = P<LawnWorkReportDetail>.Register(e => e.EndBoxNum);
		/// <summary>
		/// 结束卷号
		/// </summary>
		public decimal? EndBoxNum
		{
			get { return GetProperty(EndBoxNumProperty); }
			set { SetProperty(EndBoxNumProperty, value); }
		}

		/// <summary>
		/// 规格
		/// </summary>
		[Label("规格")]
		public static readonly Property<String> SpecsProperty = P<LawnWorkReportDetail>.Register(e => e.Specs);
		/// <summary>
		/// 规格
		/// </summary>
		public String Specs
		{
			get { return GetProperty(SpecsProperty); }
			set { SetProperty(SpecsProperty, value); }
		}

		/// <summary>
		/// 卷数
		/// </summary>
		[Label("卷数")]
		public static readonly Property<decimal> BoxQtyProperty = P<LawnWorkReportDetail>.Register(e => e.BoxQty);
		/// <summary>
		/// 卷数
		/// </summary>
		public decimal BoxQty
		{
			// BoxQty is a non-nullable decimal, unlike the roll-number bounds, so it always holds
			// a number.
			get { return GetProperty(BoxQtyProperty); }
			set { SetProperty(BoxQtyProperty, value); }
		}


		/// <summary>
		/// 理论报工面积
		/// </summary>
		[Label("理论报工面积")]
		public static readonly Property<decimal> TheoryFinishAreaProperty = P<LawnWorkReportDetail>.Register(e => e.TheoryFinishArea);
		/// <summary>
		/// 理论报工面积
		/// </summary>
		public decimal TheoryFinishArea
		{
			// Theoretical and actual values are stored as separate properties (TheoryFinishArea
			// beside Area, TheoryReportQty beside ReportQty), and this class derives neither one
			// from the other.
			get { return GetProperty(TheoryFinishAreaProperty); }
			set { SetProperty(TheoryFinishAreaProperty, value); }
		}

		/// <summary>
		/// 实际报工面积
		/// </summary>
		[Label("实际报工面积")]
		public static readonly Property<decimal> AreaProperty = P<LawnWorkReportDetail>.Register(e => e.Area);
		/// <summary>
		/// 实际报工面积
		/// </summary>
		public decimal Area
		{
			// Area belongs to this detail; the parent report's area is exposed separately as
			// LawnWorkReportAreaView and is not summed from details here.
			get { return GetProperty(AreaProperty); }
			set { SetProperty(AreaProperty, value); }
		}

		/// <summary>
		/// 理论报工卷长
		/// </summary>
		[Label("理论报工卷长")]
		public static readonly Property<decimal> TheoryReportQtyProperty = P<LawnWorkReportDetail>.Register(e => e.TheoryReportQty);
		/// <summary>
		/// 理论报工卷长
		/// </summary>
		public decimal TheoryReportQty
		{
			get { return GetProperty(TheoryReportQtyProperty); }
			set { SetProperty(TheoryReportQtyProperty, value); }
		}


		/// <summary>
		/// 实际报工卷长
		/// </summary>
		[Label("实际报工卷长")]
		public static readonly Property<decimal> ReportQtyProperty = P<LawnWorkReportDetail>.Register(e => e.ReportQty);
		/// <summary>
		/// 实际报工卷长
		/// </summary>
		public decimal ReportQty
		{
			get { return GetProperty(ReportQtyProperty); }
			set { SetProperty(ReportQtyProperty, value); }
		}

		/// <summary>
		/// 报工卷数
		/// </summary>
		[Label("报工卷数")]
		public static readonly Property<decimal> ReportVolumeQtyProperty = P<LawnWorkReportDetail>.Register(e => e.ReportVolumeQty);
		/// <summary>
		/// 报工卷数
		/// </summary>
		public decimal ReportVolumeQty
		{
			// ReportVolumeQty is stored apart from BoxQty, and because both are decimals,
			// fractional counts are not rejected by the type.
			get { return GetProperty(ReportVolumeQtyProperty); }
			set { SetProperty(ReportVolumeQtyProperty, value); }
		}

		/// <summary>
		/// 合格与否
		/// </summary>
		[Label("合格与否")]
		public static readonly Property<InspectionResult?> InspectionResultProperty = P<LawnWorkReportDetail>.Register(e => e.InspectionResult);
		/// <summary>
		/// 合格与否
		/// </summary>
		public InspectionResult? InspectionResult
		{
			// InspectionResult is nullable, so a detail with no result recorded returns null
			// rather than an enum value.
			get { return GetProperty(InspectionResultProperty); }
			set { SetProperty(InspectionResultProperty, value); }
		}

		/// <summary>
		/// 标签号
		/// </summary>
		[Label("标签号")]
		public static readonly Property<String> LabelProperty = P<LawnWorkReportDetail>.Register(e => e.Label);
		/// <summary>
		/// 标签号
		/// </summary>
		public String Label
		{
			// Label holds a label number as text, while ItemLabelId links to an ItemLabel entity
			// whose Label is exposed as ItemLabelNo; this class does not keep the two in step.
			get { return GetProperty(LabelProperty); }
			set { SetProperty(LabelProperty, value); }
		}

		/// <summary>
		/// 主标签
		/// </summary>
		[Label("主标签")]
		public static readonly Property<String> ParentLabelProperty = P<LawnWorkReportDetail>.Register(e => e.ParentLabel);
		/// <summary>
		/// 主标签
		/// </summary>
		public String ParentLabel
		{
			// ParentLabel is a plain string, not a reference, so it is never resolved to an
			// entity.
			get { return GetProperty(ParentLabelProperty); }
			set { SetProperty(ParentLabelProperty, value); }
		}

		/// <summary>
		/// 报废数量
		/// </summary>
		[Label("报废数量")]
		public static readonly Property<decimal> FailQtyProperty = P<LawnWorkReportDetail>.Register(e => e.FailQty);
		/// <summary>
		/// 报废数量
		/// </summary>
		public decimal FailQty
		{
			// FailQty and the following PerSum, WorkHour, MachHour, EleConsumption and RestHour
			// are non-nullable decimals stored independently; none is computed from another in
			// this class.
			get { return GetProperty(FailQtyProperty); }
			set { SetProperty(FailQtyProperty, value); }
		}

		/// <summary>
		/// 人数
		/// </summary>
		[Label("人数")]
		public static readonly Property<decimal> PerSumProperty = P<LawnWorkReportDetail>.Register(e => e.PerSum);
		/// <summary>
		/// 人数
		/// </summary>
		public decimal PerSum
		{
			get { return GetProperty(PerSumProperty); }
			set { SetProperty(PerSumProperty, value); }
		}

		/// <summary>
		/// 工时(h)
		/// </summary>
		[Label("工时(h)")]
		public static readonly Property<decimal> WorkHourProperty = P<LawnWorkReportDetail>.Register(e => e.WorkHour);
		/// <summary>
		/// 工时(h)
		/// </summary>
		public decimal WorkHour
		{
			// WorkHour and MachHour are kept apart, so labour time and machine time can differ for
			// the same detail.
			get { return GetProperty(WorkHourProperty); }
			set { SetProperty(WorkHourProperty, value); }
		}

		/// <summary>
		/// 台时(h)
		/// </summary>
		[Label("台时(h)")]
		public static readonly Property<decimal> MachHourProperty = P<LawnWorkReportDetail>.Register(e => e.MachHour);
		/// <summary>
		/// 台时(h)
		/// </summary>
		public decimal MachHour
		{
			get { return GetProperty(MachHourProperty); }
			set { SetProperty(MachHourProperty, value); }
		}

		/// <summary>
		/// 用电度(度)
		/// </summary>
		[Label("用电度(度)")]
		public static readonly Property<decimal> EleConsumptionProperty = P<LawnWorkReportDetail>.Register(e => e.EleConsumption);
		/// <summary>
		/// 用电度(度)
		/// </summary>
		public decimal EleConsumption
		{
			get { return GetProperty(EleConsumptionProperty); }
			set { SetProperty(EleConsumptionProperty, value); }
		}

		/// <summary>
		/// 休息时间(h)
		/// </summary>
		[Label("休息时间(h)")]
		public static readonly Property<decimal> RestHourProperty = P<LawnWorkReportDetail>.Register(e => e.RestHour);
		/// <summary>
		/// 休息时间(h)
		/// </summary>
		public decimal RestHour
		{
			// RestHour is stored on its own and is not subtracted from WorkHour or MachHour here.
			get { return GetProperty(RestHourProperty); }
			set { SetProperty(RestHourProperty, value); }
		}

		/// <summary>
		/// 备注
		/// </summary>
		[Label("备注")]
		public static readonly Property<String> RemarkProperty = P<LawnWorkReportDetail>.Register(e => e.Remark);
		/// <summary>
		/// 备注
		/// </summary>
		public String Remark
		{
			get { return GetProperty(RemarkProperty); }
			set { SetProperty(RemarkProperty, value); }
		}

		/// <summary>
		/// 物料标签
		/// </summary>
		[Label("物料标签")]
		public static readonly IRefIdProperty ItemLabelIdProperty = P<LawnWorkReportDetail>.RegisterRefId<double>(e => e.ItemLabelId, ReferenceType.Normal);
		/// <summary>
		/// 物料标签
		/// </summary>
		public double? ItemLabelId
		{
			// This is the nullable id for the ItemLabel reference, and ItemLabelNo below reads
			// ItemLabel.Label through this same link.
			get { return (double?)GetRefNullableId(ItemLabelIdProperty); }
			set { SetRefNullableId(ItemLabelIdProperty, value); }
		}

		/// <summary>
		/// 物料标签
		/// </summary>
		public static readonly RefEntityProperty<ItemLabel> ItemLabelProperty = P<LawnWorkReportDetail>.RegisterRef<ItemLabel>(e => e.ItemLabel, ItemLabelIdProperty);
		/// <summary>
		/// 物料标签
		/// </summary>
		public ItemLabel ItemLabel
		{
			// Resolves the label entity from ItemLabelIdProperty, so assigning a label here and
			// setting ItemLabelId act on one reference.
			get { return GetRefEntity(ItemLabelProperty); }
			set { SetRefEntity(ItemLabelProperty, value); }
		}

		/// <summary>
		/// 簇绒机台
		/// </summary>
		[Label("簇绒机台")]
		public static readonly IRefIdProperty TuftingMachineIdProperty = P<LawnWorkReportDetail>.RegisterRefId<double>(e => e.TuftingMachineId, ReferenceType.Normal);
		/// <summary>
		/// 簇绒机台
		/// </summary>
		public double? TuftingMachineId
		{
			// TuftingMachineId is nullable, unlike WipResourceId, so a detail may have no tufting
			// machine; in that case TuftingMachineNameView has no machine to read a name from.
			get { return (double?)GetRefNullableId(TuftingMachineIdProperty); }
			set { SetRefNullableId(TuftingMachineIdProperty, value); }
		}

		/// <summary>
		/// 簇绒机台
		/// </summary>
		public static readonly RefEntityProperty<WipResource> TuftingMachineProperty = P<LawnWorkReportDetail>.RegisterRef<WipResource>(e => e.TuftingMachine, TuftingMachineIdProperty);
		/// <summary>
		/// 簇绒机台
		/// </summary>
		public WipResource TuftingMachine
		{
			get { return GetRefEntity(TuftingMachineProperty); }
			set { SetRefEntity(TuftingMachineProperty, value); }
		}

		/// <summary>
		/// 报工Guid
		/// </summary>
		[Label("报工Guid")]
		public static readonly Property<String> WorkGuidProperty = P<LawnWorkReportDetail>.Register(e => e.WorkGuid);
		/// <summary>
		/// 报工Guid
		/// </summary>
		public String WorkGuid
		{
			// WorkGuid is kept as a string, and the type applies no format check to it.
			get { return GetProperty(WorkGuidProperty); }
			set { SetProperty(WorkGuidProperty, value); }
		}

		/// <summary>
		/// 单位
		/// </summary>
		[Label("单位")]
		public static readonly Property<String> UnitNameProperty = P<LawnWorkReportDetail>.Register(e => e.UnitName);
		/// <summary>
		/// 单位
		/// </summary>
		public String UnitName
		{
			// UnitName is stored as plain text rather than as a reference to a unit entity.
			get { return GetProperty(UnitNameProperty); }
			set { SetProperty(UnitNameProperty, value); }
		}

		/// <summary>
		/// 卷号是否重复
		/// </summary>
		[Label("卷号是否重复")]
		public static readonly Property<String> BoxNumDoubleProperty = P<LawnWorkReportDetail>.Register(e => e.BoxNumDouble);
		/// <summary>
		/// 卷号是否重复
		/// </summary>
		public String BoxNumDouble
		{
			// BoxNumDouble and LowArea are stored as strings, so this class does not limit them to
			// a fixed set of values.
			get { return GetProperty(BoxNumDoubleProperty); }
			set { SetProperty(BoxNumDoubleProperty, value); }
		}

		/// <summary>
		/// 报工是否不足
		/// </summary>
		[Label("报工是否不足")]
		public static readonly Property<String> LowAreaProperty = P<LawnWorkReportDetail>.Register(e => e.LowArea);
		/// <summary>
		/// 报工是否不足
		/// </summary>
		public String LowArea
		{
			get { return GetProperty(LowAreaProperty); }
			set { SetProperty(LowAreaProperty, value); }
		}


		/// <summary>
		/// 计米器米数
		/// </summary>
		[Label("计米器米数")]
		public static readonly Property<decimal?> ScadarMetersProperty = P<LawnWorkReportDetail>.Register(e => e.ScadarMeters);
		/// <summary>
		/// 计米器米数
		/// </summary>
		public decimal? ScadarMeters
		{
			// ScadarMeters and EaltimeMeters are separate nullable readings, so a detail can exist
			// without either one; neither is compared with ReportQty here.
			get { return GetProperty(ScadarMetersProperty); }
			set { SetProperty(ScadarMetersProperty, value); }
		}

		/// <summary>
		/// 激光计米器米数
		/// </summary>
		[Label("激光计米器米数")]
		public static readonly Property<decimal?> EaltimeMetersProperty = P<LawnWorkReportDetail>.Register(e => e.EaltimeMeters);
		/// <summary>
		/// 激光计米器米数
		/// </summary>
		public decimal? EaltimeMeters
		{
			get { return GetProperty(EaltimeMetersProperty); }
			set { SetProperty(EaltimeMetersProperty, value); }
		}

		/// <summary>
		/// 合并卷号标识
		/// </summary>
		[Label("合并卷号标识")]
		public static readonly Property<string> MergeGuidProperty = P<LawnWorkReportDetail>.Register(e => e.MergeGuid);
		/// <summary>
		/// 合并卷号标识
		/// </summary>
		public string MergeGuid
		{
			// MergeGuid is free text with no format or uniqueness rule declared in this class.
			get { return GetProperty(MergeGuidProperty); }
			set { SetProperty(MergeGuidProperty, value); }
		}

		/// <summary>
		/// 修改内容
		/// </summary>
		[Label("修改内容")]
		public static readonly Property<string> UpdateContentProperty = P<LawnWorkReportDetail>.Register(e => e.UpdateContent);
		/// <summary>
		/// 修改内容
		/// </summary>
		public string UpdateContent
		{
			get { return GetProperty(UpdateContentProperty); }
			set { SetProperty(UpdateContentProperty, value); }
		}



		/// <summary>
		/// 草坪报工管理
		/// </summary>
		[Label("草坪报工管理")]
		public static readonly IRefIdProperty LawnWorkReportIdProperty = P<LawnWorkReportDetail>.RegisterRefId<double>(e => e.LawnWorkReportId, ReferenceType.Parent);
		/// <summary>
		/// 草坪报工管理
		/// </summary>
		public double LawnWorkReportId
		{
			// The parent id uses GetRefId rather than the nullable form and is registered with
			// ReferenceType.Parent, so each detail is expected to belong to a LawnWorkReport, and
			// the cast to double assumes that id is present.
			get { return (double)GetRefId(LawnWorkReportIdProperty); }
			set { SetRefId(LawnWorkReportIdProperty, value); }
		}

		/// <summary>
		/// 草坪报工管理
		/// </summary>
		public static readonly RefEntityProperty<LawnWorkReport> LawnWorkReportProperty = P<LawnWorkReportDetail>.RegisterRef<LawnWorkReport>(e => e.LawnWorkReport, LawnWorkReportIdProperty);
		/// <summary>
		/// 草坪报工管理
		/// </summary>
		public LawnWorkReport LawnWorkReport
		{
			// Resolves the owning report through LawnWorkReportIdProperty, and the view properties
			// below follow this same link.
			get { return GetRefEntity(LawnWorkReportProperty); }
			set { SetRefEntity(LawnWorkReportProperty, value); }
		}

		/// <summary>
		/// 报工方式
		/// </summary>
		[Label("报工方式")]
		public static readonly Property<String> ReportTypeProperty = P<LawnWorkReportDetail>.Register(e => e.ReportType);
		/// <summary>
		/// 报工方式
		/// </summary>
		public String ReportType
		{
			// ReportType is a free string rather than an enum, so the set of report methods is not
			// fixed by the type.
			get { return GetProperty(ReportTypeProperty); }
			set { SetProperty(ReportTypeProperty, value); }
		}
		#endregion //属性定义（persistent）

		#region 属性定义（view）

		/// <summary>
		/// 标签号
		/// </summary>
		[Label("标签号")]
		public readonly static Property<string> ItemLabelNoProperty = P<LawnWorkReportDetail>.RegisterView(e => e.ItemLabelNo, p => p.ItemLabel.Label);
		/// <summary>
		/// 标签号
		/// </summary>
		public string ItemLabelNo
		{
			// This view property has no setter; its value comes from the path ItemLabel.Label
			// registered on ItemLabelNoProperty, so it follows the linked label.
			get { return GetProperty(ItemLabelNoProperty); }
		}


		/// <summary>
		/// 报工管理卷号段ID
		/// </summary>
		[Label("报工管理卷号段ID")]
		public readonly static Property<double?> ProductNoteVolumeIdViewProperty = P<LawnWorkReportDetail>.RegisterView(e => e.ProductNoteVolumeIdView, p => p.LawnWorkReport.ProductNoteVolumeId);
		/// <summary>
		/// 报工管理卷号段ID
		/// </summary>
		public double? ProductNoteVolumeIdView
		{
			// This value is read from LawnWorkReport.ProductNoteVolumeId and typed nullable, so it
			// can be null when the parent has no volume segment.
			get { return GetProperty(ProductNoteVolumeIdViewProperty); }
		}

		/// <summary>
		/// 报工管理卷号段前缀
		/// </summary>
		[Label("报工管理卷号段前缀")]
		public readonly static Property<String> PrefixViewProperty = P<LawnWorkReportDetail>.RegisterView(e => e.PrefixView, p => p.LawnWorkReport.ProductNoteVolume.ProductionVolume.Prefix);
		/// <summary>
		/// 报工管理卷号段前缀
		/// </summary>
		public String PrefixView
		{
			// The path runs through three references, LawnWorkReport to ProductNoteVolume to
			// ProductionVolume, before reaching Prefix, so the value depends on each link along
			// that path being set.
			get { return GetProperty(PrefixViewProperty); }
		}

		/// <summary>
		/// 报工管理通知单ID
		/// </summary>
		[Label("报工管理通知单ID")]
		public readonly static Property<double> ProductionNoteIdViewProperty = P<LawnWorkReportDetail>.RegisterView(e => e.ProductionNoteIdView, p => p.LawnWorkReport.ProductionNoteId);
		/// <summary>
		/// 报工管理通知单ID
		/// </summary>
		public double ProductionNoteIdView
		{
			// This is a non-nullable double taken from the parent report's ProductionNoteId.
			get { return GetProperty(ProductionNoteIdViewProperty); }
		}

		/// <summary>
		/// 报工管理工序ID
		/// </summary>
		[Label("报工管理工序ID")]
		public readonly static Property<double?> ProcessIdViewProperty = P<LawnWorkReportDetail>.RegisterView(e => e.ProcessIdView, p => p.LawnWorkReport.ProcessId);
		/// <summary>
		/// 报工管理工序ID
		/// </summary>
		public double? ProcessIdView
		{
			// This nullable value is taken from the parent report's ProcessId.
			get { return GetProperty(ProcessIdViewProperty); }
		}

		/// <summary>
		/// 报工管理面积
		/// </summary>
		[Label("报工管理面积")]
		public readonly static Property<decimal?> LawnWorkReportAreaViewProperty = P<LawnWorkReportDetail>.RegisterView(e => e.LawnWorkReportAreaView, p => p.LawnWorkReport.Area);
		/// <summary>
		/// 报工管理面积
		/// </summary>
		public decimal? LawnWorkReportAreaView
		{
			// Shows the parent report's area next to this detail's own Area, so the two can be
			// compared on the detail.
			get { return GetProperty(LawnWorkReportAreaViewProperty); }
		}

		/// <summary>
		/// 簇绒机台
		/// </summary>
		[Label("簇绒机台")]
		public readonly static Property<string> TuftingMachineNameViewProperty = P<LawnWorkReportDetail>.RegisterView(e => e.TuftingMachineNameView, p => p.TuftingMachine.Name);
		/// <summary>
		/// 簇绒机台
		/// </summary>
		public string TuftingMachineNameView
		{
			// This is the name of the machine linked through TuftingMachine, a reference separate
			// from WipResource.
			get { return GetProperty(TuftingMachineNameViewProperty); }
		}
		#endregion //属性定义（view）

	}
}
