/*
 * Describes one fixture pull-out test detail record as a persisted root entity derived from
 * MultiDefectBill, with no logic beyond property access. Every value is declared twice: once as a
 * static descriptor registered through P<FixtureBillDetail>, and once as an instance wrapper that
 * reads and writes through the base class accessors keyed by that descriptor. No backing fields
 * exist here. References come as id/entity pairs tied together at registration. View properties
 * project fields from the referenced FixtureBill, Item and Employee records, and two child lists
 * carry test and retest rows.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.PatrolInspBills.Glue;
using CYVIVO.QMS.Common;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.PQC.Fixtures
{
    /// <summary>
    /// 工装拔脱力测试明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工装拔脱力测试明细")]
    public class FixtureBillDetail : MultiDefectBill
    {
        /// <summary>
        /// 工装拔脱力测试标识
        /// </summary>
        [Label("工装拔脱力测试")]
        public static readonly IRefIdProperty FixtureBillIdProperty = P<FixtureBillDetail>.RegisterRefId<double>(e => e.FixtureBillId, ReferenceType.Required);

        /// <summary>
        /// 工装拔脱力测试
        /// </summary>
        public static readonly RefEntityProperty<FixtureBill> FixtureBillProperty = P<FixtureBillDetail>.RegisterRef(e => e.FixtureBill, FixtureBillIdProperty);
        /// <summary>
        /// 工装拔脱力测试标识
        /// </summary>
        public double FixtureBillId
        {
            // The id is read through a descriptor registered as ReferenceType.Required, which is
            // why this wrapper is a plain double rather than the double? used by the other
            // references in the class.
            get { return GetRefId(FixtureBillIdProperty); }
            // Writes only the id; FixtureBillProperty is registered against this same id
            // descriptor, so the id and the FixtureBill entity describe a single link.
            set { SetRefId(FixtureBillIdProperty, value); }
        }
        /// <summary>
        /// 工装拔脱力测试
        /// </summary>
        public FixtureBill FixtureBill
        {
            // Resolves the parent bill through FixtureBillProperty, which is registered on
            // FixtureBillIdProperty; the BillStatus view further down projects its value through
            // this same reference.
            get { return GetRefEntity(FixtureBillProperty); }
            // Assigning the entity goes through the shared reference descriptor, so keeping the id
            // and entity sides together is left to the base class accessors, not to code here.
            set { SetRefEntity(FixtureBillProperty, value); }
        }

        /// <summary>
        /// 是否留样件
        /// </summary>
        [Label("是否留样件")]
        public static readonly Property<bool?> IsKeepSamplesProperty = P<FixtureBillDetail>.Register(e => e.IsKeepSamples);
        /// <summary>
        /// 是否留样件
        /// </summary>
        public bool? IsKeepSamples
        {
            // Nullable bool, so three states can be stored: true, false, and null when no answer
            // has been set.
            get { return GetProperty(IsKeepSamplesProperty); }
            set { SetProperty(IsKeepSamplesProperty, value); }
        }

        /// <summary>
        /// 背胶巡检明细
        /// </summary>
        [Label("背胶巡检明细")]
        public static readonly IRefIdProperty GluePatrolInspDetailIdProperty = P<FixtureBillDetail>.RegisterRefId<double>(e => e.GluePatrolInspDetailId, ReferenceType.None);

        /// <summary>
        /// 背胶巡检明细
        /// </summary>
        public static readonly RefEntityProperty<GluePatrolInspDetail> GluePatrolInspDetailProperty = P<FixtureBillDetail>.RegisterRef(e => e.GluePatrolInspDetail, GluePatrolInspDetailIdProperty);
        /// <summary>
        /// 背胶巡检明细
        /// </summary>
        public double? GluePatrolInspDetailId
        {
            // Uses the nullable id accessor because the descriptor is registered with
            // ReferenceType.None; null is returned when no glue patrol inspection detail is
            // linked.
            get { return GetRefNullableId(GluePatrolInspDetailIdProperty); }
            // Passing null clears the optional link; any other value points at a
            // GluePatrolInspDetail by its id.
            set { SetRefNullableId(GluePatrolInspDetailIdProperty, value); }
        }
        /// <summary>
        /// 背胶巡检明细
        /// </summary>
        public GluePatrolInspDetail GluePatrolInspDetail
        {
            // Resolves the linked glue patrol inspection detail through the descriptor tied to
            // GluePatrolInspDetailIdProperty.
            get { return GetRefEntity(GluePatrolInspDetailProperty); }
            set { SetRefEntity(GluePatrolInspDetailProperty, value); }
        }

        /// <summary>
        /// 背胶线
        /// </summary>
        [Label("背胶线")]
        public static readonly Property<string> LineProperty = P<FixtureBillDetail>.Register(e => e.Line);
        /// <summary>
        /// 背胶线
        /// </summary>
        public string Line
        {
            // Free-text line value; no format or length rule is applied in this class.
            get { return GetProperty(LineProperty); }
            set { SetProperty(LineProperty, value); }
        }

        /// <summary>
        /// 班次
        /// </summary>
        [Label("班次")]
        public static readonly Property<WorkShift> ShiftProperty = P<FixtureBillDetail>.Register(e => e.Shift);
        /// <summary>
        /// 班次
        /// </summary>
        public WorkShift Shift
        {
            // WorkShift is non-nullable here, unlike most fields in the class, so this wrapper
            // returns an enum value and never null.
            get { return GetProperty(ShiftProperty); }
            set { SetProperty(ShiftProperty, value); }
        }

        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoProperty = P<FixtureBillDetail>.Register(e => e.VolumeNo);
        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNo
        {
            // The roll number is kept as a string, so leading zeros or mixed characters are stored
            // unchanged.
            get { return GetProperty(VolumeNoProperty); }
            set { SetProperty(VolumeNoProperty, value); }
        }

        /// <summary>
        /// 胶水名称
        /// </summary>
        [Label("胶水名称")]
        public static readonly Property<string> GlueNameProperty = P<FixtureBillDetail>.Register(e => e.GlueName);
        /// <summary>
        /// 胶水名称
        /// </summary>
        public string GlueName
        {
            // Glue name is stored as its own text field, independent of ItemBackAdheWay, which is
            // read from the linked Item.
            get { return GetProperty(GlueNameProperty); }
            set { SetProperty(GlueNameProperty, value); }
        }

        /// <summary>
        /// 草丝名称
        /// </summary>
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<FixtureBillDetail>.Register(e => e.SilkName);
        /// <summary>
        /// 草丝名称
        /// </summary>
        public string SilkName
        {
            // Plain text; nothing in this class links it to an item or master record.
            get { return GetProperty(SilkNameProperty); }
            set { SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// 产品型号
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ModelProperty = P<FixtureBillDetail>.Register(e => e.Model);
        /// <summary>
        /// 产品型号
        /// </summary>
        public string Model
        {
            // Model text stored on the detail itself, separate from ItemCode and ItemName, which
            // come from the referenced Item.
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// 拔脱力等级
        /// </summary>
        [Label("拔脱力等级")]
        public static readonly Property<string> PulloutProperty = P<FixtureBillDetail>.Register(e => e.Pullout);
        /// <summary>
        /// 拔脱力等级
        /// </summary>
        public string Pullout
        {
            // The pull-out grade is free text rather than an enum, so no set of allowed values is
            // enforced here.
            get { return GetProperty(PulloutProperty); }
            set { SetProperty(PulloutProperty, value); }
        }

        /// <summary>
        /// 胶量上限
        /// </summary>
        [Label("胶量上限")]
        public static readonly Property<decimal?> GlueMaxLimitProperty = P<FixtureBillDetail>.Register(e => e.GlueMaxLimit);
        /// <summary>
        /// 胶量上限
        /// </summary>
        public decimal? GlueMaxLimit
        {
            // Nullable decimal; null is stored when no upper glue bound is set. This class has no
            // check that it is at least GlueMinLimit.
            get { return GetProperty(GlueMaxLimitProperty); }
            set { SetProperty(GlueMaxLimitProperty, value); }
        }

        /// <summary>
        /// 胶量下限
        /// </summary>
        [Label("胶量下限")]
        public static readonly Property<decimal?> GlueMinLimitProperty = P<FixtureBillDetail>.Register(e => e.GlueMinLimit);
        /// <summary>
        /// 胶量下限
        /// </summary>
        public decimal? GlueMinLimit
        {
            // Lower glue bound paired with GlueMaxLimit; either may be null on its own, so
            // one-sided ranges can be stored.
            get { return GetProperty(GlueMinLimitProperty); }
            set { SetProperty(GlueMinLimitProperty, value); }
        }

        /// <summary>
        /// 单根标准上限
        /// </summary>
        [Label("单根标准上限")]
        public static readonly Property<decimal?> SingleMaxLimitProperty = P<FixtureBillDetail>.Register(e => e.SingleMaxLimit);
        /// <summary>
        /// 单根标准上限
        /// </summary>
        public decimal? SingleMaxLimit
        {
            // Upper single-strand standard; like the other limits, null stands for an absent
            // bound, and min/max order is not enforced here.
            get { return GetProperty(SingleMaxLimitProperty); }
            set { SetProperty(SingleMaxLimitProperty, value); }
        }

        /// <summary>
        /// 单根标准下限
        /// </summary>
        [Label("单根标准下限")]
        public static readonly Property<decimal?> SingleMinLimitProperty = P<FixtureBillDetail>.Register(e => e.SingleMinLimit);
        /// <summary>
        /// 单根标准下限
        /// </summary>
        public decimal? SingleMinLimit
        {
            // Lower single-strand bound; for example, 5 here with SingleMaxLimit null stores a
            // minimum-only range.
            get { return GetProperty(SingleMinLimitProperty); }
            set { SetProperty(SingleMinLimitProperty, value); }
        }

        /// <summary>
        /// 整簇标准上限
        /// </summary>
        [Label("整簇标准上限")]
        public static readonly Property<decimal?> TuftingMaxLimitProperty = P<FixtureBillDetail>.Register(e => e.TuftingMaxLimit);
        /// <summary>
        /// 整簇标准上限
        /// </summary>
        public decimal? TuftingMaxLimit
        {
            // Upper bound for the whole tuft, kept apart from the single-strand pair so each
            // measurement kind has its own range.
            get { return GetProperty(TuftingMaxLimitProperty); }
            set { SetProperty(TuftingMaxLimitProperty, value); }
        }

        /// <summary>
        /// 整簇标准下限
        /// </summary>
        [Label("整簇标准下限")]
        public static readonly Property<decimal?> TuftingMinLimitProperty = P<FixtureBillDetail>.Register(e => e.TuftingMinLimit);
        /// <summary>
        /// 整簇标准下限
        /// </summary>
        public decimal? TuftingMinLimit
        {
            // Lower whole-tuft bound; nullable like every limit in this class.
            get { return GetProperty(TuftingMinLimitProperty); }
            set { SetProperty(TuftingMinLimitProperty, value); }
        }

        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Property<InspectionResult?> InspectionResultProperty = P<FixtureBillDetail>.Register(e => e.InspectionResult);
        /// <summary>
        /// 判定
        /// </summary>
        public InspectionResult? InspectionResult
        {
            // Nullable verdict; null stays distinct from every InspectionResult value until a
            // judgement is stored.
            get { return GetProperty(InspectionResultProperty); }
            set { SetProperty(InspectionResultProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorsIdProperty = P<FixtureBillDetail>.RegisterRefId<double>(e => e.InspectorsId, ReferenceType.None);

        /// <summary>
        /// 检验员
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorsProperty = P<FixtureBillDetail>.RegisterRef(e => e.Inspectors, InspectorsIdProperty);
        /// <summary>
        /// 检验员
        /// </summary>
        public double? InspectorsId
        {
            // Optional inspector link registered with ReferenceType.None and read as double?, so
            // null is returned when no inspector is assigned.
            get { return GetRefNullableId(InspectorsIdProperty); }
            set { SetRefNullableId(InspectorsIdProperty, value); }
        }
        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspectors
        {
            // Resolves the inspector Employee; InspectorsName below projects Name through this
            // reference.
            get { return GetRefEntity(InspectorsProperty); }
            set { SetRefEntity(InspectorsProperty, value); }
        }

        /// <summary>
        /// 检验时间
        /// </summary>
        [Label("检验时间")]
        public static readonly Property<DateTime?> InspectionDateProperty = P<FixtureBillDetail>.Register(e => e.InspectionDate);
        /// <summary>
        /// 检验时间
        /// </summary>
        public DateTime? InspectionDate
        {
            // Nullable timestamp, left null until an inspection time is set.
            get { return GetProperty(InspectionDateProperty); }
            set { SetProperty(InspectionDateProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<InspectionStatus> InspectionStatusProperty = P<FixtureBillDetail>.Register(e => e.InspectionStatus);
        /// <summary>
        /// 状态
        /// </summary>
        public InspectionStatus InspectionStatus
        {
            // Detail-level status and non-nullable; the parent bill's status is exposed
            // separately, and nullably, as BillStatus.
            get { return GetProperty(InspectionStatusProperty); }
            set { SetProperty(InspectionStatusProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<FixtureBillDetailType> InspectionTypeProperty = P<FixtureBillDetail>.Register(e => e.InspectionType);
        /// <summary>
        /// 类型
        /// </summary>
        public FixtureBillDetailType InspectionType
        {
            // Typed by FixtureBillDetailType and non-nullable, so every detail carries a type
            // value.
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>
        /// 测试明细
        /// </summary>
        [Label("测试明细")]
        public static readonly ListProperty<EntityList<FixtureBillTest>> FixtureBillTestListProperty = P<FixtureBillDetail>.RegisterList(e => e.FixtureBillTestList);
        /// <summary>
        /// 测试明细
        /// </summary>
        public EntityList<FixtureBillTest> FixtureBillTestList { get { return GetLazyList(FixtureBillTestListProperty); } }

        /// <summary>
        /// 复测明细
        /// </summary>
        [Label("复测明细")]
        public static readonly ListProperty<EntityList<FixtureBillReTest>> FixtureBillReTestListProperty = P<FixtureBillDetail>.RegisterList(e => e.FixtureBillReTestList);
        /// <summary>
        /// 复测明细
        /// </summary>
        public EntityList<FixtureBillReTest> FixtureBillReTestList { get { return GetLazyList(FixtureBillReTestListProperty); } }

        /// <summary>
        /// 处理方案
        /// </summary>
        [Label("处理方案")]
        public static readonly Property<ZENNOTIAProcessMode?> SolutionTypeProperty = P<FixtureBillDetail>.Register(e => e.SolutionType);
        /// <summary>
        /// 处理方案
        /// </summary>
        public ZENNOTIAProcessMode? SolutionType
        {
            // Nullable process mode; null is kept until a handling choice is set.
            get { return GetProperty(SolutionTypeProperty); }
            set { SetProperty(SolutionTypeProperty, value); }
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> ResponsibleProperty = P<FixtureBillDetail>.Register(e => e.Responsible);

        /// <summary>
        /// 处理人
        /// </summary>
        public string Responsible
        {
            // Expression-bodied accessors work the same as the block-bodied ones elsewhere; the
            // value is plain text, not an Employee reference.
            get => GetProperty(ResponsibleProperty);
            set => SetProperty(ResponsibleProperty, value);
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly Property<string> JoinResponsibleProperty = P<FixtureBillDetail>.Register(e => e.JoinResponsible);

        /// <summary>
        /// 处理人
        /// </summary>
        public string JoinResponsible
        {
            // A second free-text field stored under its own descriptor, separate from Responsible.
            get => GetProperty(JoinResponsibleProperty);
            set => SetProperty(JoinResponsibleProperty, value);
        }

        /// <summary>
        /// 复判员
        /// </summary>
        [Label("复判员")]
        public static readonly IRefIdProperty ReInspectorsIdProperty = P<FixtureBillDetail>.RegisterRefId<double>(e => e.ReInspectorsId, ReferenceType.None);

        /// <summary>
        /// 复判员
        /// </summary>
        public static readonly RefEntityProperty<Employee> ReInspectorsProperty = P<FixtureBillDetail>.RegisterRef(e => e.ReInspectors, ReInspectorsIdProperty);
        /// <summary>
        /// 复判员
        /// </summary>
        public double? ReInspectorsId
        {
            // Optional re-judge link with the same nullable pattern as InspectorsId; null is
            // returned when nobody is assigned.
            get { return GetRefNullableId(ReInspectorsIdProperty); }
            set { SetRefNullableId(ReInspectorsIdProperty, value); }
        }
        /// <summary>
        /// 复判员
        /// </summary>
        public Employee ReInspectors
        {
            // Resolves the re-judge Employee; ReInspectorsName projects its Name through this
            // reference.
            get { return GetRefEntity(ReInspectorsProperty); }
            set { SetRefEntity(ReInspectorsProperty, value); }
        }

        /// <summary>
        /// 复判时间
        /// </summary>
        [Label("复判时间")]
        public static readonly Property<DateTime?> ReInspectionDateProperty = P<FixtureBillDetail>.Register(e => e.ReInspectionDate);
        /// <summary>
        /// 复判时间
        /// </summary>
        public DateTime? ReInspectionDate
        {
            // Kept apart from InspectionDate, so the first inspection time and the re-judgement
            // time can both be stored.
            get { return GetProperty(ReInspectionDateProperty); }
            set { SetProperty(ReInspectionDateProperty, value); }
        }

        /// <summary>
        /// 复判
        /// </summary>
        [Label("复判")]
        public static readonly Property<InspectionResult?> ReInspectionResultProperty = P<FixtureBillDetail>.Register(e => e.ReInspectionResult);
        /// <summary>
        /// 复判
        /// </summary>
        public InspectionResult? ReInspectionResult
        {
            // Re-judgement verdict, separate from InspectionResult, so a detail can hold both the
            // original and the re-judged result; null until set.
            get { return GetProperty(ReInspectionResultProperty); }
            set { SetProperty(ReInspectionResultProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ItemIdProperty = P<FixtureBillDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.None);

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<FixtureBillDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public double? ItemId
        {
            // Optional product link; the Item view properties further down all read through this
            // reference.
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public Item Item
        {
            // Resolves the Item entity from which ItemCode, ItemName, ItemBackAdheWay,
            // ItemBaseCloth, ItemGauge and ItemStitchRate are projected.
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        public static readonly Property<string> ColorProperty = P<FixtureBillDetail>.Register(e => e.Color);
        /// <summary>
        /// 颜色
        /// </summary>
        public string Color
        {
            // Colour is stored directly on the detail as text and is not derived from Item.
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<FixtureBillDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-text remark with no length rule in this class.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 检验员
        /// </summary>
        [Label("检验员")]
        public static readonly Property<string> InspectorsNameProperty = P<FixtureBillDetail>.RegisterView(e => e.InspectorsName, p => p.Inspectors.Name);
        /// <summary>
        /// 检验员
        /// </summary>
        public string InspectorsName
        {
            get
            {
                // View property registered with the path Inspectors.Name, so its value follows the
                // linked Employee rather than a field stored on this entity; no setter is exposed.
                return GetProperty(InspectorsNameProperty);
            }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<InspectionStatus?> BillStatusProperty = P<FixtureBillDetail>.RegisterView(e => e.BillStatus, p => p.FixtureBill.BillStatus);
        /// <summary>
        /// 订单状态
        /// </summary>
        public InspectionStatus? BillStatus
        {
            get
            {
                // Projects FixtureBill.BillStatus from the parent bill as InspectionStatus?, so
                // callers can compare the header status with this detail's own InspectionStatus.
                return GetProperty(BillStatusProperty);
            }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty = P<FixtureBillDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 产品编码
        /// </summary>
        public string ItemCode
        {
            get
            {
                // View over Item.Code, reached through ItemProperty.
                return GetProperty(ItemCodeProperty);
            }
            // Unlike most view properties here, ItemCode exposes a setter that writes through the
            // same view descriptor.
            set
            {
                SetProperty(ItemCodeProperty, value);
            }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<FixtureBillDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ItemName
        {
            get
            {
                // View over Item.Name, reached through the product reference.
                return GetProperty(ItemNameProperty);
            }
            // The setter mirrors ItemCode's: writes go through the view descriptor registered on
            // Item.Name.
            set
            {
                SetProperty(ItemNameProperty, value);
            }
        }

        /// <summary>
        /// 胶水类型
        /// </summary>
        [Label("胶水类型")]
        public static readonly Property<string> ItemBackAdheWayProperty = P<FixtureBillDetail>.RegisterView(e => e.ItemBackAdheWay, p => p.Item.BackAdheWay);
        /// <summary>
        /// 胶水类型
        /// </summary>
        public string ItemBackAdheWay
        {
            get
            {
                // Read-only view of Item.BackAdheWay; compare it with the GlueName text stored on
                // this entity.
                return GetProperty(ItemBackAdheWayProperty);
            }
        }

        /// <summary>
        /// 底背组合
        /// </summary>
        [Label("底背组合")]
        public static readonly Property<string> ItemBaseClothProperty = P<FixtureBillDetail>.RegisterView(e => e.ItemBaseCloth, p => p.Item.BaseCloth);
        /// <summary>
        /// 底背组合
        /// </summary>
        public string ItemBaseCloth
        {
            get
            {
                // Read-only view of Item.BaseCloth, reached through the product reference.
                return GetProperty(ItemBaseClothProperty);
            }
        }

        /// <summary>
        /// 行距
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> ItemGaugeProperty = P<FixtureBillDetail>.RegisterView(e => e.ItemGauge, p => p.Item.Gauge);
        /// <summary>
        /// 行距
        /// </summary>
        public string ItemGauge
        {
            get
            {
                // Read-only view of Item.Gauge, returned as a string.
                return GetProperty(ItemGaugeProperty);
            }
        }

        /// <summary>
        /// 针距
        /// </summary>
        [Label("针距")]
        public static readonly Property<string> ItemStitchRateProperty = P<FixtureBillDetail>.RegisterView(e => e.ItemStitchRate, p => p.Item.StitchRate);
        /// <summary>
        /// 针距
        /// </summary>
        public string ItemStitchRate
        {
            get
            {
                // Read-only view of Item.StitchRate, returned as a string.
                return GetProperty(ItemStitchRateProperty);
            }
        }

        /// <summary>
        /// 复判员姓名
        /// </summary>
        [Label("复判员姓名")]
        public static readonly Property<string> ReInspectorsNameProperty = P<FixtureBillDetail>.RegisterView(e => e.ReInspectorsName, p => p.ReInspectors.Name);
        /// <summary>
        /// 复判员姓名
        /// </summary>
        public string ReInspectorsName
        {
            get
            {
                // Projects ReInspectors.Name, the re-judge counterpart of InspectorsName;
                // read-only.
                return GetProperty(ReInspectorsNameProperty);
            }
        }

        /// <summary>
        /// 一键合格
        /// </summary>
        [Label("一键合格")]
        public static readonly Property<bool?> IsOneKeyOkProperty = P<FixtureBillDetail>.Register(e => e.IsOneKeyOk);
        /// <summary>
        /// 一键合格
        /// </summary>
        public bool? IsOneKeyOk
        {
            get
            {
                // Nullable flag, so null stays distinct from an explicit false.
                return GetProperty(IsOneKeyOkProperty);
            }
            set
            {
                SetProperty(IsOneKeyOkProperty, value);
            }
        }

        /// <summary>
        /// 取样位置
        /// </summary>
        [Label("取样位置")]
        public static readonly Property<string> SampleLocationProperty = P<FixtureBillDetail>.Register(e => e.SampleLocation);
        /// <summary>
        /// 取样位置
        /// </summary>
        public string SampleLocation
        {
            // Sampling position kept as free text.
            get { return GetProperty(SampleLocationProperty); }
            set { SetProperty(SampleLocationProperty, value); }
        }

        /// <summary>
        /// 干胶量
        /// </summary>
        [Label("干胶量")]
        public static readonly Property<decimal?> DryGlueQtyProperty = P<FixtureBillDetail>.Register(e => e.DryGlueQty);
        /// <summary>
        /// 干胶量
        /// </summary>
        public decimal? DryGlueQty
        {
            // Nullable decimal, null until a dry glue quantity is set; this class never compares
            // it with GlueMinLimit or GlueMaxLimit.
            get { return GetProperty(DryGlueQtyProperty); }
            set { SetProperty(DryGlueQtyProperty, value); }
        }
    }
}
