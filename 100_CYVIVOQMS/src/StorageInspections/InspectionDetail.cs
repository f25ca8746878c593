/*
 * Holds one inspection line recorded under a parent StorageInspection, which is linked through
 * StorageInspectionId registered as ReferenceType.Parent. Every field is a static registered
 * property, and each instance accessor reads or writes it through the DataEntity base with
 * GetProperty, SetProperty or the reference helpers. Most fields are plain stored values or
 * Id-plus-entity reference pairs. Two read-only registrations compute results from other fields:
 * one from seven OK/NG checks and one from the judgment pair. View registrations project names,
 * codes and the parent's status from the referenced entities.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.QMS.StorageInspections
{
    /// <summary>
    /// 监装检验明细
    /// </summary>
    [Serializable]
	[ChildEntity]
	[Label("检验明细")]
	public class InspectionDetail : DataEntity
	{
		/// <summary>
		/// Takes no arguments and assigns nothing, so every value an instance carries is read and
		/// written only through the registered properties and their accessors below.
		/// </summary>
		public InspectionDetail() { }

		/// <summary>检验日期</summary>
		[Label("检验日期")]
		public static readonly Property<DateTime?> CheckTimeProperty = P<InspectionDetail>.Register(e=>e.CheckTime);

		/// <summary>车牌号</summary>
		[Label("车牌号")]
		public static readonly Property<string> CarNoProperty = P<InspectionDetail>.Register(e=>e.CarNo);

		/// <summary>生产通知单Id</summary>
		[Label("生产通知单")]
		public static readonly IRefIdProperty ProductionNoteIdProperty = P<InspectionDetail>.RegisterRefId<double>(e=>e.ProductionNoteId);

		/// <summary>生产通知单</summary>
		public static readonly RefEntityProperty<CYVIVO.MES.ProductionNotes.ProductionNote> ProductionNoteProperty = P<InspectionDetail>.RegisterRef<CYVIVO.MES.ProductionNotes.ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);		  	

		/// <summary>卷号</summary>
		[Label("卷号")]
		public static readonly Property<string> VolumeNoProperty = P<InspectionDetail>.Register(e=>e.VolumeNo);

		/// <summary>产品型号</summary>
		[Label("产品型号")]
		public static readonly Property<string> ProductModelProperty = P<InspectionDetail>.Register(e=>e.ProductModel);

		/// <summary>包装</summary>
		[Label("包装")]
		public static readonly Property<OKORNG?> PackageProperty = P<InspectionDetail>.Register(e=>e.Package);

		/// <summary>堵头</summary>
		[Label("堵头")]
		public static readonly Property<OKORNG?> PlugProperty = P<InspectionDetail>.Register(e=>e.Plug);

		/// <summary>纸管</summary>
		[Label("纸管")]
		public static readonly Property<OKORNG?> PaperProperty = P<InspectionDetail>.Register(e=>e.Paper);

		/// <summary>标签</summary>
		[Label("标签")]
		public static readonly Property<OKORNG?> LabelPProperty = P<InspectionDetail>.Register(e=>e.LabelP);

		/// <summary>草卷跑偏</summary>
		[Label("草卷跑偏")]
		public static readonly Property<OKORNG?> GrassRollDeviationProperty = P<InspectionDetail>.Register(e=>e.GrassRollDeviation);

		/// <summary>草卷挤压变形</summary>
		[Label("草卷挤压变形")]
		public static readonly Property<OKORNG?> GrassRollDeformationProperty = P<InspectionDetail>.Register(e=>e.GrassRollDeformation);

		/// <summary>仓库扫码确认</summary>
		[Label("仓库扫码确认")]
		public static readonly Property<OKORNG?> CodeConfirmeProperty = P<InspectionDetail>.Register(e=>e.CodeConfirme);

		/// <summary>装柜方式</summary>
		[Label("装柜方式")]
		public static readonly Property<string> ZhuangguiTypeProperty = P<InspectionDetail>.Register(e=>e.ZhuangguiType);

		/// <summary>判定</summary>
		[Label("判定")]
		public static readonly Property<ResultJudgmentEnum?> JudgmentProperty = P<InspectionDetail>.Register(e=>e.Judgment);

		/// <summary>检验员Id</summary>
		[Label("检验员")]
		public static readonly IRefIdProperty InspectorIdProperty = P<InspectionDetail>.RegisterRefId<double>(e=>e.InspectorId);

		/// <summary>检验员</summary>
		[Label("检验员")]
		public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> InspectorProperty = P<InspectionDetail>.RegisterRef<CYVIVO.Common.Employees.Employee>(e => e.Inspector, InspectorIdProperty);		   	

		/// <summary>缺陷描述</summary>
		[Label("缺陷描述")]
		public static readonly Property<string> DefectDescProperty = P<InspectionDetail>.Register(e=>e.DefectDesc);

		/// <summary>复判</summary>
		[Label("复判")]
		public static readonly Property<ResultJudgmentEnum?> AgainJudgmentProperty = P<InspectionDetail>.Register(e=>e.AgainJudgment);

		/// <summary>复判员Id</summary>
		[Label("复判员")]
		public static readonly IRefIdProperty AgainInspectorIdProperty = P<InspectionDetail>.RegisterRefId<double>(e=>e.AgainInspectorId);

		/// <summary>复判员</summary>
		[Label("复判员")]
		public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> AgainInspectorProperty = P<InspectionDetail>.RegisterRef<CYVIVO.Common.Employees.Employee>(e => e.AgainInspector, AgainInspectorIdProperty);		   	

		/// <summary>复判时间</summary>
		[Label("复判时间")]
		public static readonly Property<DateTime?> AgainTimeProperty = P<InspectionDetail>.Register(e=>e.AgainTime);

		/// <summary>产品Id</summary>
		[Label("产品")]
		public static readonly IRefIdProperty ItemIdProperty = P<InspectionDetail>.RegisterRefId<double>(e=>e.ItemId);

		/// <summary>产品</summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InspectionDetail>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);		  	

		/// <summary>备注</summary>
		[Label("备注")]
		public static readonly Property<string> RemarkProperty = P<InspectionDetail>.Register(e=>e.Remark);

		/// <summary>监装检验信息Id</summary>
		[Label("监装检验信息")]
		public static readonly IRefIdProperty StorageInspectionIdProperty = P<InspectionDetail>.RegisterRefId<double>(e=>e.StorageInspectionId, ReferenceType.Parent);

		/// <summary>监装检验信息</summary>
		public static readonly RefEntityProperty<StorageInspection> StorageInspectionProperty = P<InspectionDetail>.RegisterRef<StorageInspection>(e => e.StorageInspection, StorageInspectionIdProperty);		   	
		/// <summary>判定结果</summary>
		[Label("判定结果")]
		public static readonly Property<OKORNG?> ResultEnumReadProperty = P<InspectionDetail>.RegisterReadOnly(e => e.ResultEnumRead, p => p.GetResultEnumRead());

		/// <summary>
		/// 从 Package,Plug,Paper,LabelP,GrassRollDeviation,GrassRollDeformation,CodeConfirme  中计算 
		/// </summary>
		public OKORNG GetResultEnumRead()
		{
			// The line passes unless any of the seven checks equals NG, and the && chain stops at
			// the first NG it finds. A null check is turned into the enum's zero member by
			// GetValueOrDefault, so an unset check counts as passing unless that zero member is
			// NG. For example, Package=OK, Plug=null and Paper=NG gives NG, while all seven set to
			// OK gives OK. ZhuangguiType and the judgment fields play no part in this result.
			if (Package.GetValueOrDefault() != OKORNG.NG && Plug.GetValueOrDefault() != OKORNG.NG && Paper.GetValueOrDefault() != OKORNG.NG && LabelP.GetValueOrDefault() != OKORNG.NG && GrassRollDeviation.GetValueOrDefault() != OKORNG.NG && GrassRollDeformation.GetValueOrDefault() != OKORNG.NG && CodeConfirme.GetValueOrDefault() != OKORNG.NG) return OKORNG.OK;
			// Reached as soon as one check equals NG; a single failing check is enough to fail the
			// whole line, whatever the others hold.
			return OKORNG.NG;
		}
		/// <summary>综合结果</summary>
		[Label("综合结果")]
		public static readonly Property<ResultJudgmentEnum?> FinishResultEnumReadProperty = P<InspectionDetail>.RegisterReadOnly(e => e.FinishResultEnumRead, p => p.GetFinishResultEnumRead());

		/// <summary>
		/// 从 AgainJudgment | Judgment  中计算 
		/// </summary>
		public ResultJudgmentEnum? GetFinishResultEnumRead() => AgainJudgment ?? Judgment;

		/// <summary>标签条码</summary>
		[Label("标签条码")]
		public static readonly Property<string> LabelNoProperty = P<InspectionDetail>.Register(e=>e.LabelNo);

		/// <summary>上级条码</summary>
		[Label("上级条码")]
		public static readonly Property<string> PackageNoProperty = P<InspectionDetail>.Register(e=>e.PackageNo);

		/// <summary>数量(主)</summary>
		[Label("数量(主)")]
		public static readonly Property<decimal> PackingLabelQtyProperty = P<InspectionDetail>.Register(e=>e.PackingLabelQty);

		/// <summary>检验员姓名</summary>
		[Label("检验员姓名")]
		public static readonly Property<string> InspectorNameProperty = P<InspectionDetail>.RegisterView(e=>e.InspectorName, p=>p.Inspector.Name);

		/// <summary>复判员姓名</summary>
		[Label("复判员姓名")]
		public static readonly Property<string> AgainInspectorNameProperty = P<InspectionDetail>.RegisterView(e=>e.AgainInspectorName, p=>p.AgainInspector.Name);

		/// <summary>缺陷代码</summary>
		[Label("缺陷代码")]
		[MaxLength(2000)]
		public static readonly Property<string> DefectCodesProperty = P<InspectionDetail>.Register(e=>e.DefectCodes);

		/// <summary>缺陷代码</summary>
		[Label("缺陷代码")]
		public static readonly Property<string> JoinDefectCodesProperty = P<InspectionDetail>.Register(e=>e.JoinDefectCodes);

		/// <summary>缺陷代码描述</summary>
		[Label("缺陷代码描述")]
		public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<InspectionDetail>.Register(e=>e.JoinDefectCodeDescriptions);

		/// <summary>缺陷分类描述</summary>
		[Label("缺陷分类描述")]
		public static readonly Property<string> DefectCategoryDescProperty = P<InspectionDetail>.Register(e=>e.DefectCategoryDesc);

		/// <summary>状态</summary>
		[Label("状态")]
		public static readonly Property<InspectionStatusEnum?> StateProperty = P<InspectionDetail>.RegisterView(e=>e.State, p=>p.StorageInspection.InspectionStatus);

		/// <summary>产品编码</summary>
		[Label("产品编码")]
		public static readonly Property<string> ItemCodeProperty = P<InspectionDetail>.RegisterView(e=>e.ItemCode, p=>p.Item.Code);

		/// <summary>产品名称</summary>
		[Label("产品名称")]
		public static readonly Property<string> ItemNameProperty = P<InspectionDetail>.RegisterView(e=>e.ItemName, p=>p.Item.Name);

		/// <summary>通知单号</summary>
		[Label("通知单号")]
		public static readonly Property<string> ProductionNoteNoViewProperty = P<InspectionDetail>.RegisterView(e=>e.ProductionNoteNoView, p=>p.ProductionNote.No);

        #region
        /// <summary>
        /// Each accessor below is a thin wrapper over its static registration, so the accessor's
        /// type must match the registered Property type whenever either one is changed.
        /// </summary>
        public DateTime? CheckTime { get => GetProperty(CheckTimeProperty); set => SetProperty(CheckTimeProperty, value); }
		public string CarNo { get => GetProperty(CarNoProperty); set => SetProperty(CarNoProperty, value); }
		/// <summary>
		/// ProductionNoteId and ProductionNote share ProductionNoteIdProperty. The Id is a nullable
		/// double, so a detail can exist without any production note.
		/// </summary>
		public double? ProductionNoteId { get => GetRefNullableId(ProductionNoteIdProperty); set => SetRefNullableId(ProductionNoteIdProperty, value); }
		public CYVIVO.MES.ProductionNotes.ProductionNote ProductionNote { get => GetRefEntity(ProductionNoteProperty ); set => SetRefEntity(ProductionNoteProperty, value); }
		public string VolumeNo { get => GetProperty(VolumeNoProperty); set => SetProperty(VolumeNoProperty, value); }
		public string ProductModel { get => GetProperty(ProductModelProperty); set => SetProperty(ProductModelProperty, value); }
		/// <summary>
		/// Package through CodeConfirme, on the lines that follow, are the seven checks read by
		/// GetResultEnumRead. A new check only affects the computed result if it is also added to
		/// that condition.
		/// </summary>
		public OKORNG? Package { get => GetProperty(PackageProperty); set => SetProperty(PackageProperty, value); }
		public OKORNG? Plug { get => GetProperty(PlugProperty); set => SetProperty(PlugProperty, value); }
		public OKORNG? Paper { get => GetProperty(PaperProperty); set => SetProperty(PaperProperty, value); }
		public OKORNG? LabelP { get => GetProperty(LabelPProperty); set => SetProperty(LabelPProperty, value); }
		public OKORNG? GrassRollDeviation { get => GetProperty(GrassRollDeviationProperty); set => SetProperty(GrassRollDeviationProperty, value); }
		public OKORNG? GrassRollDeformation { get => GetProperty(GrassRollDeformationProperty); set => SetProperty(GrassRollDeformationProperty, value); }
		public OKORNG? CodeConfirme { get => GetProperty(CodeConfirmeProperty); set => SetProperty(CodeConfirmeProperty, value); }
		/// <summary>
		/// ZhuangguiType is free text and is not part of either computed result.
		/// </summary>
		public string ZhuangguiType { get => GetProperty(ZhuangguiTypeProperty); set => SetProperty(ZhuangguiTypeProperty, value); }
		/// <summary>
		/// Judgment is the first decision. FinishResultEnumRead falls back to it only while
		/// AgainJudgment is null.
		/// </summary>
		public ResultJudgmentEnum? Judgment { get => GetProperty(JudgmentProperty); set => SetProperty(JudgmentProperty, value); }
		public double? InspectorId { get => GetRefNullableId(InspectorIdProperty); set => SetRefNullableId(InspectorIdProperty, value); }
		public CYVIVO.Common.Employees.Employee Inspector { get => GetRefEntity(InspectorProperty ); set => SetRefEntity(InspectorProperty, value); }
		public string DefectDesc { get => GetProperty(DefectDescProperty); set => SetProperty(DefectDescProperty, value); }
		/// <summary>
		/// Any non-null AgainJudgment overrides Judgment in FinishResultEnumRead, even if the two
		/// values are equal. For example, Judgment set and AgainJudgment null gives Judgment;
		/// setting AgainJudgment gives that value; clearing it back to null restores Judgment.
		/// </summary>
		public ResultJudgmentEnum? AgainJudgment { get => GetProperty(AgainJudgmentProperty); set => SetProperty(AgainJudgmentProperty, value); }
		/// <summary>
		/// AgainInspectorId, AgainInspector and AgainTime are stored on their own. Nothing in this
		/// entity requires them to be set together with AgainJudgment.
		/// </summary>
		public double? AgainInspectorId { get => GetRefNullableId(AgainInspectorIdProperty); set => SetRefNullableId(AgainInspectorIdProperty, value); }
		public CYVIVO.Common.Employees.Employee AgainInspector { get => GetRefEntity(AgainInspectorProperty ); set => SetRefEntity(AgainInspectorProperty, value); }
		public DateTime? AgainTime { get => GetProperty(AgainTimeProperty); set => SetProperty(AgainTimeProperty, value); }
		
		/// <summary>
		/// ItemId is a nullable reference like the inspector and production note Ids, so a detail
		/// can exist without a product.
		/// </summary>
		public double? ItemId { get => GetRefNullableId(ItemIdProperty); set => SetRefNullableId(ItemIdProperty, value); }
		public CYVIVO.Items.Item Item { get => GetRefEntity(ItemProperty ); set => SetRefEntity(ItemProperty, value); }
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }
		/// <summary>
		/// Unlike the other reference Ids, this one is a non-nullable double read with GetRefId. It
		/// matches the Parent registration that ties every detail to its owning inspection.
		/// </summary>
		public double StorageInspectionId { get => GetRefId(StorageInspectionIdProperty); set => SetRefId(StorageInspectionIdProperty, value); }
		public StorageInspection StorageInspection { get => GetRefEntity(StorageInspectionProperty ); set => SetRefEntity(StorageInspectionProperty, value); }
		/// <summary>
		/// Has no setter. The read-only registration fills it by calling GetResultEnumRead, which
		/// always returns OK or NG even though the declared type is nullable.
		/// </summary>
		public OKORNG? ResultEnumRead => GetProperty(ResultEnumReadProperty);
		/// <summary>
		/// Has no setter and is filled by GetFinishResultEnumRead. It is null only when both
		/// AgainJudgment and Judgment are null.
		/// </summary>
		public ResultJudgmentEnum? FinishResultEnumRead => GetProperty(FinishResultEnumReadProperty);
		public string LabelNo { get => GetProperty(LabelNoProperty); set => SetProperty(LabelNoProperty, value); }
		public string PackageNo { get => GetProperty(PackageNoProperty); set => SetProperty(PackageNoProperty, value); }
        /// <summary>
        /// Declared as a non-nullable decimal, unlike most fields here, so this quantity can never
        /// read as null.
        /// </summary>
        public decimal PackingLabelQty { get => GetProperty(PackingLabelQtyProperty); set => SetProperty(PackingLabelQtyProperty, value); }
		/// <summary>
		/// InspectorName and AgainInspectorName are view projections of Inspector.Name and
		/// AgainInspector.Name and have no setters. To change the shown name, edit the employee or
		/// reassign the reference.
		/// </summary>
		public string InspectorName => GetProperty(InspectorNameProperty);
		public string AgainInspectorName => GetProperty(AgainInspectorNameProperty);
		/// <summary>
		/// DefectCodes is the only field here capped with MaxLength(2000). JoinDefectCodes and
		/// JoinDefectCodeDescriptions carry no such limit in this class.
		/// </summary>
		public string DefectCodes { get => GetProperty(DefectCodesProperty); set => SetProperty(DefectCodesProperty, value); }
        public string JoinDefectCodes { get => GetProperty(JoinDefectCodesProperty); set => SetProperty(JoinDefectCodesProperty, value); }
        /// <summary>
        /// This label repeats the one already on JoinDefectCodeDescriptionsProperty. It is the only
        /// instance accessor in the class that carries its own attribute.
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions { get => GetProperty(JoinDefectCodeDescriptionsProperty); set => SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        public string DefectCategoryDesc { get => GetProperty(DefectCategoryDescProperty); set => SetProperty(DefectCategoryDescProperty, value); }
		/// <summary>
		/// Projects InspectionStatus from the parent StorageInspection, so all details under one
		/// parent report the same State. It has no setter; to change it, change the parent.
		/// </summary>
		public InspectionStatusEnum? State => GetProperty(StateProperty);
		/// <summary>
		/// ItemCode and ItemName are view projections of the referenced Item's Code and Name. They
		/// cannot be written here.
		/// </summary>
		public string ItemCode =>  GetProperty(ItemCodeProperty);
		public string ItemName =>  GetProperty(ItemNameProperty);
		/// <summary>
		/// Projects the referenced ProductionNote's No as a read-only view. It follows whatever
		/// note ProductionNoteId points to.
		/// </summary>
		public string ProductionNoteNoView =>  GetProperty(ProductionNoteNoViewProperty);

        #endregion
    }
}
