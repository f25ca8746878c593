/*
 * Adds query and display fields to the patrol inspection bill through managed property
 * registrations. Each static property object is created once for the type, and its instance
 * property reads and writes through GetProperty/SetProperty or the reference getters, not through
 * a field of its own. One reference pairs a nullable id with an entity bound to that id. View
 * properties take their value along a path through related entities such as WorkShop.Name or
 * ProductionNote.No. The rest are plain registered values that other code fills, and two read-only
 * properties turn missing numbers into zero.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.LawnDebugNotices;

namespace CYVIVO.PQC.PatrolInspBills
{
  /// <summary>
  /// 巡检查询显示用的字段
  /// </summary>
  public partial class PatrolInspBill
  {
    /// <summary>
    /// 异常调试通知单
    /// </summary>
    [Label("异常调试通知单")]
    public static readonly IRefIdProperty LawnDebugNoticeIdProperty = P<PatrolInspBill>.RegisterRefId(e => e.LawnDebugNoticeId, ReferenceType.Normal);
    /// <summary>
    /// The id is a nullable double, so null means no notice is linked. It is stored only through
    /// the reference id property registered above.
    /// </summary>
    public double? LawnDebugNoticeId
    {
      get { return (double?)GetRefNullableId(LawnDebugNoticeIdProperty); }
      set { SetRefNullableId(LawnDebugNoticeIdProperty, value); }
    }
    /// <summary>
    /// The entity property is registered against LawnDebugNoticeIdProperty, so the notice and its
    /// id describe one and the same reference.
    /// </summary>
    public static readonly RefEntityProperty<LawnDebugNotice> LawnDebugNoticeProperty = P<PatrolInspBill>.RegisterRef(e => e.LawnDebugNotice, LawnDebugNoticeIdProperty);
    public LawnDebugNotice LawnDebugNotice
    {
      // Reading the entity goes through the reference property that is tied to LawnDebugNoticeId.
      get { return GetRefEntity(LawnDebugNoticeProperty); }
      set { SetRefEntity(LawnDebugNoticeProperty, value); }
    }

    /// <summary>
    /// 车间
    /// </summary>
    [Label("车间")]
    public static readonly Property<string> WorkShopNameProperty = P<PatrolInspBill>.RegisterView(e => e.WorkShopName, p => p.WorkShop.Name);
    /// <summary>
    /// This is a view property over WorkShop.Name, so its value comes through the bill's WorkShop
    /// reference rather than being entered on the bill.
    /// </summary>
    public string WorkShopName
    {
      // The accessors pass the static property object, so the value sits in the entity's managed
      // property store, where anything reading through WorkShopNameProperty sees it.
      get { return GetProperty(WorkShopNameProperty); }
      set { SetProperty(WorkShopNameProperty, value); }
    }

    /// <summary>
    /// 工厂
    /// </summary>
    [Label("工厂")]
    public static readonly Property<string> FactoryNameProperty = P<PatrolInspBill>.RegisterView(e => e.FactoryName, p => p.Factory.Name);
    /// <summary>
    /// This is a view over Factory.Name, reached through the bill's Factory reference.
    /// </summary>
    public string FactoryName
    {
      get { return GetProperty(FactoryNameProperty); }
      set { SetProperty(FactoryNameProperty, value); }
    }

    /// <summary>
    /// 班组
    /// </summary>
    [Label("班组")]
    public static readonly Property<string> WorkGroupNameProperty = P<PatrolInspBill>.RegisterView(e => e.WorkGroupName, p => p.WorkGroup.Name);
    /// <summary>
    /// This is a view over WorkGroup.Name, reached through the bill's WorkGroup reference.
    /// </summary>
    public string WorkGroupName
    {
      get { return GetProperty(WorkGroupNameProperty); }
      set { SetProperty(WorkGroupNameProperty, value); }
    }

    /// <summary>
    /// 生产通知单号
    /// </summary>
    [Label("生产通知单号")]
    public static readonly Property<string> ProductionNoteNoProperty = P<PatrolInspBill>.RegisterView(e => e.ProductionNoteNo, p => p.ProductionNote.No);
    /// <summary>
    /// This view and the three after it all follow the single ProductionNote reference, so each one
    /// depends on which production note the bill points to.
    /// </summary>
    public string ProductionNoteNo
    {
      get { return GetProperty(ProductionNoteNoProperty); }
      set { SetProperty(ProductionNoteNoProperty, value); }
    }

    /// <summary>
    /// 合同号
    /// </summary>
    [Label("合同号")]
    public static readonly Property<string> ContractNoProperty = P<PatrolInspBill>.RegisterView(e => e.ContractNo, p => p.ProductionNote.ContractNo);
    /// <summary>
    /// The contract number is read from the production note, not kept on the bill.
    /// </summary>
    public string ContractNo
    {
      get { return GetProperty(ContractNoProperty); }
      set { SetProperty(ContractNoProperty, value); }
    }

    /// <summary>
    /// 产品编码
    /// </summary>
    [Label("产品编码")]
    public static readonly Property<string> ProductCodeProperty = P<PatrolInspBill>.RegisterView(e => e.ProductCode, p => p.ProductionNote.ProductCode);
    /// <summary>
    /// The product code is read from the production note, not from the bill's own item.
    /// </summary>
    public string ProductCode
    {
      get { return GetProperty(ProductCodeProperty); }
      set { SetProperty(ProductCodeProperty, value); }
    }

    /// <summary>
    /// 产品名称
    /// </summary>
    [Label("产品名称")]
    public static readonly Property<string> ProductNameProperty = P<PatrolInspBill>.RegisterView(e => e.ProductName, p => p.ProductionNote.ProductName);
    /// <summary>
    /// The product name is read from the production note, like the code above.
    /// </summary>
    public string ProductName
    {
      get { return GetProperty(ProductNameProperty); }
      set { SetProperty(ProductNameProperty, value); }
    }

    /// <summary>
    /// 客户名称
    /// </summary>
    [Label("客户名称")]
    public static readonly Property<string> CustomerNameProperty = P<PatrolInspBill>.Register(e => e.CustomerName);
    /// <summary>
    /// Unlike the production note views above, this is a plain registered property with no path, so
    /// nothing here derives the customer name. It holds whatever value is set on it.
    /// </summary>
    public string CustomerName
    {
      get { return GetProperty(CustomerNameProperty); }
      set { SetProperty(CustomerNameProperty, value); }
    }

    /// <summary>
    /// 卷号
    /// </summary>
    [Label("卷号")]
    public static readonly Property<string> VolumeNoProperty = P<PatrolInspBill>.Register(e => e.VolumeNo);
    /// <summary>
    /// The roll number is kept as a plain string, so it sorts and compares as text, not as a
    /// number.
    /// </summary>
    public string VolumeNo
    {
      get { return GetProperty(VolumeNoProperty); }
      set { SetProperty(VolumeNoProperty, value); }
    }

    /// <summary>
    /// 包装标签
    /// </summary>
    [Label("包装标签")]
    public static readonly Property<string> PackingLabelSnProperty = P<PatrolInspBill>.Register(e => e.PackingLabelSn);
    /// <summary>
    /// The packing label serial is a plain string with no link to a label entity.
    /// </summary>
    public string PackingLabelSn
    {
      get { return GetProperty(PackingLabelSnProperty); }
      set { SetProperty(PackingLabelSnProperty, value); }
    }

    /// <summary>
    /// 单丝批次
    /// </summary>
    [Label("单丝批次")]
    public static readonly Property<string> SingleSilkBatchProperty = P<PatrolInspBill>.Register(e => e.SingleSilkBatch);
    /// <summary>
    /// Monofilament and curled-filament data each have their own batch and colour-batch fields, all
    /// plain strings that are set independently.
    /// </summary>
    public string SingleSilkBatch
    {
      get { return GetProperty(SingleSilkBatchProperty); }
      set { SetProperty(SingleSilkBatchProperty, value); }
    }

    /// <summary>
    /// 单丝色母批次
    /// </summary>
    [Label("单丝色母批次")]
    public static readonly Property<string> SilkColorBatchProperty = P<PatrolInspBill>.Register(e => e.SilkColorBatch);
    public string SilkColorBatch
    {
      get { return GetProperty(SilkColorBatchProperty); }
      set { SetProperty(SilkColorBatchProperty, value); }
    }

    /// <summary>
    /// 曲丝批次
    /// </summary>
    [Label("曲丝批次")]
    public static readonly Property<string> CurveSilkBatchProperty = P<PatrolInspBill>.Register(e => e.CurveSilkBatch);
    /// <summary>
    /// The curled-filament batch is separate from the monofilament batch above.
    /// </summary>
    public string CurveSilkBatch
    {
      get { return GetProperty(CurveSilkBatchProperty); }
      set { SetProperty(CurveSilkBatchProperty, value); }
    }

    /// <summary>
    /// 曲丝色母批次
    /// </summary>
    [Label("曲丝色母批次")]
    public static readonly Property<string> CurveColorBatchProperty = P<PatrolInspBill>.Register(e => e.CurveColorBatch);
    public string CurveColorBatch
    {
      get { return GetProperty(CurveColorBatchProperty); }
      set { SetProperty(CurveColorBatchProperty, value); }
    }

    /// <summary>
    /// 分卷出次
    /// </summary>
    [Label("分卷出次")]
    public static readonly Property<string> SplitVolumeSortieProperty = P<PatrolInspBill>.Register(e => e.SplitVolumeSortie);
    /// <summary>
    /// The split-roll run value is a string, so no arithmetic can be done on it directly.
    /// </summary>
    public string SplitVolumeSortie
    {
      get { return GetProperty(SplitVolumeSortieProperty); }
      set { SetProperty(SplitVolumeSortieProperty, value); }
    }

    /// <summary>
    /// 单丝机台
    /// </summary>
    [Label("单丝机台")]
    public static readonly Property<string> SilkMachineCodeProperty = P<PatrolInspBill>.Register(e => e.SilkMachineCode);
    /// <summary>
    /// Machines are held as code strings, not as references, so a changed code is not followed
    /// here.
    /// </summary>
    public string SilkMachineCode
    {
      get { return GetProperty(SilkMachineCodeProperty); }
      set { SetProperty(SilkMachineCodeProperty, value); }
    }

    /// <summary>
    /// 曲丝机台
    /// </summary>
    [Label("曲丝机台")]
    public static readonly Property<string> CurveMachineCodeProperty = P<PatrolInspBill>.Register(e => e.CurveMachineCode);
    public string CurveMachineCode
    {
      get { return GetProperty(CurveMachineCodeProperty); }
      set { SetProperty(CurveMachineCodeProperty, value); }
    }

    /// <summary>
    /// 色母批次
    /// </summary>
    [Label("色母批次")]
    public static readonly Property<string> ColorMasterBatchProperty = P<PatrolInspBill>.Register(e => e.ColorMasterBatch);
    /// <summary>
    /// The colour masterbatch batch and the colour masterbatch itself are two separate plain
    /// strings.
    /// </summary>
    public string ColorMasterBatch
    {
      get { return GetProperty(ColorMasterBatchProperty); }
      set { SetProperty(ColorMasterBatchProperty, value); }
    }

    /// <summary>
    /// 色母
    /// </summary>
    [Label("色母")]
    public static readonly Property<string> ColorMotherProperty = P<PatrolInspBill>.Register(e => e.ColorMother);
    public string ColorMother
    {
      get { return GetProperty(ColorMotherProperty); }
      set { SetProperty(ColorMotherProperty, value); }
    }

    /// <summary>
    /// 缺陷代码
    /// </summary>
    [Label("缺陷代码")]
    public static readonly Property<string> DefectCodesProperty = P<PatrolInspBill>.Register(e => e.DefectCodes);
    /// <summary>
    /// The defect codes are held as one string, not as a list of references.
    /// </summary>
    public string DefectCodes
    {
      get { return GetProperty(DefectCodesProperty); }
      set { SetProperty(DefectCodesProperty, value); }
    }

    /// <summary>
    /// 缺陷描述
    /// </summary>
    [Label("缺陷描述")]
    public static readonly Property<string> DefectDescriptionProperty = P<PatrolInspBill>.Register(e => e.DefectDescription);
    public string DefectDescription
    {
      get { return GetProperty(DefectDescriptionProperty); }
      set { SetProperty(DefectDescriptionProperty, value); }
    }

    /// <summary>
    /// 缺陷代码
    /// </summary>
    [Label("缺陷代码")]
    public static readonly Property<string> JoinDefectCodesProperty = P<PatrolInspBill>.Register(e => e.JoinDefectCodes);
    /// <summary>
    /// This shares its label with DefectCodes, so the two are told apart by property name, not by
    /// label text.
    /// </summary>
    public string JoinDefectCodes
    {
      get { return GetProperty(JoinDefectCodesProperty); }
      set { SetProperty(JoinDefectCodesProperty, value); }
    }

    /// <summary>
    /// 缺陷描述
    /// </summary>
    [Label("缺陷描述")]
    public static readonly Property<string> JoinDisplayDefectDescProperty = P<PatrolInspBill>.Register(e => e.JoinDisplayDefectDesc);
    /// <summary>
    /// This likewise shares its label with DefectDescription.
    /// </summary>
    public string JoinDisplayDefectDesc
    {
      get { return GetProperty(JoinDisplayDefectDescProperty); }
      set { SetProperty(JoinDisplayDefectDescProperty, value); }
    }

    /// <summary>
    /// 缺陷类别
    /// </summary>
    [Label("缺陷类别")]
    public static readonly Property<string> JoinCategoryDescProperty = P<PatrolInspBill>.Register(e => e.JoinCategoryDesc);
    /// <summary>
    /// The defect category text is one plain string.
    /// </summary>
    public string JoinCategoryDesc
    {
      get { return GetProperty(JoinCategoryDescProperty); }
      set { SetProperty(JoinCategoryDescProperty, value); }
    }

    /// <summary>
    /// 新批次
    /// </summary>
    [Label("新批次")]
    public static readonly Property<bool?> NewBatchProperty = P<PatrolInspBill>.Register(e => e.NewBatch);
    /// <summary>
    /// This is nullable, so null (not set) is kept apart from false.
    /// </summary>
    public bool? NewBatch
    {
      get { return GetProperty(NewBatchProperty); }
      set { SetProperty(NewBatchProperty, value); }
    }

    /// <summary>
    /// 是否放行
    /// </summary>
    [Label("是否放行")]
    public static readonly Property<bool?> IsReleaseProperty = P<PatrolInspBill>.Register(e => e.IsRelease);
    /// <summary>
    /// This is nullable in the same way: null, true and false are three distinct states.
    /// </summary>
    public bool? IsRelease
    {
      get { return GetProperty(IsReleaseProperty); }
      set { SetProperty(IsReleaseProperty, value); }
    }

    /// <summary>
    /// 工序名称
    /// </summary>
    [Label("工序名称")]
    public static readonly Property<string> NewProcessNameProperty = P<PatrolInspBill>.Register(e => e.NewProcessName);
    /// <summary>
    /// The process name is held as text on the bill, not looked up through a process reference.
    /// </summary>
    public string NewProcessName
    {
      get { return GetProperty(NewProcessNameProperty); }
      set { SetProperty(NewProcessNameProperty, value); }
    }

    /// <summary>
    /// 计划数量
    /// </summary>
    [Label("计划数量")]
    public static readonly Property<decimal?> OrderPlanQtyProperty = P<PatrolInspBill>.Register(e => e.OrderPlanQty);
    /// <summary>
    /// This is nullable, so a missing plan quantity stays null instead of reading as 0.
    /// </summary>
    public decimal? OrderPlanQty
    {
      get { return GetProperty(OrderPlanQtyProperty); }
      set { SetProperty(OrderPlanQtyProperty, value); }
    }

    /// <summary>
    /// 计划面积
    /// </summary>
    [Label("计划面积")]
    public static readonly Property<decimal?> OrderPlanAreaProperty = P<PatrolInspBill>.Register(e => e.OrderPlanArea);
    /// <summary>
    /// The planned area is nullable in the same way as the quantity.
    /// </summary>
    public decimal? OrderPlanArea
    {
      get { return GetProperty(OrderPlanAreaProperty); }
      set { SetProperty(OrderPlanAreaProperty, value); }
    }

    /// <summary>
    /// 生产用料计划
    /// </summary>
    [Label("生产用料计划")]
    public static readonly Property<string> ProductionUsagePlanCodeProperty = P<PatrolInspBill>.Register(e => e.ProductionUsagePlanCode);
    /// <summary>
    /// The usage plan is held by its code string, not by a reference.
    /// </summary>
    public string ProductionUsagePlanCode
    {
      get { return GetProperty(ProductionUsagePlanCodeProperty); }
      set { SetProperty(ProductionUsagePlanCodeProperty, value); }
    }

    /// <summary>
    /// 工单草丝名称
    /// </summary>
    [Label("工单草丝名称")]
    public static readonly Property<string> WoSilkNameProperty = P<PatrolInspBill>.Register(e => e.WoSilkName);
    /// <summary>
    /// The filament name from the work order is a plain string copy.
    /// </summary>
    public string WoSilkName
    {
      get { return GetProperty(WoSilkNameProperty); }
      set { SetProperty(WoSilkNameProperty, value); }
    }

    /// <summary>
    /// 工单号
    /// </summary>
    [Label("工单号")]
    public static readonly Property<string> WorkOrderNoNewProperty = P<PatrolInspBill>.Register(e => e.WorkOrderNoNew);
    /// <summary>
    /// The work order number is a plain string, with no reference to a work order entity.
    /// </summary>
    public string WorkOrderNoNew
    {
      get { return GetProperty(WorkOrderNoNewProperty); }
      set { SetProperty(WorkOrderNoNewProperty, value); }
    }

    /// <summary>
    /// 来源类型
    /// </summary>
    [Label("来源类型")]
    public static readonly Property<SourceType?> SourceTypeProperty = P<PatrolInspBill>.Register(e => e.SourceType);
    /// <summary>
    /// The source type is a nullable enum, so null means no source type has been set.
    /// </summary>
    public SourceType? SourceType
    {
      get { return GetProperty(SourceTypeProperty); }
      set { SetProperty(SourceTypeProperty, value); }
    }

    /// <summary>
    /// 卷长（显示用，未填为0）
    /// </summary>
    public decimal VolumeLongView
    {
      // Null becomes 0 for display: a VolumeLong of null shows 0, and 12.5 shows 12.5. It is
      // read-only and not registered, so it is worked out on each read.
      get { return VolumeLong ?? 0; }
    }

    /// <summary>
    /// 幅宽（显示用，未填为0）
    /// </summary>
    public decimal WidthView
    {
      // The width is handled the same way: a null Width displays as 0.
      get { return Width ?? 0; }
    }
  }
}
