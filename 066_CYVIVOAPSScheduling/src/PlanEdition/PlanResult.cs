/*
 * Defines the stored form of one schedule result: a root entity that holds order, route, customer,
 * item, resource, quantity, timing and status fields, plus a link to the PlanEdition it belongs
 * to. Each field uses the same two-part pattern. A static Property is registered through
 * P<PlanResult>.Register and carries a Label attribute, and an instance wrapper reads and writes
 * through GetProperty and SetProperty using that static handle. The PlanEdition link instead pairs
 * an id property with a reference property bound to it. PlanResultConfig maps the registered
 * properties to the APS_PLAN_RESULT table and calls DisablePhantoms on the entity metadata.
 */
namespace CYVIVO.APS.Scheduling.PlanEdition
{
  using CYVIVO.APS.Common.Schedulings;
  using CYVIVO.Domain;
  using CYVIVO.MetaModel;
  using CYVIVO.ObjectModel;
  using System;
  /// <summary>
  /// 计划结果
  /// </summary>
  [Serializable, RootEntity, Label("计划结果")]
  public class PlanResult : DataEntity
  {

    /// <summary>
    /// 生产订单编码
    /// </summary>
    [Label("生产订单编码")]
    public static readonly Property<string> ProductionOrderCodeProperty = P<PlanResult>.Register(e => e.ProductionOrderCode);

    /// <summary>
    /// 生产订单编码
    /// </summary>
    public string ProductionOrderCode
    {
      // The getter reads through the registered ProductionOrderCodeProperty handle, not a backing
      // field, so the value lives in the property storage managed by DataEntity. Every wrapper
      // below has this shape, and the lambda given to Register names the wrapper so the handle and
      // the wrapper stay paired.
      get => GetProperty(ProductionOrderCodeProperty);
      // Writes also pass through the static handle, so they are handled by the base class's
      // SetProperty and not by a plain field assignment.
      set => SetProperty(ProductionOrderCodeProperty, value);
    }

    /// <summary>
    /// 制程工艺单编码
    /// </summary>
    [Label("制程工艺单编码")]
    public static readonly Property<string> ProcessTechOrderCodeProperty = P<PlanResult>.Register(e => e.ProcessTechOrderCode);

    /// <summary>
    /// 制程工艺单编码
    /// </summary>
    public string ProcessTechOrderCode
    {
      get => GetProperty(ProcessTechOrderCodeProperty);
      set => SetProperty(ProcessTechOrderCodeProperty, value);
    }

    /// <summary>
    /// 制程工艺路线
    /// </summary>
    [Label("制程工艺路线")]
    public static readonly Property<string> ProcessTechRouteProperty = P<PlanResult>.Register(e => e.ProcessTechRoute);

    /// <summary>
    /// 制程工艺路线
    /// </summary>
    public string ProcessTechRoute
    {
      get => GetProperty(ProcessTechRouteProperty);
      set => SetProperty(ProcessTechRouteProperty, value);
    }

    /// <summary>
    /// 销售订单号
    /// </summary>
    [Label("销售订单号")]
    public static readonly Property<string> SaleNoProperty = P<PlanResult>.Register(e => e.SaleNo);

    /// <summary>
    /// 销售订单号
    /// </summary>
    public string SaleNo
    {
      get => GetProperty(SaleNoProperty);
      set => SetProperty(SaleNoProperty, value);
    }

    /// <summary>
    /// 客户编码
    /// </summary>
    [Label("客户编码")]
    public static readonly Property<string> CustomerCodeProperty = P<PlanResult>.Register(e => e.CustomerCode);

    /// <summary>
    /// 客户编码
    /// </summary>
    public string CustomerCode
    {
      get => GetProperty(CustomerCodeProperty);
      set => SetProperty(CustomerCodeProperty, value);
    }

    /// <summary>
    /// 客户交期
    /// </summary>
    [Label("客户交期")]
    public static readonly Property<DateTime> RequireDeliveryProperty = P<PlanResult>.Register(e => e.RequireDelivery);

    /// <summary>
    /// 客户交期
    /// </summary>
    public DateTime RequireDelivery
    {
      // The customer due date is a non-nullable DateTime, unlike RawMaterialDate, so it can never
      // hold null.
      get => GetProperty(RequireDeliveryProperty);
      set => SetProperty(RequireDeliveryProperty, value);
    }

    /// <summary>
    /// 工厂交期
    /// </summary>
    [Label("工厂交期")]
    public static readonly Property<DateTime> PromiseDeliveryProperty = P<PlanResult>.Register(e => e.PromiseDelivery);

    /// <summary>
    /// 工厂交期
    /// </summary>
    public DateTime PromiseDelivery
    {
      // PromiseDelivery sits beside RequireDelivery as a second date of the same type, and nothing
      // in this entity compares or orders the two.
      get => GetProperty(PromiseDeliveryProperty);
      set => SetProperty(PromiseDeliveryProperty, value);
    }

    /// <summary>
    /// 优先级
    /// </summary>
    [Label("优先级")]
    public static readonly Property<int> PriorityProperty = P<PlanResult>.Register(e => e.Priority);

    /// <summary>
    /// 优先级
    /// </summary>
    public int Priority
    {
      get => GetProperty(PriorityProperty);
      set => SetProperty(PriorityProperty, value);
    }

    /// <summary>
    /// 齐料日期
    /// </summary>
    [Label("齐料日期")]
    public static readonly Property<DateTime?> RawMaterialDateProperty = P<PlanResult>.Register(e => e.RawMaterialDate);

    /// <summary>
    /// 齐料日期
    /// </summary>
    public DateTime? RawMaterialDate
    {
      // RawMaterialDate is the only nullable date on the entity, so it can be null, and any code
      // reading it must handle that case.
      get => GetProperty(RawMaterialDateProperty);
      set => SetProperty(RawMaterialDateProperty, value);
    }

    /// <summary>
    /// 物料编码
    /// </summary>
    [Label("物料编码")]
    public static readonly Property<string> ItemCodeProperty = P<PlanResult>.Register(e => e.ItemCode);

    /// <summary>
    /// 物料编码
    /// </summary>
    public string ItemCode
    {
      get => GetProperty(ItemCodeProperty);
      set => SetProperty(ItemCodeProperty, value);
    }

    /// <summary>
    /// 订单数量
    /// </summary>
    [Label("订单数量")]
    public static readonly Property<decimal> QtyProperty = P<PlanResult>.Register(e => e.Qty);

    /// <summary>
    /// 订单数量
    /// </summary>
    public decimal Qty
    {
      // Qty is decimal while PlanAmount is double, and C# has no implicit conversion between the
      // two, so arithmetic that mixes them needs an explicit cast.
      get => GetProperty(QtyProperty);
      set => SetProperty(QtyProperty, value);
    }

    /// <summary>
    /// 转运批量
    /// </summary>
    [Label("转运批量")]
    public static readonly Property<int> TransferBatchProperty = P<PlanResult>.Register(e => e.TransferBatch);

    /// <summary>
    /// 转运批量
    /// </summary>
    public int TransferBatch
    {
      // TransferBatch and TransportTime are plain ints, and this class fixes no unit and no range
      // for either of them.
      get => GetProperty(TransferBatchProperty);
      set => SetProperty(TransferBatchProperty, value);
    }

    /// <summary>
    /// 运输时间
    /// </summary>
    [Label("运输时间")]
    public static readonly Property<int> TransportTimeProperty = P<PlanResult>.Register(e => e.TransportTime);

    /// <summary>
    /// 运输时间
    /// </summary>
    public int TransportTime
    {
      get => GetProperty(TransportTimeProperty);
      set => SetProperty(TransportTimeProperty, value);
    }

    /// <summary>
    /// 生产资源编码
    /// </summary>
    [Label("生产资源编码")]
    public static readonly Property<string> ResourceCodeProperty = P<PlanResult>.Register(e => e.ResourceCode);

    /// <summary>
    /// 生产资源编码
    /// </summary>
    public string ResourceCode
    {
      get => GetProperty(ResourceCodeProperty);
      set => SetProperty(ResourceCodeProperty, value);
    }

    /// <summary>
    /// 计划数量
    /// </summary>
    [Label("计划数量")]
    public static readonly Property<double> PlanAmountProperty = P<PlanResult>.Register(e => e.PlanAmount);

    /// <summary>
    /// 计划数量
    /// </summary>
    public double PlanAmount
    {
      // PlanAmount, SAM, Eff and Duration are doubles, so values such as 0.1 are stored as binary
      // approximations, unlike the decimal Qty and UnitQty.
      get => GetProperty(PlanAmountProperty);
      set => SetProperty(PlanAmountProperty, value);
    }

    /// <summary>
    /// 工艺定额
    /// </summary>
    [Label("工艺定额")]
    public static readonly Property<double> SAMProperty = P<PlanResult>.Register(e => e.SAM);

    /// <summary>
    /// 工艺定额
    /// </summary>
    public double SAM
    {
      get => GetProperty(SAMProperty);
      set => SetProperty(SAMProperty, value);
    }

    /// <summary>
    /// 效率
    /// </summary>
    [Label("效率")]
    public static readonly Property<double> EffProperty = P<PlanResult>.Register(e => e.Eff);

    /// <summary>
    /// 效率
    /// </summary>
    public double Eff
    {
      get => GetProperty(EffProperty);
      set => SetProperty(EffProperty, value);
    }

    /// <summary>
    /// 单位用量
    /// </summary>
    [Label("单位用量")]
    public static readonly Property<decimal> UnitQtyProperty = P<PlanResult>.Register(e => e.UnitQty);

    /// <summary>
    /// 单位用量
    /// </summary>
    public decimal UnitQty
    {
      // UnitQty is decimal like Qty, and no relation between UnitQty, Qty and PlanAmount is
      // computed or enforced in this entity.
      get => GetProperty(UnitQtyProperty);
      set => SetProperty(UnitQtyProperty, value);
    }

    /// <summary>
    /// 计划开始时间
    /// </summary>
    [Label("计划开始时间")]
    public static readonly Property<DateTime> StartTimeProperty = P<PlanResult>.Register(e => e.StartTime);

    /// <summary>
    /// 计划开始时间
    /// </summary>
    public DateTime StartTime
    {
      get => GetProperty(StartTimeProperty);
      set => SetProperty(StartTimeProperty, value);
    }

    /// <summary>
    /// 计划结束时间
    /// </summary>
    [Label("计划结束时间")]
    public static readonly Property<DateTime> EndTimeProperty = P<PlanResult>.Register(e => e.EndTime);

    /// <summary>
    /// 计划结束时间
    /// </summary>
    public DateTime EndTime
    {
      // EndTime is stored on its own, and nothing here checks that it falls after StartTime or
      // that Duration matches the gap between them.
      get => GetProperty(EndTimeProperty);
      set => SetProperty(EndTimeProperty, value);
    }

    /// <summary>
    /// 生产周期
    /// </summary>
    [Label("生产周期")]
    public static readonly Property<double> DurationProperty = P<PlanResult>.Register(e => e.Duration);

    /// <summary>
    /// 生产周期
    /// </summary>
    public double Duration
    {
      get => GetProperty(DurationProperty);
      set => SetProperty(DurationProperty, value);
    }

    /// <summary>
    /// 是否锁定
    /// </summary>
    [Label("是否锁定")]
    public static readonly Property<bool> IsLockedProperty = P<PlanResult>.Register(e => e.IsLocked);

    /// <summary>
    /// 是否锁定
    /// </summary>
    public bool IsLocked
    {
      get => GetProperty(IsLockedProperty);
      set => SetProperty(IsLockedProperty, value);
    }

    /// <summary>
    /// 描述
    /// </summary>
    [Label("描述")]
    public static readonly Property<string> DescriptionProperty = P<PlanResult>.Register(e => e.Description);

    /// <summary>
    /// 描述
    /// </summary>
    public string Description
    {
      get => GetProperty(DescriptionProperty);
      set => SetProperty(DescriptionProperty, value);
    }

    /// <summary>
    /// 是否共模
    /// </summary>
    [Label("是否共模")]
    public static readonly Property<bool> IsSameModeProperty = P<PlanResult>.Register(e => e.IsSameMode);

    /// <summary>
    /// 是否共模
    /// </summary>
    public bool IsSameMode
    {
      get => GetProperty(IsSameModeProperty);
      set => SetProperty(IsSameModeProperty, value);
    }

   
    /// <summary>
    /// 是否完成
    /// </summary>
    [Label("是否完成")]
    public static readonly Property<bool> IsProgressCompleteProperty = P<PlanResult>.Register(e => e.IsProgressComplete);

    /// <summary>
    /// 是否完成
    /// </summary>
    public bool IsProgressComplete
    {
      get => GetProperty(IsProgressCompleteProperty);
      set => SetProperty(IsProgressCompleteProperty, value);
    }

    /// <summary>
    /// 计划状态
    /// </summary>
    [Label("计划状态")]
    public static readonly Property<TaskPlanStatus> StatusProperty = P<PlanResult>.Register(e => e.Status);

    /// <summary>
    /// 计划状态
    /// </summary>
    public TaskPlanStatus Status
    {
      // Status uses the TaskPlanStatus enum, while ProductOrderState below uses its own enum. The
      // two are separate fields, and setting one does not change the other.
      get => GetProperty(StatusProperty);
      set => SetProperty(StatusProperty, value);
    }

    /// <summary>
    /// 状态
    /// </summary>
    [Label("状态")]
    public static readonly Property<ProductOrderState> ProductOrderStateProperty = P<PlanResult>.Register(e => e.ProductOrderState);

    /// <summary>
    /// 状态
    /// </summary>
    public ProductOrderState ProductOrderState
    {
      get => GetProperty(ProductOrderStateProperty);
      set => SetProperty(ProductOrderStateProperty, value);
    }


    /// <summary>
    /// 所属方案Id
    /// </summary>
    public static readonly IRefIdProperty PlanEditionIdProperty = P<PlanResult>.RegisterRefId(e => e.PlanEditionId);

    /// <summary>
    /// 所属方案Id
    /// </summary>
    public double PlanEditionId
    {
      // GetRefId returns the id stored for PlanEditionIdProperty, and the code casts it to double,
      // the type this wrapper exposes for the owning plan edition's id.
      get { return (double)GetRefId(PlanEditionIdProperty); }
      // SetRefId writes through the same id property that PlanEditionProperty was registered
      // against, so this id and the PlanEdition wrapper describe a single link.
      set { SetRefId(PlanEditionIdProperty, value); }
    }

    /// <summary>
    /// 所属方案
    /// </summary>
    public static readonly RefEntityProperty<PlanEdition> PlanEditionProperty = P<PlanResult>.RegisterRef(e => e.PlanEdition, PlanEditionIdProperty);

    /// <summary>
    /// 所属方案
    /// </summary>
    public PlanEdition PlanEdition
    {
      // PlanEditionProperty was registered with PlanEditionIdProperty as its id, so GetRefEntity
      // resolves the PlanEdition that belongs to the stored id.
      get { return GetRefEntity(PlanEditionProperty); }
      // Assigning a PlanEdition here is the entity-level counterpart of setting PlanEditionId,
      // because both go through the reference property bound to PlanEditionIdProperty.
      set { SetRefEntity(PlanEditionProperty, value); }
    }

    /// <summary>
    /// 计划任务Id
    /// </summary>
    [Label("计划ID")]
    public static readonly Property<string> PlanTaskIdProperty = P<PlanResult>.Register(e => e.PlanTaskId);

    /// <summary>
    /// 计划任务Id
    /// </summary>
    public string PlanTaskId
    {
      // PlanTaskId is a plain string property and not a reference property, so unlike PlanEdition
      // it carries no resolved entity link.
      get => GetProperty(PlanTaskIdProperty);
      set => SetProperty(PlanTaskIdProperty, value);
    }

    /// <summary>
    /// 计划任务明细编码
    /// </summary>
    [Label("计划明细ID")]
    public static readonly Property<string> PlanTaskDetailIdProperty = P<PlanResult>.Register(e => e.PlanTaskDetailId);
    /// <summary>
    /// 计划任务明细编码
    /// </summary>
    public string PlanTaskDetailId
    {
      // PlanTaskDetailId is also a plain string, so no link between it and PlanTaskId is enforced
      // by this entity.
      get => GetProperty(PlanTaskDetailIdProperty);
      set => SetProperty(PlanTaskDetailIdProperty, value);
    }


  }


  /// <summary>
  /// This internal class is tied to PlanResult by its EntityConfig&lt;PlanResult&gt; base type, and
  /// it adds only the metadata override below.
  /// </summary>
  internal class PlanResultConfig : EntityConfig<PlanResult>
  {

    /// <summary>
    /// ConfigMeta overrides the base class hook, and the two calls inside it run in order on the
    /// same Meta object.
    /// </summary>
    protected override void ConfigMeta()
    {
      // MapAllProperties is called after MapTable on the APS_PLAN_RESULT mapping, so a property
      // newly registered on PlanResult joins the mapping without editing this line.
      Meta.MapTable("APS_PLAN_RESULT").MapAllProperties();
      Meta.DisablePhantoms();
    }

  }

}
