/*
 * Defines the patrol inspection bill as a root entity on top of BillBase. Every field is
 * registered as a managed property, and its getter and setter go through GetProperty/SetProperty
 * or the reference-id helpers. The bill owns four lazily loaded child lists, references factory,
 * workshop, line, work group and production note, and carries a block of roll-level values. Class
 * attributes link it to PatrolInspBillCriteria for queries, to PatrolInspBillPrintable for
 * printing, and to FactoryId-based data authorization. PatrolInspBillConfig replaces the base
 * required rules for item and inspection mode, and maps the entity onto PQC_PATROL_INSP_BILL with
 * the two JoinDisplay properties left out.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Prints;
using CYVIVO.Core;
using CYVIVO.Core.Inspections;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PQC;
using CYVIVO.PQC.Configs;
using CYVIVO.QMS.Common;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.PQC.PatrolInspBills
{
  /// <summary>
  /// 巡检
  /// </summary>
  [Serializable]
  [RootEntity]
  [ConditionQueryType(typeof(PatrolInspBillCriteria))]
  [BillPrintable(typeof(PatrolInspBillPrintable))]
  [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
  [EntityWithConfig(typeof(PatrolInspValueConfig))]
  [EntityDataAuth(typeof(Resources.Employees.EmployeeEnterprise), "FactoryId", true)]
  [Label("巡检")]
  [DisplayMember("No")]
  public partial class PatrolInspBill : BillBase
  {
    /// <summary>
    /// A new bill starts tagged as a patrol inspection, so code that creates one does not have to
    /// set InspectionType; ConfigMeta still makes the column itself optional.
    /// </summary>
    public PatrolInspBill()
    {
      InspectionType = InspectionType.PatrolInspection;
    }

    /// <summary>
    /// 附件清单
    /// </summary>
    [Label("附件清单")]
    public static readonly ListProperty<EntityList<PatrolInspBillAttachment>> AttachmentListProperty = P<PatrolInspBill>.RegisterList(e => e.AttachmentList);
    /// <summary>
    /// GetLazyList loads the attachment rows on first access; they are PatrolInspBillAttachment
    /// children, whose config marks them with the "PatrolInspBill" discriminator.
    /// </summary>
    public EntityList<PatrolInspBillAttachment> AttachmentList { get { return GetLazyList(AttachmentListProperty); } }

    /// <summary>
    /// 工单
    /// </summary>
    [Label("工单")]
    [MaxLength(2000)]
    [Required]
    public static readonly Property<string> WorkOrderNoProperty = P<PatrolInspBill>.Register(e => e.WorkOrderNo);
    /// <summary>
    /// 工单
    /// </summary>
    public string WorkOrderNo { get { return GetProperty(WorkOrderNoProperty); } set { SetProperty(WorkOrderNoProperty, value); } }


    /// <summary>
    /// PatrolInspBillConfig excludes this property from column mapping, so whatever is assigned
    /// here lives only on the loaded object and is neither saved nor read back.
    /// </summary>
    [Label("工单")]
    public static readonly Property<string> JoinDisplayWorkOrderProperty = P<PatrolInspBill>.Register(e => e.JoinDisplayWorkOrder);
    /// <summary>
    /// 工单
    /// </summary>
    public string JoinDisplayWorkOrder { get { return GetProperty(JoinDisplayWorkOrderProperty); } set { SetProperty(JoinDisplayWorkOrderProperty, value); } }
    /// <summary>
    /// 工厂
    /// </summary>
    [Label("工厂")]
    [Required]
    public static readonly IRefIdProperty FactoryIdProperty = P<PatrolInspBill>.RegisterRefId(e => e.FactoryId);
    /// <summary>
    /// 工厂
    /// </summary>
    public double? FactoryId { get { return GetRefNullableId(FactoryIdProperty); } set { SetRefNullableId(FactoryIdProperty, value); } }

    /// <summary>
    /// 工厂
    /// </summary>
    public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> FactoryProperty = P<PatrolInspBill>.RegisterRef(e => e.Factory, FactoryIdProperty);
    /// <summary>
    /// 工厂
    /// </summary>
    public CYVIVO.Resources.Enterprises.Enterprise Factory { get { return GetRefEntity(FactoryProperty); } set { SetRefEntity(FactoryProperty, value); } }
    /// <summary>
    /// 车间
    /// </summary>
    [Label("车间")]
    [Required]
    public static readonly IRefIdProperty WorkShopIdProperty = P<PatrolInspBill>.RegisterRefId(e => e.WorkShopId);
    /// <summary>
    /// 车间
    /// </summary>
    public double? WorkShopId { get { return GetRefNullableId(WorkShopIdProperty); } set { SetRefNullableId(WorkShopIdProperty, value); } }

    /// <summary>
    /// 车间
    /// </summary>
    public static readonly RefEntityProperty<CYVIVO.QMS.Resources.WorkShop> WorkShopProperty = P<PatrolInspBill>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
    /// <summary>
    /// 车间
    /// </summary>
    public CYVIVO.QMS.Resources.WorkShop WorkShop { get { return GetRefEntity(WorkShopProperty); } set { SetRefEntity(WorkShopProperty, value); } }
    /// <summary>
    /// 产线
    /// </summary>
    [Label("产线")]
    [Required]
    public static readonly IRefIdProperty LineIdProperty = P<PatrolInspBill>.RegisterRefId(e => e.LineId);
    /// <summary>
    /// 产线
    /// </summary>
    public double? LineId { get { return GetRefNullableId(LineIdProperty); } set { SetRefNullableId(LineIdProperty, value); } }

    /// <summary>
    /// 产线
    /// </summary>
    public static readonly RefEntityProperty<CYVIVO.Resources.WipResources.WipResource> LineProperty = P<PatrolInspBill>.RegisterRef(e => e.Line, LineIdProperty);
    /// <summary>
    /// 产线
    /// </summary>
    public CYVIVO.Resources.WipResources.WipResource Line { get { return GetRefEntity(LineProperty); } set { SetRefEntity(LineProperty, value); } }
    /// <summary>
    /// 单据明细
    /// </summary>
    [Label("单据明细")]
    public static readonly ListProperty<EntityList<PatrolInspBillDetail>> DetailListProperty = P<PatrolInspBill>.RegisterList(e => e.DetailList);
    /// <summary>
    /// 单据明细
    /// </summary>
    public EntityList<PatrolInspBillDetail> DetailList { get { return GetLazyList(DetailListProperty); } }



    /// <summary>
    /// 工序
    /// </summary>
    [Label("工序")]
    [MaxLength(2000)]
    public static readonly Property<string> ProcessProperty = P<PatrolInspBill>.Register(e => e.Process);
    /// <summary>
    /// 工序
    /// </summary>
    public string Process { get { return GetProperty(ProcessProperty); } set { SetProperty(ProcessProperty, value); } }

    /// <summary>
    /// 工序
    /// </summary>
    [Label("工序")]
    public static readonly Property<string> JoinDisplayProcessNameProperty = P<PatrolInspBill>.Register(e => e.JoinDisplayProcessName);
    /// <summary>
    /// 工序
    /// </summary>
    public string JoinDisplayProcessName { get { return GetProperty(JoinDisplayProcessNameProperty); } set { SetProperty(JoinDisplayProcessNameProperty, value); } }
    /// <summary>
    /// WoNoList
    /// </summary>
    public static readonly ListProperty<EntityList<WoNoInPatrolInspBill>> WoNoListProperty = P<PatrolInspBill>.RegisterList(e => e.WoNoList);
    /// <summary>
    /// WoNoList
    /// </summary>
    public EntityList<WoNoInPatrolInspBill> WoNoList { get { return GetLazyList(WoNoListProperty); } }
    /// <summary>
    /// ProcessList
    /// </summary>
    public static readonly ListProperty<EntityList<ProcessInPatrolInspBill>> ProcessListProperty = P<PatrolInspBill>.RegisterList(e => e.ProcessList);
    /// <summary>
    /// ProcessList
    /// </summary>
    public EntityList<ProcessInPatrolInspBill> ProcessList { get { return GetLazyList(ProcessListProperty); } }

    /// <summary>
    /// Always reports 0 to any BillBase logic that reads ContextSourceId, whatever the bill holds.
    /// </summary>
    public override double ContextSourceId
    {
      get { return default(double); }
    }

    /// <summary>
    /// Hands DetailList to BillBase code that works on an untyped EntityList. Reading BillDetails
    /// therefore goes through the same GetLazyList call and returns the same PatrolInspBillDetail
    /// rows.
    /// </summary>
    public override EntityList BillDetails
    {
      get
      {
        return DetailList;
      }
    }

    /// <summary>
    /// 班组
    /// </summary>
    [Label("班组")]
    [Required]
    public static readonly IRefIdProperty WorkGroupIdProperty = P<PatrolInspBill>.RegisterRefId(e => e.WorkGroupId);
    /// <summary>
    /// 班组
    /// </summary>
    public double? WorkGroupId { get { return GetRefNullableId(WorkGroupIdProperty); } set { SetRefNullableId(WorkGroupIdProperty, value); } }

    /// <summary>
    /// 班组
    /// </summary>
    public static readonly RefEntityProperty<Resources.Employees.WorkGroup> WorkGroupProperty = P<PatrolInspBill>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
    /// <summary>
    /// 班组
    /// </summary>
    public Resources.Employees.WorkGroup WorkGroup { get { return GetRefEntity(WorkGroupProperty); } set { SetRefEntity(WorkGroupProperty, value); } }
    /// <summary>
    /// 产线名称
    /// </summary>
    [Label("产线")]
    public static readonly Property<string> LineNameProperty = P<PatrolInspBill>.RegisterView(e => e.LineName, p => p.Line.Name);
    /// <summary>
    /// 产线
    /// </summary>
    public string LineName { get { return GetProperty(LineNameProperty); } }

    /// <summary>
    /// 检验方式名称
    /// </summary>
    [Label("检验方式")]
    public static readonly Property<string> InspectionModeNameProperty = P<PatrolInspBill>.RegisterView(e => e.InspectionModeName, p => p.InspectionMode.Name);
    /// <summary>
    /// 检验方式名称
    /// </summary>
    public string InspectionModeName { get { return GetProperty(InspectionModeNameProperty); } }

    #region 卷份巡检信息（背胶、拔脱力巡检写入）

    /// <summary>
    /// 生产通知单
    /// </summary>
    [Label("生产通知单")]
    public static readonly IRefIdProperty ProductionNoteIdProperty = P<PatrolInspBill>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Normal);
    /// <summary>
    /// Registered with ReferenceType.Normal, while the other reference ids in this class use the
    /// overload without a reference type.
    /// </summary>
    public double? ProductionNoteId
    {
      get { return (double?)GetRefNullableId(ProductionNoteIdProperty); }
      set { SetRefNullableId(ProductionNoteIdProperty, value); }
    }
    /// <summary>
    /// Resolved from ProductionNoteIdProperty, so it yields the note that the id above points to.
    /// </summary>
    public static readonly RefEntityProperty<CYVIVO.MES.ProductionNotes.ProductionNote> ProductionNoteProperty = P<PatrolInspBill>.RegisterRef(e => e.ProductionNote, ProductionNoteIdProperty);
    /// <summary>
    /// 生产通知单
    /// </summary>
    public CYVIVO.MES.ProductionNotes.ProductionNote ProductionNote
    {
      get { return GetRefEntity(ProductionNoteProperty); }
      set { SetRefEntity(ProductionNoteProperty, value); }
    }

    /// <summary>
    /// 是否已报工
    /// </summary>
    [Label("是否已报工")]
    public static readonly Property<bool> IsReportProperty = P<PatrolInspBill>.Register(e => e.IsReport);
    /// <summary>
    /// Non-nullable, so a bill that never had this set reads false rather than null.
    /// </summary>
    public bool IsReport
    {
      get { return GetProperty(IsReportProperty); }
      set { SetProperty(IsReportProperty, value); }
    }

    /// <summary>
    /// 草丝克重
    /// </summary>
    [Label("草丝克重")]
    public static readonly Property<decimal> SilkWeightProperty = P<PatrolInspBill>.Register(e => e.SilkWeight);
    /// <summary>
    /// The only non-nullable decimal in this region, so an unset weight reads as 0 rather than
    /// null.
    /// </summary>
    public decimal SilkWeight
    {
      get { return GetProperty(SilkWeightProperty); }
      set { SetProperty(SilkWeightProperty, value); }
    }

    /// <summary>
    /// 草丝放耗
    /// </summary>
    [Label("草丝放耗")]
    public static readonly Property<string> SilkCostProperty = P<PatrolInspBill>.Register(e => e.SilkCost);
    /// <summary>
    /// Kept as a string, not a decimal like SilkWeight, so no numeric type constrains what is
    /// stored.
    /// </summary>
    public string SilkCost
    {
      get { return GetProperty(SilkCostProperty); }
      set { SetProperty(SilkCostProperty, value); }
    }

    /// <summary>
    /// 工单状态
    /// </summary>
    [Label("工单状态")]
    public static readonly Property<CYVIVO.PQC.PatrolInspBills.Base.OrderStateEnum?> OrderStateProperty = P<PatrolInspBill>.Register(e => e.OrderState);
    /// <summary>
    /// Nullable enum from PatrolInspBills.Base; it stays null until a state is assigned.
    /// </summary>
    public CYVIVO.PQC.PatrolInspBills.Base.OrderStateEnum? OrderState
    {
      get { return GetProperty(OrderStateProperty); }
      set { SetProperty(OrderStateProperty, value); }
    }

    /// <summary>
    /// 工单完成数量
    /// </summary>
    [Label("工单完成数量")]
    public static readonly Property<decimal?> OrderFinishQtyProperty = P<PatrolInspBill>.Register(e => e.OrderFinishQty);
    /// <summary>
    /// Nullable like OrderFinishArea, so a recorded zero and a missing quantity remain
    /// distinguishable.
    /// </summary>
    public decimal? OrderFinishQty
    {
      get { return GetProperty(OrderFinishQtyProperty); }
      set { SetProperty(OrderFinishQtyProperty, value); }
    }

    /// <summary>
    /// 工单完成面积
    /// </summary>
    [Label("工单完成面积")]
    public static readonly Property<decimal?> OrderFinishAreaProperty = P<PatrolInspBill>.Register(e => e.OrderFinishArea);
    public decimal? OrderFinishArea
    {
      get { return GetProperty(OrderFinishAreaProperty); }
      set { SetProperty(OrderFinishAreaProperty, value); }
    }

    /// <summary>
    /// 工序Id
    /// </summary>
    [Label("工序Id")]
    public static readonly Property<double?> NewProcessIdProperty = P<PatrolInspBill>.Register(e => e.NewProcessId);
    /// <summary>
    /// A plain double? value, not a registered reference, so there is no navigation property for it
    /// and it is mapped as an ordinary column.
    /// </summary>
    public double? NewProcessId
    {
      get { return GetProperty(NewProcessIdProperty); }
      set { SetProperty(NewProcessIdProperty, value); }
    }

    /// <summary>
    /// 条码数量
    /// </summary>
    [Label("条码数量")]
    public static readonly Property<decimal?> LabelQtyProperty = P<PatrolInspBill>.Register(e => e.LabelQty);
    public decimal? LabelQty
    {
      get { return GetProperty(LabelQtyProperty); }
      set { SetProperty(LabelQtyProperty, value); }
    }

    /// <summary>
    /// 是否抽送客户
    /// </summary>
    [Label("是否抽送客户")]
    public static readonly Property<bool?> IsCustomerBillProperty = P<PatrolInspBill>.Register(e => e.IsCustomerBill);
    /// <summary>
    /// Three-state: null when never set, otherwise true or false.
    /// </summary>
    public bool? IsCustomerBill
    {
      get { return GetProperty(IsCustomerBillProperty); }
      set { SetProperty(IsCustomerBillProperty, value); }
    }

    /// <summary>
    /// 分卷号
    /// </summary>
    [Label("分卷号")]
    public static readonly Property<string> VolumeNoSortieProperty = P<PatrolInspBill>.Register(e => e.VolumeNoSortie);
    public string VolumeNoSortie
    {
      get { return GetProperty(VolumeNoSortieProperty); }
      set { SetProperty(VolumeNoSortieProperty, value); }
    }

    /// <summary>
    /// 班次
    /// </summary>
    [Label("班次")]
    public static readonly Property<CYVIVO.ZENNOTIA.BaseData.Enums.WorkShift?> ShiftProperty = P<PatrolInspBill>.Register(e => e.Shift);
    /// <summary>
    /// Nullable enum from ZENNOTIA.BaseData; null until a shift is chosen.
    /// </summary>
    public CYVIVO.ZENNOTIA.BaseData.Enums.WorkShift? Shift
    {
      get { return GetProperty(ShiftProperty); }
      set { SetProperty(ShiftProperty, value); }
    }

    /// <summary>
    /// 背胶巡检明细Id
    /// </summary>
    [Label("背胶巡检明细Id")]
    public static readonly Property<double?> GlueDetailIdProperty = P<PatrolInspBill>.Register(e => e.GlueDetailId);
    /// <summary>
    /// Like NewProcessId, a plain id value with no navigation property.
    /// </summary>
    public double? GlueDetailId
    {
      get { return GetProperty(GlueDetailIdProperty); }
      set { SetProperty(GlueDetailIdProperty, value); }
    }

    /// <summary>
    /// 底背组合系数
    /// </summary>
    [Label("底背组合系数")]
    public static readonly Property<decimal?> CoefProperty = P<PatrolInspBill>.Register(e => e.Coef);
    public decimal? Coef
    {
      get { return GetProperty(CoefProperty); }
      set { SetProperty(CoefProperty, value); }
    }

    /// <summary>
    /// 幅宽
    /// </summary>
    [Label("幅宽")]
    public static readonly Property<decimal?> WidthProperty = P<PatrolInspBill>.Register(e => e.Width);
    public decimal? Width
    {
      get { return GetProperty(WidthProperty); }
      set { SetProperty(WidthProperty, value); }
    }

    /// <summary>
    /// 卷长
    /// </summary>
    [Label("卷长")]
    public static readonly Property<decimal?> VolumeLongProperty = P<PatrolInspBill>.Register(e => e.VolumeLong);
    public decimal? VolumeLong
    {
      get { return GetProperty(VolumeLongProperty); }
      set { SetProperty(VolumeLongProperty, value); }
    }

    /// <summary>
    /// 卷Id
    /// </summary>
    [Label("卷Id")]
    public static readonly Property<double?> VolumeIdProperty = P<PatrolInspBill>.Register(e => e.VolumeId);
    /// <summary>
    /// Another plain id value, stored as is, with no reference registration.
    /// </summary>
    public double? VolumeId
    {
      get { return GetProperty(VolumeIdProperty); }
      set { SetProperty(VolumeIdProperty, value); }
    }

    /// <summary>
    /// 理论纱耗
    /// </summary>
    [Label("理论纱耗")]
    public static readonly Property<string> TheoryYarnCostProperty = P<PatrolInspBill>.Register(e => e.TheoryYarnCost);
    /// <summary>
    /// Free text like SilkCost, not a numeric field.
    /// </summary>
    public string TheoryYarnCost
    {
      get { return GetProperty(TheoryYarnCostProperty); }
      set { SetProperty(TheoryYarnCostProperty, value); }
    }

    /// <summary>
    /// 取样位置
    /// </summary>
    [Label("取样位置")]
    public static readonly Property<string> SampleLocationProperty = P<PatrolInspBill>.Register(e => e.SampleLocation);
    public string SampleLocation
    {
      get { return GetProperty(SampleLocationProperty); }
      set { SetProperty(SampleLocationProperty, value); }
    }

    /// <summary>
    /// 干胶量
    /// </summary>
    [Label("干胶量")]
    public static readonly Property<decimal?> DryGlueQtyProperty = P<PatrolInspBill>.Register(e => e.DryGlueQty);
    public decimal? DryGlueQty
    {
      get { return GetProperty(DryGlueQtyProperty); }
      set { SetProperty(DryGlueQtyProperty, value); }
    }

    /// <summary>
    /// 平均值
    /// </summary>
    [Label("平均值")]
    public static readonly Property<decimal?> AvgValueProperty = P<PatrolInspBill>.Register(e => e.AvgValue);
    public decimal? AvgValue
    {
      get { return GetProperty(AvgValueProperty); }
      set { SetProperty(AvgValueProperty, value); }
    }

    /// <summary>
    /// 取样结果
    /// </summary>
    [Label("取样结果")]
    public static readonly Property<string> SampleResultProperty = P<PatrolInspBill>.Register(e => e.SampleResult);
    /// <summary>
    /// A free-text field, separate from the InspectionResult enum that PatrolInspBillPrintable
    /// turns into the pass/fail column.
    /// </summary>
    public string SampleResult
    {
      get { return GetProperty(SampleResultProperty); }
      set { SetProperty(SampleResultProperty, value); }
    }

    /// <summary>
    /// 取样人
    /// </summary>
    [Label("取样人")]
    public static readonly Property<string> SampleInspectorProperty = P<PatrolInspBill>.Register(e => e.SampleInspector);
    public string SampleInspector
    {
      get { return GetProperty(SampleInspectorProperty); }
      set { SetProperty(SampleInspectorProperty, value); }
    }

    /// <summary>
    /// 责任人
    /// </summary>
    [Label("责任人")]
    public static readonly Property<string> ResponsibleProperty = P<PatrolInspBill>.Register(e => e.Responsible);
    public string Responsible
    {
      get { return GetProperty(ResponsibleProperty); }
      set { SetProperty(ResponsibleProperty, value); }
    }

    /// <summary>
    /// 责任人名称
    /// </summary>
    [Label("责任人名称")]
    public static readonly Property<string> JoinResponsibleProperty = P<PatrolInspBill>.Register(e => e.JoinResponsible);
    /// <summary>
    /// Holds the name that goes with Responsible. Unlike JoinDisplayWorkOrder and
    /// JoinDisplayProcessName, this join field is not excluded in ConfigMeta, so it is saved to its
    /// own column.
    /// </summary>
    public string JoinResponsible
    {
      get { return GetProperty(JoinResponsibleProperty); }
      set { SetProperty(JoinResponsibleProperty, value); }
    }

    /// <summary>
    /// 处理方式
    /// </summary>
    [Label("处理方式")]
    public static readonly Property<CYVIVO.EventMessages.ZENNOTIAProcessMode?> ProcessModeProperty = P<PatrolInspBill>.Register(e => e.ProcessMode);
    public CYVIVO.EventMessages.ZENNOTIAProcessMode? ProcessMode
    {
      get { return GetProperty(ProcessModeProperty); }
      set { SetProperty(ProcessModeProperty, value); }
    }

    /// <summary>
    /// 型号
    /// </summary>
    [Label("型号")]
    public static readonly Property<string> ModelProperty = P<PatrolInspBill>.Register(e => e.Model);
    public string Model
    {
      get { return GetProperty(ModelProperty); }
      set { SetProperty(ModelProperty, value); }
    }

    /// <summary>
    /// 胶水名称
    /// </summary>
    [Label("胶水名称")]
    public static readonly Property<string> GlueNameProperty = P<PatrolInspBill>.Register(e => e.GlueName);
    public string GlueName
    {
      get { return GetProperty(GlueNameProperty); }
      set { SetProperty(GlueNameProperty, value); }
    }

    /// <summary>
    /// 巡检单类型
    /// </summary>
    [Label("巡检单类型")]
    public static readonly Property<CYVIVO.PQC.PatrolInspBills.Base.PatrolBillType> BillTypeProperty = P<PatrolInspBill>.Register(e => e.BillType);
    /// <summary>
    /// Non-nullable enum, so a new bill carries the enum's default value until BillType is
    /// assigned.
    /// </summary>
    public CYVIVO.PQC.PatrolInspBills.Base.PatrolBillType BillType
    {
      get { return GetProperty(BillTypeProperty); }
      set { SetProperty(BillTypeProperty, value); }
    }

    #endregion
  }

  internal class PatrolInspBillConfig : EntityConfig<PatrolInspBill>
  {
    /// <summary>
    /// Drops the rules already declared for ItemId and InspectionModeId, then re-adds a
    /// RequiredRule for each with its own localized message. base.AddValidations runs last, so any
    /// rules it declares come after these.
    /// </summary>
    protected override void AddValidations(IValidationDeclarer rules)
    {
      rules.ClearRules(BillBase.ItemIdProperty);
      rules.ClearRules(BillBase.InspectionModeIdProperty);
      // ItemId stays required at validation time even though ConfigMeta makes its column nullable
      // and drops its foreign key. An empty product code is therefore rejected by this rule, not
      // by the database.
      rules.AddRule(BillBase.ItemIdProperty, new RequiredRule()
      {
        MessageBuilder = e => "产品编码不能为空".L10N()
      });
      // The MessageBuilder receives the failing entity but ignores it; L10N localizes the fixed
      // text each time the message is built.
      rules.AddRule(BillBase.InspectionModeIdProperty, new RequiredRule()
      {
        MessageBuilder = e => "检验方式不能为空".L10N()
      });
      base.AddValidations(rules);
    }

    protected override void ConfigMeta()
    {
      // Every registered property becomes a column of PQC_PATROL_INSP_BILL except the two
      // JoinDisplay properties, which stay in memory only.
      Meta.MapTable("PQC_PATROL_INSP_BILL").MapAllPropertiesExcept(PatrolInspBill.JoinDisplayProcessNameProperty, PatrolInspBill.JoinDisplayWorkOrderProperty);
      // Memo from BillBase gets a 2000-character column in this table.
      Meta.Property(BillBase.MemoProperty).ColumnMeta.HasLength(2000);
      // WorkOrderNo holds a comma-separated list of work-order ids, which GetDisplayWoNo in
      // PatrolInspBillPrintable splits, so its column is widened to 4000. Process gets the same
      // width next.
      Meta.Property(PatrolInspBill.WorkOrderNoProperty).ColumnMeta.HasLength(4000);
      Meta.Property(PatrolInspBill.ProcessProperty).ColumnMeta.HasLength(4000);
      // BatchNo from BillBase is widened to 3000 in this mapping.
      Meta.Property(BillBase.BatchNoProperty).ColumnMeta.HasLength(3000);
      // The column may be null; the RequiredRule added in AddValidations is what enforces a value.
      Meta.Property(BillBase.ItemIdProperty).ColumnMeta.IsRequired = false;
      // The constructor sets InspectionType, yet the column accepts null.
      Meta.Property(BillCore.InspectionTypeProperty).ColumnMeta.IsRequired = false;
      // No foreign-key constraint is created for ItemId, so the database does not check stored ids
      // against a referenced table.
      Meta.Property(BillBase.ItemIdProperty).ColumnMeta.IgnoreFK();
      // FailedListAuditorsDisplay from BillBase gets no column here.
      Meta.Property(BillBase.FailedListAuditorsDisplayProperty).DontMapColumn();
      Meta.EnablePhantoms();
      // Indexes the creation date, which PatrolInspBillCriteria exposes as a date range that
      // defaults to the current month.
      Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
    }
  }
}
