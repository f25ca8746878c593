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
  public class PatrolInspBill : BillBase
  {
    public PatrolInspBill()
    {
      // Every new bill starts as a patrol inspection; the base and criteria code rely on this type
      // to tell bill kinds apart.
      InspectionType = InspectionType.PatrolInspection;
    }

    /// <summary>
    /// 附件清单
    /// </summary>
    [Label("附件清单")]
    public static readonly ListProperty<EntityList<PatrolInspBillAttachment>> AttachmentListProperty = P<PatrolInspBill>.RegisterList(e => e.AttachmentList);
    /// <summary>
    /// Loaded lazily on first access, so reading it on an entity detached from its repository may
    /// trigger a fetch.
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
    /// Display-only counterpart of WorkOrderNo; it is excluded from the table mapping in
    /// ConfigMeta.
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
    /// Patrol bills have no source document, so the context source id is always 0.
    /// </summary>
    public override double ContextSourceId
    {
      get { return default(double); }
    }

    /// <summary>
    /// Exposes DetailList as the generic detail collection the base bill logic works on.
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
  }

  /// <summary>
  /// Validation and table mapping for PatrolInspBill.
  /// </summary>
  internal class PatrolInspBillConfig : EntityConfig<PatrolInspBill>
  {
    protected override void AddValidations(IValidationDeclarer rules)
    {
      // The inherited rules on ItemId and InspectionModeId are cleared first so that only the
      // required rules below, with their own messages, apply; adding without clearing would report
      // each missing value twice.
      rules.ClearRules(BillBase.ItemIdProperty);
      rules.ClearRules(BillBase.InspectionModeIdProperty);
      rules.AddRule(BillBase.ItemIdProperty, new RequiredRule()
      {
        MessageBuilder = e => "产品编码不能为空".L10N()
      });
      rules.AddRule(BillBase.InspectionModeIdProperty, new RequiredRule()
      {
        MessageBuilder = e => "检验方式不能为空".L10N()
      });
      // Base rules are added after the overrides, so any rules the base declares for other
      // properties still apply.
      base.AddValidations(rules);
    }

    protected override void ConfigMeta()
    {
      // JoinDisplayProcessName and JoinDisplayWorkOrder are left out of the table mapping, so they
      // hold display text only and are never saved or loaded from a column.
      Meta.MapTable("PQC_PATROL_INSP_BILL").MapAllPropertiesExcept(PatrolInspBill.JoinDisplayProcessNameProperty, PatrolInspBill.JoinDisplayWorkOrderProperty);
      Meta.Property(BillBase.MemoProperty).ColumnMeta.HasLength(2000);
      // The column allows 4000 characters while the property validation caps WorkOrderNo at 2000;
      // the smaller limit is the one users hit, so change both together.
      Meta.Property(PatrolInspBill.WorkOrderNoProperty).ColumnMeta.HasLength(4000);
      // As with WorkOrderNo, the column is 4000 wide but the property's MaxLength is 2000.
      Meta.Property(PatrolInspBill.ProcessProperty).ColumnMeta.HasLength(4000);
      Meta.Property(BillBase.BatchNoProperty).ColumnMeta.HasLength(3000);
      // ItemId is nullable at the column level even though AddValidations requires it, so the
      // requirement is enforced only by domain validation, not by the database.
      Meta.Property(BillBase.ItemIdProperty).ColumnMeta.IsRequired = false;
      // InspectionType is always set in the constructor, yet the column stays nullable.
      Meta.Property(BillCore.InspectionTypeProperty).ColumnMeta.IsRequired = false;
      // No foreign key is generated for ItemId, so the database will not reject an id that has no
      // matching item row.
      Meta.Property(BillBase.ItemIdProperty).ColumnMeta.IgnoreFK();
      Meta.Property(BillBase.FailedListAuditorsDisplayProperty).DontMapColumn();
      // Phantoms are enabled, so delete handling for this table follows the framework's phantom
      // behaviour rather than a plain row removal.
      Meta.EnablePhantoms();
      // Indexed because bill lists are commonly filtered or sorted by creation date.
      Meta.Property(DataEntity.CreateDateProperty).ColumnMeta.HasIndex();
    }
  }
}
