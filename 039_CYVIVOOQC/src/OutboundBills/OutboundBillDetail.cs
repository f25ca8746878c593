/*
 * Holds one inspection row of an outbound inspection bill: the link to its parent OutboundBill,
 * the results of each visual and packaging check, measured sizes, defect coding, handling and
 * re-inspection data. Every public property reads and writes through GetProperty/SetProperty, or
 * through the reference id and entity helpers of DataEntity, using the static descriptor field
 * declared just above it, so a descriptor and its property must change together. References come
 * in pairs: an id descriptor, and an entity descriptor registered with that id. The read-only
 * properties near the end take their values from paths through Item, ProductionVolume or
 * OutboundBill, and Pitch is computed by GetPitch.
 */
using System;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.WorkFlow.Base;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Core.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items;
using CYVIVO.QMS.Common;
using CYVIVO.MES.ProductionVolumes;
using CYVIVO.MES.ProductionNotes;
using CYVIVO.Common;
using CYVIVO.EventMessages;

namespace CYVIVO.OQC.OutboundBills
{
    /// <summary>
    /// 出库检验明细
    /// </summary>
    [RootEntity]
    [Label("出库检验明细")]
    [Serializable()]
    public class OutboundBillDetail : DataEntity
    {
        #region 属性
        /// <summary>
        /// 出库检验Id
        /// </summary>
        [Label("出库检验")]
        public static readonly IRefIdProperty OutboundBillIdProperty = P<OutboundBillDetail>.RegisterRefId<double>(e => e.OutboundBillId,ReferenceType.DETAIL);
        /// <summary>
        /// 出库检验
        /// </summary>
        public double OutboundBillId
        {
            // The getter casts the stored id to a non-nullable double. OutboundBillIdProperty is
            // the only reference in this class registered with ReferenceType.DETAIL; every other
            // reference uses ReferenceType.NONE, so this is the link that ties the row to its
            // parent bill.
            get { return (double)GetRefId(OutboundBillIdProperty); }
            // Writes through the same descriptor that OutboundBillProperty is registered with, so
            // this id and the OutboundBill entity below describe one link.
            set { SetRefId(OutboundBillIdProperty, value); }
        }
        /// <summary>
        /// Registered against OutboundBillIdProperty, so the OutboundBill entity is resolved from
        /// the id stored on this row. InspectionStatus and InspectionStatusView further down read
        /// their values through this link.
        /// </summary>
        public static readonly RefEntityProperty<OutboundBill> OutboundBillProperty = P<OutboundBillDetail>.RegisterRef<OutboundBill>(e => e.OutboundBill, OutboundBillIdProperty);
        /// <summary>
        /// 出库检验
        /// </summary>
        public OutboundBill OutboundBill
        {
            // Returns the parent bill through the entity descriptor. Nothing in this class copies
            // fields from the bill; anything taken from it is read live through view paths.
            get { return GetRefEntity<OutboundBill>(OutboundBillProperty); }
            set { SetRefEntity(OutboundBillProperty, value); }
        }
        /// <summary>
        /// 簇绒机台
        /// </summary>
        [Label("簇绒机台")]
        public static readonly Property<string> TuftingMachineProperty = P<OutboundBillDetail>.Register(e => e.TuftingMachine);
        /// <summary>
        /// 簇绒机台
        /// </summary>
        public string TuftingMachine
        {
            // The tufting machine is kept as free text, not as a reference, so this class gives no
            // entity to load it from.
            get { return GetProperty(TuftingMachineProperty); }
            set { SetProperty(TuftingMachineProperty, value); }
        }
        /// <summary>
        /// 生产通知单明细Id
        /// </summary>
        [Label("生产通知单")]
        public static readonly Property<double?> ProductionNoteIdProperty = P<OutboundBillDetail>.Register(e => e.ProductionNoteId);
        /// <summary>
        /// 生产通知单明细Id
        /// </summary>
        public double? ProductionNoteId
        {
            // ProductionNoteId is registered with Register, not RegisterRefId, so it is a plain
            // nullable number with no paired entity property to load the note from.
            get { return GetProperty(ProductionNoteIdProperty); }
            set { SetProperty(ProductionNoteIdProperty, value); }
        }
        /// <summary>
        /// 背胶线Id
        /// </summary>
        [Label("背胶线")]
        public static readonly IRefIdProperty GlueLineIdProperty = P<OutboundBillDetail>.RegisterRefId<double>(e => e.GlueLineId,ReferenceType.NONE);
        /// <summary>
        /// 背胶线
        /// </summary>
        public double? GlueLineId
        {
            // Reads through GetRefNullableId and casts to double?, so a row without a glue line
            // yields null rather than a number.
            get { return (double?)GetRefNullableId(GlueLineIdProperty); }
            set { SetRefNullableId(GlueLineIdProperty, value); }
        }
        /// <summary>
        /// Pairs the glue-line entity, a WipResource, with GlueLineIdProperty, so GlueLine and
        /// GlueLineId work on the same link.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> GlueLineProperty = P<OutboundBillDetail>.RegisterRef<WipResource>(e => e.GlueLine, GlueLineIdProperty);
        /// <summary>
        /// 背胶线
        /// </summary>
        public WipResource GlueLine
        {
            // Returns the WipResource behind GlueLineId through the paired entity descriptor.
            get { return GetRefEntity<WipResource>(GlueLineProperty); }
            set { SetRefEntity(GlueLineProperty, value); }
        }
        /// <summary>
        /// 卷号段Id
        /// </summary>
        [Label("卷号段")]
        public static readonly IRefIdProperty ProductionVolumeIdProperty = P<OutboundBillDetail>.RegisterRefId<double>(e => e.ProductionVolumeId,ReferenceType.NONE);
        /// <summary>
        /// 卷号段
        /// </summary>
        public double? ProductionVolumeId
        {
            // The volume-segment id is exposed as double? and written through the reference-id
            // helper on ProductionVolumeIdProperty.
            get { return (double?)GetRefId(ProductionVolumeIdProperty); }
            set { SetRefId(ProductionVolumeIdProperty, value); }
        }
        /// <summary>
        /// Pairs ProductionVolume with ProductionVolumeIdProperty. The standard values
        /// StandVolumeLong and StandWidth below are read through this link.
        /// </summary>
        public static readonly RefEntityProperty<ProductionVolume> ProductionVolumeProperty = P<OutboundBillDetail>.RegisterRef<ProductionVolume>(e => e.ProductionVolume, ProductionVolumeIdProperty);
        /// <summary>
        /// 卷号段
        /// </summary>
        public ProductionVolume ProductionVolume
        {
            // Returns the linked volume segment, which is the source of the standard length and
            // width shown beside the measured VolumeLong and Width.
            get { return GetRefEntity<ProductionVolume>(ProductionVolumeProperty); }
            set { SetRefEntity(ProductionVolumeProperty, value); }
        }
        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> RollNumberProperty = P<OutboundBillDetail>.Register(e => e.RollNumber);
        /// <summary>
        /// 卷号
        /// </summary>
        public string RollNumber
        {
            // The roll number is plain text; nothing here ties it to the ProductionVolume segment
            // it belongs to.
            get { return GetProperty(RollNumberProperty); }
            set { SetProperty(RollNumberProperty, value); }
        }
        /// <summary>
        /// 毯面色差情况
        /// </summary>
        [Label("毯面色差")]
        public static readonly Property<DifColorLevel?> DifColorProperty = P<OutboundBillDetail>.Register(e => e.DifColor);
        /// <summary>
        /// 毯面色差情况
        /// </summary>
        public DifColorLevel? DifColor
        {
            // DifColor has its own enum, DifColorLevel. LongGrass, LongShortLegs, Elbow,
            // CircleGrass, Deformation and Drumming use QualityLevel. CurvedEdges, BlanketBack,
            // PatchLine, Package, Label and CarpetAppearance use InspResult.
            get { return GetProperty(DifColorProperty); }
            set { SetProperty(DifColorProperty, value); }
        }
        /// <summary>
        /// 长草情况
        /// </summary>
        [Label("长草")]
        public static readonly Property<QualityLevel?> LongGrassProperty = P<OutboundBillDetail>.Register(e => e.LongGrass);
        /// <summary>
        /// 长草情况
        /// </summary>
        public QualityLevel? LongGrass
        {
            // Each check level is nullable, so a row can carry no level for a check. The class
            // sets no default, and the setter stores whatever enum value it is given.
            get { return GetProperty(LongGrassProperty); }
            set { SetProperty(LongGrassProperty, value); }
        }
        /// <summary>
        /// 长短腿情况
        /// </summary>
        [Label("长短腿")]
        public static readonly Property<QualityLevel?> LongShortLegsProperty = P<OutboundBillDetail>.Register(e => e.LongShortLegs);
        /// <summary>
        /// 长短腿情况
        /// </summary>
        public QualityLevel? LongShortLegs
        {
            // Same pattern as LongGrass: a nullable QualityLevel stored as given, with no link to
            // the overall InspectionResult.
            get { return GetProperty(LongShortLegsProperty); }
            set { SetProperty(LongShortLegsProperty, value); }
        }
        /// <summary>
        /// 弯头情况
        /// </summary>
        [Label("弯头")]
        public static readonly Property<QualityLevel?> ElbowProperty = P<OutboundBillDetail>.Register(e => e.Elbow);
        /// <summary>
        /// 弯头情况
        /// </summary>
        public QualityLevel? Elbow
        {
            // Nullable QualityLevel stored as given. The overall verdict is not derived from it in
            // this class.
            get { return GetProperty(ElbowProperty); }
            set { SetProperty(ElbowProperty, value); }
        }
        /// <summary>
        /// 圈草情况
        /// </summary>
        [Label("圈草")]
        public static readonly Property<QualityLevel?> CircleGrassProperty = P<OutboundBillDetail>.Register(e => e.CircleGrass);
        /// <summary>
        /// 圈草情况
        /// </summary>
        public QualityLevel? CircleGrass
        {
            // Nullable QualityLevel. Like the other check levels, it is independent of the other
            // fields here.
            get { return GetProperty(CircleGrassProperty); }
            set { SetProperty(CircleGrassProperty, value); }
        }
        /// <summary>
        /// 草丝挤压变形情况
        /// </summary>
        [Label("草丝挤压变形")]
        public static readonly Property<QualityLevel?> DeformationProperty = P<OutboundBillDetail>.Register(e => e.Deformation);
        /// <summary>
        /// 草丝挤压变形情况
        /// </summary>
        public QualityLevel? Deformation
        {
            // Nullable QualityLevel for fiber crush deformation, stored without conversion.
            get { return GetProperty(DeformationProperty); }
            set { SetProperty(DeformationProperty, value); }
        }
        /// <summary>
        /// 起鼓情况
        /// </summary>
        [Label("起鼓")]
        public static readonly Property<QualityLevel?> DrummingProperty = P<OutboundBillDetail>.Register(e => e.Drumming);
        /// <summary>
        /// 起鼓情况
        /// </summary>
        public QualityLevel? Drumming
        {
            // Nullable QualityLevel. It is the last of the six checks typed QualityLevel.
            get { return GetProperty(DrummingProperty); }
            set { SetProperty(DrummingProperty, value); }
        }
        /// <summary>
        /// 边线弯曲情况
        /// </summary>
        [Label("边线弯曲")]
        public static readonly Property<InspResult?> CurvedEdgesProperty = P<OutboundBillDetail>.Register(e => e.CurvedEdges);
        /// <summary>
        /// 边线弯曲情况
        /// </summary>
        public InspResult? CurvedEdges
        {
            // First of the checks typed InspResult? rather than QualityLevel?. It is stored as
            // given, and null means no result has been set.
            get { return GetProperty(CurvedEdgesProperty); }
            set { SetProperty(CurvedEdgesProperty, value); }
        }
        /// <summary>
        /// 草高实测：
        /// </summary>
        [Label("草高")]
        public static readonly Property<string> PileheightProperty = P<OutboundBillDetail>.Register(e => e.Pileheight);
        /// <summary>
        /// 草高实测：
        /// </summary>
        public string Pileheight
        {
            // The measured pile height is held as a string, so this class does no numeric parsing
            // or range check on it.
            get { return GetProperty(PileheightProperty); }
            set { SetProperty(PileheightProperty, value); }
        }
        /// <summary>
        /// 毯背检验情况
        /// </summary>
        [Label("毯背")]
        public static readonly Property<InspResult?> BlanketBackProperty = P<OutboundBillDetail>.Register(e => e.BlanketBack);
        /// <summary>
        /// 毯背检验情况
        /// </summary>
        public InspResult? BlanketBack
        {
            // Nullable InspResult for the blanket back, independent of the other check fields.
            get { return GetProperty(BlanketBackProperty); }
            set { SetProperty(BlanketBackProperty, value); }
        }
        /// <summary>
        /// 补线检验情况
        /// </summary>
        [Label("补线")]
        public static readonly Property<InspResult?> PatchLineProperty = P<OutboundBillDetail>.Register(e => e.PatchLine);
        /// <summary>
        /// 补线检验情况
        /// </summary>
        public InspResult? PatchLine
        {
            // Nullable InspResult for the patched-line check, stored as given.
            get { return GetProperty(PatchLineProperty); }
            set { SetProperty(PatchLineProperty, value); }
        }
        /// <summary>
        /// 包装检验情况
        /// </summary>
        [Label("包装")]
        public static readonly Property<InspResult?> PackageProperty = P<OutboundBillDetail>.Register(e => e.Package);
        /// <summary>
        /// 包装检验情况
        /// </summary>
        public InspResult? Package
        {
            // Nullable InspResult for the packaging check.
            get { return GetProperty(PackageProperty); }
            set { SetProperty(PackageProperty, value); }
        }
        /// <summary>
        /// 标签检验情况
        /// </summary>
        [Label("标签")]
        public static readonly Property<InspResult?> LabelProperty = P<OutboundBillDetail>.Register(e => e.Label);
        /// <summary>
        /// 标签检验情况
        /// </summary>
        public InspResult? Label
        {
            // The property is named Label, like the Label attribute used on the descriptors.
            // Inside this class, a bare Label refers to this property, while the attributes
            // resolve as attributes.
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        /// <summary>
        /// 实测卷长情况
        /// </summary>
        [Label("实测卷长")]
        public static readonly Property<decimal?> VolumeLongProperty = P<OutboundBillDetail>.Register(e => e.VolumeLong);
        /// <summary>
        /// 实测卷长情况
        /// </summary>
        public decimal? VolumeLong
        {
            // The measured roll length is a nullable decimal. The standard length comes from
            // ProductionVolume.VolumeLong through StandVolumeLong. For example, a measured 24.8
            // sits here beside a standard 25, and this class stores both but computes no
            // difference.
            get { return GetProperty(VolumeLongProperty); }
            set { SetProperty(VolumeLongProperty, value); }
        }
        /// <summary>
        /// 实测宽幅情况
        /// </summary>
        [Label("实测宽幅")]
        public static readonly Property<decimal?> WidthProperty = P<OutboundBillDetail>.Register(e => e.Width);
        /// <summary>
        /// 实测宽幅情况
        /// </summary>
        public decimal? Width
        {
            // The measured width is a nullable decimal paired with StandWidth, which comes from
            // ProductionVolume.Width. As with length, no comparison is made here.
            get { return GetProperty(WidthProperty); }
            set { SetProperty(WidthProperty, value); }
        }
        /// <summary>
        /// 实测曲丝高度情况
        /// </summary>
        [Label("实测曲丝高度")]
        public static readonly Property<string> CurvatureProperty = P<OutboundBillDetail>.Register(e => e.Curvature);
        /// <summary>
        /// 实测曲丝高度情况
        /// </summary>
        public string Curvature
        {
            // The measured curl height is text, and its standard StandCurvature comes from
            // Item.Curvature, also as text. This class does not compare them, so any check must
            // parse both.
            get { return GetProperty(CurvatureProperty); }
            set { SetProperty(CurvatureProperty, value); }
        }
        /// <summary>
        /// 角度
        /// </summary>
        [Label("草丝倒伏角度")]
        public static readonly Property<string> AngleProperty = P<OutboundBillDetail>.Register(e => e.Angle);
        /// <summary>
        /// 角度
        /// </summary>
        public string Angle
        {
            // The lay angle is stored as text, with no unit or numeric form enforced.
            get { return GetProperty(AngleProperty); }
            set { SetProperty(AngleProperty, value); }
        }
        /// <summary>
        /// 毯面外观检验确认
        /// </summary>
        [Label("毯面外观")]
        public static readonly Property<InspResult?> CarpetAppearanceProperty = P<OutboundBillDetail>.Register(e => e.CarpetAppearance);
        /// <summary>
        /// 毯面外观检验确认
        /// </summary>
        public InspResult? CarpetAppearance
        {
            // Nullable InspResult for the surface appearance confirmation. It is separate from
            // DifColor, which grades color difference with its own enum.
            get { return GetProperty(CarpetAppearanceProperty); }
            set { SetProperty(CarpetAppearanceProperty, value); }
        }
        /// <summary>
        /// 生产时间
        /// </summary>
        [Label("生产时间")]
        public static readonly Property<DateTime> ProductionDateProperty = P<OutboundBillDetail>.Register(e => e.ProductionDate);
        /// <summary>
        /// 生产时间
        /// </summary>
        public DateTime ProductionDate
        {
            // ProductionDate is a non-nullable DateTime, unlike InspectionDate and ReDate, so it
            // cannot express absence as null.
            get { return GetProperty(ProductionDateProperty); }
            set { SetProperty(ProductionDateProperty, value); }
        }
        /// <summary>
        /// 班组Id
        /// </summary>
        [Label("班组")]
        [Required]
        public static readonly IRefIdProperty WorkGroupIdProperty = P<OutboundBillDetail>.RegisterRefId<double>(e => e.WorkGroupId,ReferenceType.NONE );
        /// <summary>
        /// 班组
        /// </summary>
        public double? WorkGroupId
        {
            // This descriptor carries [Required], the only one in the class that does. The
            // accessor still reads and writes through the nullable-id helpers, so an unset group
            // reads back as null.
            get { return (double?)GetRefNullableId(WorkGroupIdProperty); }
            set { SetRefNullableId(WorkGroupIdProperty, value); }
        }
        /// <summary>
        /// Pairs the WorkGroup entity with WorkGroupIdProperty. The text names
        /// AdhesiveWorkGroupName and TuftingWorkGroupName are not derived from this link.
        /// </summary>
        public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<OutboundBillDetail>.RegisterRef<WorkGroup>(e => e.WorkGroup, WorkGroupIdProperty);
        /// <summary>
        /// 班组
        /// </summary>
        public WorkGroup WorkGroup
        {
            // Returns the WorkGroup resolved from WorkGroupId through the paired descriptor.
            get { return GetRefEntity<WorkGroup>(WorkGroupProperty); }
            set { SetRefEntity(WorkGroupProperty, value); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<OutboundBillDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // The remark has no MaxLength on its descriptor, unlike DefectDescription and
            // DefectCodes, which are capped at 2000.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
        /// <summary>
        /// 其他
        /// </summary>
        [Label("其他")]
        public static readonly Property<string> OthersProperty = P<OutboundBillDetail>.Register(e => e.Others);
        /// <summary>
        /// 其他
        /// </summary>
        public string Others
        {
            // Free text with no length attribute, stored as given.
            get { return GetProperty(OthersProperty); }
            set { SetProperty(OthersProperty, value); }
        }
        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<OutboundBillDetail>.Register(e => e.InspectionResult);
        /// <summary>
        /// 判定
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // The overall verdict, using the same InspectionResult enum as ReInspectionResult.
            // Neither is computed from the individual check fields in this class.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }
        /// <summary>
        /// 检验员Id
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorsIdProperty = P<OutboundBillDetail>.RegisterRefId<double>(e => e.InspectorsId,ReferenceType.NONE );
        /// <summary>
        /// 检验员
        /// </summary>
        public double? InspectorsId
        {
            // The inspector id is nullable and read through GetRefNullableId. Its entity is an
            // Employee through InspectorsProperty.
            get { return (double?)GetRefNullableId(InspectorsIdProperty); }
            set { SetRefNullableId(InspectorsIdProperty, value); }
        }
        /// <summary>
        /// Pairs the Employee entity with InspectorsIdProperty, so Inspectors and InspectorsId
        /// describe the same person link.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorsProperty = P<OutboundBillDetail>.RegisterRef<Employee>(e => e.Inspectors, InspectorsIdProperty);
        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspectors
        {
            // Returns the Employee resolved from InspectorsId.
            get { return GetRefEntity<Employee>(InspectorsProperty); }
            set { SetRefEntity(InspectorsProperty, value); }
        }
        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<OutboundBillDetail>.Register(e => e.InspectionDate);
        /// <summary>
        /// 检验时间
        /// </summary>
        public DateTime? InspectionDate
        {
            // The inspection time is nullable; nothing in this class sets it when InspectionResult
            // is set.
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }
        /// <summary>
        /// 缺陷描述
        /// 非CCG缺陷情况下保存的缺陷文本描述，该字段只保存具体的缺陷描述，不拼接缺陷类型等其他附加文本，实际产线使用“拼接缺陷”这个按钮由前端根据当前明细上保存的缺陷行进行拼接，丝绒非CCG下的缺陷描述按客户提供的说明为空。
        /// </summary>
        [Label("缺陷描述")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectDescriptionProperty = P<OutboundBillDetail>.Register(e => e.DefectDescription);
        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string DefectDescription
        {
            // The MaxLength(2000) on the descriptor is the only bound shown; the setter passes the
            // text to SetProperty unchanged.
            get { return GetProperty(DefectDescriptionProperty); }
            set { SetProperty(DefectDescriptionProperty, value); }
        }
        /// <summary>
        /// 缺陷代码
        /// CCG下存储CCG缺陷代码的默认描述(分类描述ID+缺陷代码描述ID，英文逗号拼接)，非CCG下可以为空。
        /// </summary>
        [Label("缺陷代码")]
        [MaxLength(2000)]
        public static readonly Property<string> DefectCodesProperty = P<OutboundBillDetail>.Register(e => e.DefectCodes);
        /// <summary>
        /// 缺陷代码
        /// </summary>
        public string DefectCodes
        {
            // Under ZENNOTIA this holds category and defect code description ids joined with commas,
            // for example "3,17"; outside ZENNOTIA it may be empty. Limit is 2000 characters.
            get { return GetProperty(DefectCodesProperty); }
            // The setter stores the comma-joined id string as given; it does not split, order or
            // check the ids.
            set { SetProperty(DefectCodesProperty, value); }
        }

        /// <summary>
        /// 缺陷代码
        /// </summary>
        [Label("缺陷代码")]
        public static readonly Property<string> JoinDefectCodesProperty = P<OutboundBillDetail>.Register(e => e.JoinDefectCodes);
        /// <summary>
        /// 缺陷代码
        /// </summary>
        public string JoinDefectCodes
        {
            // JoinDefectCodes has no MaxLength, unlike DefectCodes, and shares its label text with
            // DefectCodes. The two are separate stored values, and neither is filled from the
            // other here.
            get { return GetProperty(JoinDefectCodesProperty); }
            set { SetProperty(JoinDefectCodesProperty, value); }
        }
        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public static readonly Property<string> JoinDefectCodeDescriptionsProperty = P<OutboundBillDetail>.Register(e => e.JoinDefectCodeDescriptions);
        /// <summary>
        /// 缺陷代码描述
        /// </summary>
        [Label("缺陷代码描述")]
        public string JoinDefectCodeDescriptions
        {
            // This property carries a Label attribute on both the descriptor and the property. The
            // value is stored text, not built from DefectCodes in this class.
            get { return GetProperty(JoinDefectCodeDescriptionsProperty); }
            set { SetProperty(JoinDefectCodeDescriptionsProperty, value); }
        }
        /// <summary>
        /// 缺分分类描述
        /// </summary>
        [Label("缺陷分类")]
        public static readonly Property<string> JoinDefectCategoryDescProperty = P<OutboundBillDetail>.Register(e => e.JoinDefectCategoryDesc);
        /// <summary>
        /// 缺分分类描述
        /// </summary>
        public string JoinDefectCategoryDesc
        {
            // Holds joined category descriptions as plain text. No relation to DefectCodes or
            // JoinDefectCodes is enforced here.
            get { return GetProperty(JoinDefectCategoryDescProperty); }
            set { SetProperty(JoinDefectCategoryDescProperty, value); }
        }
        /// <summary>
        /// 处理方案
        /// 通讯平台枚举：ZENNOTIAProcessMode，可以选择放行，报废
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<OutboundBillDetail>.Register(e => e.SolutionType);
        /// <summary>
        /// 处理方案
        /// </summary>
        public ZENNOTIAProcessMode? SolutionType
        {
            // Holds the ZENNOTIA processing mode; per the field's note the choices are release or
            // scrap.
            get { return GetProperty(SolutionTypeProperty); }
            // The setter stores the nullable mode as given. Null means no handling has been
            // chosen, and nothing here requires Responsible when a mode is set.
            set { SetProperty(SolutionTypeProperty, value); }
        }
        /// <summary>
        /// 处理人
        /// 当处理方案是让步时，需要填写让步接收人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<OutboundBillDetail>.Register(e => e.Responsible);
        /// <summary>
        /// 处理人
        /// </summary>
        public string Responsible
        {
            // Responsible is plain text, not an Employee reference like Inspectors and
            // ReInspection. The class does not check it against SolutionType.
            get { return GetProperty(ResponsibleProperty); }
            set { SetProperty(ResponsibleProperty, value); }
        }
        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<OutboundBillDetail>.Register(e => e.JoinResponsible);
        /// <summary>
        /// 处理人
        /// </summary>
        public string JoinResponsible
        {
            // Shares its label text with Responsible but is stored separately; neither value is
            // copied to the other here.
            get { return GetProperty(JoinResponsibleProperty); }
            set { SetProperty(JoinResponsibleProperty, value); }
        }
        /// <summary>
        /// 复检	(签阅) 判定
        /// </summary>
        [Label("复检")]
        public static readonly Property<InspectionResult?> ReInspectionResultProperty = P<OutboundBillDetail>.Register(e => e.ReInspectionResult);
        /// <summary>
        /// 复检	(签阅) 判定
        /// </summary>
        public InspectionResult? ReInspectionResult
        {
            // Uses the same enum as InspectionResult. Setting it does not change the first
            // verdict, and no ordering between the two is enforced here.
            get { return GetProperty(ReInspectionResultProperty); }
            set { SetProperty(ReInspectionResultProperty, value); }
        }
        /// <summary>
        /// 复判员Id
        /// </summary>
        [Label("复判员")]
        public static readonly IRefIdProperty ReInspectionIdProperty = P<OutboundBillDetail>.RegisterRefId<double>(e => e.ReInspectionId,ReferenceType.NONE );
        /// <summary>
        /// 复判员
        /// </summary>
        public double? ReInspectionId
        {
            // The re-judge id is nullable and read through GetRefNullableId, so a row not yet
            // re-checked reads null.
            get { return (double?)GetRefNullableId(ReInspectionIdProperty); }
            set { SetRefNullableId(ReInspectionIdProperty, value); }
        }
        /// <summary>
        /// Pairs the re-judge Employee with ReInspectionIdProperty, the same entity type used for
        /// Inspectors.
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReInspectionProperty = P<OutboundBillDetail>.RegisterRef<Employee>(e => e.ReInspection, ReInspectionIdProperty);
        /// <summary>
        /// 复判员
        /// </summary>
        public Employee ReInspection
        {
            // Returns the Employee resolved from ReInspectionId.
            get { return GetRefEntity<Employee>(ReInspectionProperty); }
            set { SetRefEntity(ReInspectionProperty, value); }
        }
        /// <summary>
        /// 复判时间
        /// </summary>
        [Label("复判时间")]
        public static readonly Property<DateTime?> ReDateProperty = P<OutboundBillDetail>.Register(e => e.ReDate);
        /// <summary>
        /// 复判时间
        /// </summary>
        public DateTime? ReDate
        {
            // The re-judge time is nullable and is not filled from ReInspectionResult in this
            // class.
            get { return GetProperty(ReDateProperty); }
            set { SetProperty(ReDateProperty, value); }
        }
        /// <summary>
        /// 标签串
        /// 客户提供的套标签的标签标识
        /// </summary>
        [Label("标签")]
        public static readonly Property<string> LabelsProperty = P<OutboundBillDetail>.Register(e => e.Labels);
        /// <summary>
        /// 标签串
        /// </summary>
        public string Labels
        {
            // The label identifiers are kept as one string; any splitting into single labels
            // happens outside this class.
            get { return GetProperty(LabelsProperty); }
            set { SetProperty(LabelsProperty, value); }
        }
        /// <summary>
        /// 产品编码ID
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<OutboundBillDetail>.RegisterRefId<double>(e => e.ItemId,ReferenceType.NONE);
        /// <summary>
        /// 产品编码
        /// </summary>
        public double? ItemId
        {
            // The product id is exposed as double? through the reference-id helper. ItemProperty
            // is built on it, and most read-only values below depend on it.
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Pairs Item with ItemIdProperty. SpecificationModel, GramWeight, BaseCloth, Gauge, Color,
        /// StandCurvature and ItemName read through this link, and Pitch reads it in GetPitch.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OutboundBillDetail>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 产品编码
        /// </summary>
        public Item Item
        {
            // Returns the product entity resolved from ItemId; GetPitch uses this getter.
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 班组名称
        /// </summary>
        [Label("班组名称")]
        public static readonly Property<string> AdhesiveWorkGroupNameProperty = P<OutboundBillDetail>.Register(e => e.AdhesiveWorkGroupName);
        /// <summary>
        /// 背胶班组名称
        /// </summary>
        public string AdhesiveWorkGroupName
        {
            // Stored text with no link to WorkGroup, so it can differ from the referenced group's
            // own name.
            get { return GetProperty(AdhesiveWorkGroupNameProperty); }
            set { SetProperty(AdhesiveWorkGroupNameProperty, value); }
        }
        /// <summary>
        /// 簇绒班组名称
        /// </summary>
        [Label("簇绒班组名称")]
        public static readonly Property<string> TuftingWorkGroupNameProperty = P<OutboundBillDetail>.Register(e => e.TuftingWorkGroupName);
        /// <summary>
        /// 簇绒班组名称
        /// </summary>
        public string TuftingWorkGroupName
        {
            // Stored text, independent of both WorkGroup and AdhesiveWorkGroupName.
            get { return GetProperty(TuftingWorkGroupNameProperty); }
            set { SetProperty(TuftingWorkGroupNameProperty, value); }
        }
        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> SpecificationModelProperty = P<OutboundBillDetail>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 产品型号
        /// </summary>
        public string SpecificationModel
        {
            // There is no setter. The value comes from the path p.Item.SpecificationModel given at
            // registration, so it follows the linked product rather than being stored on the row.
            get { return GetProperty(SpecificationModelProperty); }
        }
        /// <summary>
        /// 克重
        /// 这里实际上是获取草坪DTEX
        /// </summary>
        [Label("草坪DTEX")]
        public static readonly Property<string> GramWeightProperty = P<OutboundBillDetail>.RegisterView(e => e.GramWeight, p => p.Item.GramWeight);
        /// <summary>
        /// 克重
        /// </summary>
        public string GramWeight
        {
            // Read-only, from Item.GramWeight through a view path like SpecificationModel.
            get { return GetProperty(GramWeightProperty); }
        }
        /// <summary>
        /// 底背组合
        /// </summary>
        [Label("底背组合")]
        public static readonly Property<string> BaseClothProperty = P<OutboundBillDetail>.RegisterView(e => e.BaseCloth, p => p.Item.BaseCloth);
        /// <summary>
        /// 底背组合
        /// </summary>
        public string BaseCloth
        {
            // Read-only, from Item.BaseCloth through a view path.
            get { return GetProperty(BaseClothProperty); }
        }
        /// <summary>
        /// 针距
        /// </summary>
        [Label("针距")]
        public static readonly Property<string> PitchProperty = P<OutboundBillDetail>.RegisterReadOnly(e => e.Pitch, (e) => e.GetPitch());
        /// <summary>
        /// Pitch is registered with RegisterReadOnly and this method instead of a view path, so its
        /// value is computed on the row from the Item getter.
        /// </summary>
        private string GetPitch()
        {
            // The null-conditional returns null when Item is null, for example when ItemId is
            // unset, instead of throwing.
            return Item?.Pitch;
        }
        /// <summary>
        /// 针距
        /// </summary>
        public string Pitch
        {
            // There is no setter; the value is whatever GetPitch returns for this row.
            get { return GetProperty(PitchProperty); }
        }
        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> GaugeProperty = P<OutboundBillDetail>.RegisterView(e => e.Gauge, p => p.Item.Gauge);
        /// <summary>
        /// 行距
        /// </summary>
        public string Gauge
        {
            // Read-only, from Item.Gauge through a view path.
            get { return GetProperty(GaugeProperty); }
        }
        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<OutboundBillDetail>.RegisterView(e => e.Color, p => p.Item.Color);
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            // Read-only, from Item.Color through a view path.
            get { return GetProperty(ColorProperty); }
        }
        /// <summary>
        /// 标准卷长
        /// </summary>
        [Label("标准卷长")]
        public static readonly Property<decimal> StandVolumeLongProperty = P<OutboundBillDetail>.RegisterView(e => e.StandVolumeLong, p => p.ProductionVolume.VolumeLong);
        /// <summary>
        /// 标准卷长
        /// </summary>
        public decimal StandVolumeLong
        {
            // A non-nullable decimal read from ProductionVolume.VolumeLong. It is the standard
            // that the measured, nullable VolumeLong is shown against.
            get { return GetProperty(StandVolumeLongProperty); }
        }
        /// <summary>
        /// 标准宽幅
        /// </summary>
        [Label("标准宽幅")]
        public static readonly Property<decimal> StandWidthProperty = P<OutboundBillDetail>.RegisterView(e => e.StandWidth, p => p.ProductionVolume.Width);
        /// <summary>
        /// 标准宽幅
        /// </summary>
        public decimal StandWidth
        {
            // A non-nullable decimal read from ProductionVolume.Width, shown beside the measured
            // Width.
            get { return GetProperty(StandWidthProperty); }
        }
        /// <summary>
        /// 草丝高度标准
        /// </summary>
        [Label("草丝高度标准")]
        public static readonly Property<string> StandCurvatureProperty = P<OutboundBillDetail>.RegisterView(e => e.StandCurvature, p => p.Item.Curvature);
        /// <summary>
        /// 草丝高度标准
        /// </summary>
        public string StandCurvature
        {
            // The standard for the measured Curvature, read as text from Item.Curvature.
            get { return GetProperty(StandCurvatureProperty); }
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<InspectionStatus> InspectionStatusProperty = P<OutboundBillDetail>.RegisterView(e => e.InspectionStatus, p => p.OutboundBill.InspectionStatus);
        /// <summary>
        /// 单据状态
        /// </summary>
        public InspectionStatus InspectionStatus
        {
            // Mirrors the parent bill's InspectionStatus through the OutboundBill link; the row
            // has no status of its own to set.
            get { return GetProperty(InspectionStatusProperty); }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<OutboundBillDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            // Read-only product name from Item.Name.
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 异常数量
        /// </summary>
        [Label("异常数量")]
        public static readonly Property<decimal?> AbnormalQtyProperty = P<OutboundBillDetail>.Register(e => e.AbnormalQty);
        /// <summary>
        /// 异常数量
        /// </summary>
        public decimal? AbnormalQty
        {
            // AbnormalQty sits among the view properties but is an ordinary stored nullable
            // decimal with a setter.
            get { return GetProperty(AbnormalQtyProperty); }
            set { SetProperty(AbnormalQtyProperty, value); }
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<InspectionStatus> InspectionStatusViewProperty = P<OutboundBillDetail>.RegisterView(e => e.InspectionStatusView, p => p.OutboundBill.InspectionStatus);
        /// <summary>
        /// 单据状态
        /// </summary>
        public InspectionStatus InspectionStatusView
        {
            // Reads the same path, p.OutboundBill.InspectionStatus, as InspectionStatus, so both
            // properties give the same value for a row.
            get { return GetProperty(InspectionStatusViewProperty); }
        }
        #endregion
    }
}
