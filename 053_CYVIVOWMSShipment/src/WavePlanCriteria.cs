/*
 * Defines the query criteria for wave plans, with one managed property per filter. Plain filters
 * are single registered properties read and written through GetProperty and SetProperty. Each
 * reference filter pairs an id property with an entity property registered against it. When
 * queried, the criteria pass themselves to WavePlanController.GetWavePlan.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Shipment
{
  /// <summary>
  /// Serializable and marked as a query entity, so it can be passed to the query layer and through
  /// the framework.
  /// </summary>
  [Serializable][QueryEntity][CYVIVO.ObjectModel.Label("波次计划查询实体")]
  public class WavePlanCriteria : Criteria
  {
    #region Constructor
    /// <summary>
    /// Every new criteria starts with a past-range creation date filter at date-hour-minute
    /// precision, rather than with no date filter.
    /// </summary>
    public WavePlanCriteria()
    {
      CreateDate = new DateRange
      {
        DateTimePart = DateTimePart.DateAndHourMinute,
        DateRangeType = DateRangeType.Past,
      };
    }
    #endregion //Constructor

    #region Query Fields
    /// <summary>
    /// 编码
    /// </summary>
    [CYVIVO.ObjectModel.Label("编码")]
    public static readonly Property<string> CodeProperty = P<WavePlanCriteria>.Register(e => e.Code);
    public string Code
    {
      // Values live in the managed property store under CodeProperty, not in a backing field.
      get { return GetProperty(CodeProperty); }
      set { SetProperty(CodeProperty, value); }
    }
    /// <summary>
	  /// 仓库
	  /// </summary>
    [CYVIVO.ObjectModel.Label("仓库")]
    public static readonly IRefIdProperty WarehouseIdProperty = P<WavePlanCriteria>.RegisterRefId(e => e.WarehouseId, ReferenceType.Search);
    /// <summary>
    /// The id goes through the reference-id accessors and is cast to double?. WarehouseProperty is
    /// registered on WarehouseIdProperty, so setting either one changes the same reference.
    /// </summary>
    public double? WarehouseId
    {
      get { return (double?)GetRefId(WarehouseIdProperty); }
      set { SetRefId(WarehouseIdProperty, value); }
    }
    /// <summary>
    /// Entity side of the warehouse reference, tied to WarehouseIdProperty.
    /// </summary>
    public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WavePlanCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
    public Warehouse Warehouse
    {
      get { return GetRefEntity(WarehouseProperty); }
      set { SetRefEntity(WarehouseProperty, value); }
    }
    /// <summary>
    /// 状态
    /// </summary>
    [CYVIVO.ObjectModel.Label("状态")]
    public static readonly Property<WaveState?> StateProperty = P<WavePlanCriteria>.Register(e => e.State);
    public WaveState? State
    {
      get { return GetProperty(StateProperty); }
      set { SetProperty(StateProperty, value); }
    }
    /// <summary>
    /// 波次类型
    /// </summary>
    [CYVIVO.ObjectModel.Label("波次类型")]
    public static readonly Property<OrderType?> OrderTypeProperty = P<WavePlanCriteria>.Register(e => e.OrderType);
    public OrderType? OrderType
    {
      get { return GetProperty(OrderTypeProperty); }
      set { SetProperty(OrderTypeProperty, value); }
    }
    /// <summary>
    /// 波次规则
    /// </summary>
    [CYVIVO.ObjectModel.Label("波次规则")]
    public static readonly Property<string> WaveRlueCodeProperty = P<WavePlanCriteria>.Register(e => e.WaveRlueCode);
    public string WaveRlueCode
    {
      get { return GetProperty(WaveRlueCodeProperty); }
      set { SetProperty(WaveRlueCodeProperty, value); }
    }
    /// <summary>
    /// 播种工位
    /// </summary>
    [CYVIVO.ObjectModel.Label("播种工位")]
    public static readonly Property<string> SowStationCodeProperty = P<WavePlanCriteria>.Register(e => e.SowStationCode);
    public string SowStationCode
    {
      get { return GetProperty(SowStationCodeProperty); }
      set { SetProperty(SowStationCodeProperty, value); }
    }
    /// <summary>
    /// 来源
    /// </summary>
    [CYVIVO.ObjectModel.Label("来源")]
    public static readonly Property<WaveSource?> SourceProperty = P<WavePlanCriteria>.Register(e => e.Source);
    public WaveSource? Source
    {
      get { return GetProperty(SourceProperty); }
      set { SetProperty(SourceProperty, value); }
    }
    /// <summary>
    /// 发运单号
    /// </summary>
    [CYVIVO.ObjectModel.Label("发运单号")]
    public static readonly Property<string> ShippingOrderNoProperty = P<WavePlanCriteria>.Register(e => e.ShippingOrderNo);
    public string ShippingOrderNo
    {
      get { return GetProperty(ShippingOrderNoProperty); }
      set { SetProperty(ShippingOrderNoProperty, value); }
    }
    /// <summary>
	  /// 物料
	  /// </summary>
    [CYVIVO.ObjectModel.Label("物料编码")]
    public static readonly IRefIdProperty ItemIdProperty = P<WavePlanCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Search);
    public double? ItemId
    {
      get { return (double?)GetRefId(ItemIdProperty); }
      set { SetRefId(ItemIdProperty, value); }
    }
    public static readonly RefEntityProperty<Item> ItemProperty = P<WavePlanCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
    public Item Item
    {
      get { return GetRefEntity(ItemProperty); }
      set { SetRefEntity(ItemProperty, value); }
    }
    /// <summary>
    /// 创建日期
    /// </summary>
    [CYVIVO.ObjectModel.Label("创建时间")]
    public static readonly Property<DateRange> CreateDateProperty = P<WavePlanCriteria>.Register(e => e.CreateDate);
    public DateRange CreateDate
    {
      get { return GetProperty(CreateDateProperty); }
      set { SetProperty(CreateDateProperty, value); }
    }
    /// <summary>
	  /// 创建人
	  /// </summary>
    [CYVIVO.ObjectModel.Label("创建人")]
    public static readonly IRefIdProperty CreateByIdProperty = P<WavePlanCriteria>.RegisterRefId(e => e.CreateById, ReferenceType.Search);
    /// <summary>
    /// Unlike the warehouse and item ids, the creator id uses the nullable reference-id accessors.
    /// </summary>
    public double? CreateById
    {
      get { return (double?)GetRefNullableId(CreateByIdProperty); }
      set { SetRefNullableId(CreateByIdProperty, value); }
    }
    public static readonly RefEntityProperty<Employee> CreateByProperty = P<WavePlanCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
    public Employee CreateBy
    {
      get { return GetRefEntity(CreateByProperty); }
      set { SetRefEntity(CreateByProperty, value); }
    }
    #endregion //Query Fields

    /// <summary>
    /// Resolves WavePlanController from the runtime service container and returns its GetWavePlan
    /// result for these criteria.
    /// </summary>
    protected override EntityList Fetch()
    {
      return AppRuntime.Service.Resolve<WavePlanController>().GetWavePlan(this);
    }
  }
}
