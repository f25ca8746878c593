/*
 * Defines a root data entity stored in table MTL_RTN_BATCH. It links a child list of
 * BatchMtlRtnDetail rows to one WorkOrder and an optional receiving Warehouse, and also holds a
 * transaction date, an OrderState status and a shipper code. Each public static field registers a
 * managed property and is paired with a CLR property whose accessors go through the entity's
 * property store. The View properties are registered with path expressions through WorkOrder, its
 * Product and RecWarehouse, so they expose those related values on this entity.
 * BatchMaterialReturnConfig supplies the table mapping, and the class attributes attach the query
 * criteria type and a default config type.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common.Configs;
using CYVIVO.MES.BatchMaterialReturns.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Warehouses;

namespace CYVIVO.MES.BatchMaterialReturns
{
  /// <summary>批量生产退料单 </summary>
  [Serializable]
  [RootEntity]
  [ConditionQueryType(typeof (BatchMtlRtnCriteria))]
  [EntityWithConfig(typeof (BatchMtlRtnDfConfig))]
  [Label("批量生产退料")]
  public class BatchMaterialReturn : DataEntity
  {
    /// <summary>批量生产退料明细列表 </summary>
    [Label("批量生产退料明细列表")]
    public readonly static ListProperty<EntityList<BatchMtlRtnDetail>> BatchMtlRtnDetailListProperty = P<BatchMaterialReturn>.RegisterList<EntityList<BatchMtlRtnDetail>>((Expression<Func<BatchMaterialReturn, EntityList<BatchMtlRtnDetail>>>) (e => e.BatchMtlRtnDetailList));
    /// <summary>工单 </summary>
    [Label("工单")]
    public readonly static IRefIdProperty WorkOrderIdProperty = P<BatchMaterialReturn>.RegisterRefId<double>((Expression<Func<BatchMaterialReturn, double>>) (e => e.WorkOrderId), ReferenceType.Strong);
    /// <summary>工单 </summary>
    public readonly static RefEntityProperty<WorkOrder> WorkOrderProperty = P<BatchMaterialReturn>.RegisterRef<WorkOrder>((Expression<Func<BatchMaterialReturn, WorkOrder>>) (e => e.WorkOrder), BatchMaterialReturn.WorkOrderIdProperty);
    /// <summary>交易日期 </summary>
    [Label("交易日期")]
    public readonly static Property<DateTime> TranDateProperty = P<BatchMaterialReturn>.Register<DateTime>((Expression<Func<BatchMaterialReturn, DateTime>>) (e => e.TranDate));
    /// <summary>OrderStatus </summary>
    [Label("状态")]
    public readonly static Property<OrderState> OrderStatusProperty = P<BatchMaterialReturn>.Register<OrderState>((Expression<Func<BatchMaterialReturn, OrderState>>) (e => e.OrderStatus));
    /// <summary>ShipperCode </summary>
    [Label("货主编码")]
    public readonly static Property<string> ShipperCodeProperty = P<BatchMaterialReturn>.Register<string>((Expression<Func<BatchMaterialReturn, string>>) (e => e.ShipperCode));
    /// <summary>收货仓库 </summary>
    [Label("收货仓库")]
    public readonly static IRefIdProperty RecWarehouseIdProperty = P<BatchMaterialReturn>.RegisterRefId<double>((Expression<Func<BatchMaterialReturn, double?>>) (e => e.RecWarehouseId), ReferenceType.Strong);
    /// <summary>收货仓库 </summary>
    public readonly static RefEntityProperty<Warehouse> RecWarehouseProperty = P<BatchMaterialReturn>.RegisterRef<Warehouse>((Expression<Func<BatchMaterialReturn, Warehouse>>) (e => e.RecWarehouse), BatchMaterialReturn.RecWarehouseIdProperty);
    /// <summary>产品编码 </summary>
    [Label("产品编码")]
    public readonly static Property<string> ItemCodeViewProperty = P<BatchMaterialReturn>.RegisterView<string>((Expression<Func<BatchMaterialReturn, string>>) (e => e.ItemCodeView), (Expression<Func<BatchMaterialReturn, object>>) (p => (object) p.WorkOrder.Product.Code));
    /// <summary>产品名称 </summary>
    [Label("产品名称")]
    public readonly static Property<string> ItemNameViewProperty = P<BatchMaterialReturn>.RegisterView<string>((Expression<Func<BatchMaterialReturn, string>>) (e => e.ItemNameView), (Expression<Func<BatchMaterialReturn, object>>) (p => (object) p.WorkOrder.Product.Name));
    /// <summary>销售订单号 </summary>
    [Label("销售订单号")]
    public readonly static Property<string> SaleOrderNoViewProperty = P<BatchMaterialReturn>.RegisterView<string>((Expression<Func<BatchMaterialReturn, string>>) (e => e.SaleOrderNoView), (Expression<Func<BatchMaterialReturn, object>>) (p => (object) p.WorkOrder.SaleOrderNo));
    /// <summary>销售订单行号 </summary>
    [Label("销售订单行号")]
    public readonly static Property<string> SaleOrderLineNoViewProperty = P<BatchMaterialReturn>.RegisterView<string>((Expression<Func<BatchMaterialReturn, string>>) (e => e.SaleOrderLineNoView), (Expression<Func<BatchMaterialReturn, object>>) (p => (object) p.WorkOrder.SaleOrderLineNo));
    /// <summary>计划数量 </summary>
    [Label("计划数量")]
    public readonly static Property<Decimal> PlanQtyViewProperty = P<BatchMaterialReturn>.RegisterView<Decimal>((Expression<Func<BatchMaterialReturn, Decimal>>) (e => e.PlanQtyView), (Expression<Func<BatchMaterialReturn, object>>) (p => (object) p.WorkOrder.PlanQty));
    /// <summary>完工数量 </summary>
    [Label("完工数量")]
    public readonly static Property<Decimal> FinishQtyViewProperty = P<BatchMaterialReturn>.RegisterView<Decimal>((Expression<Func<BatchMaterialReturn, Decimal>>) (e => e.FinishQtyView), (Expression<Func<BatchMaterialReturn, object>>) (p => (object) p.WorkOrder.FinishQty));
    /// <summary>收货仓库编码 </summary>
    [Label("收货仓库编码")]
    public readonly static Property<string> RecWarehouseCodeViewProperty = P<BatchMaterialReturn>.RegisterView<string>((Expression<Func<BatchMaterialReturn, string>>) (e => e.RecWarehouseCodeView), (Expression<Func<BatchMaterialReturn, object>>) (p => (object) p.RecWarehouse.Code));

    /// <summary>
    /// Getter only: the list comes from GetLazyList keyed by BatchMtlRtnDetailListProperty, so
    /// callers add or remove detail rows on the returned list instead of assigning a new one.
    /// </summary>
    public EntityList<BatchMtlRtnDetail> BatchMtlRtnDetailList => this.GetLazyList<EntityList<BatchMtlRtnDetail>>(BatchMaterialReturn.BatchMtlRtnDetailListProperty);

    /// <summary>
    /// Required work order id held as a plain double. WorkOrderProperty is registered against
    /// WorkOrderIdProperty, so this id and the WorkOrder entity below address the same strong
    /// reference.
    /// </summary>
    public double WorkOrderId
    {
      // GetRefId returns an object, so the value is unboxed to double here.
      get => (double) this.GetRefId(BatchMaterialReturn.WorkOrderIdProperty);
      // Every setter in this class passes ManagedPropertyChangedSource.FromInternal as the change
      // source.
      set => this.SetRefId(BatchMaterialReturn.WorkOrderIdProperty, (object) value, ManagedPropertyChangedSource.FromInternal);
    }

    public WorkOrder WorkOrder
    {
      get => this.GetRefEntity<WorkOrder>(BatchMaterialReturn.WorkOrderProperty);
      // Assigning the entity goes through SetRefEntity on the same reference pair that WorkOrderId
      // uses.
      set => this.SetRefEntity((IRefEntityProperty) BatchMaterialReturn.WorkOrderProperty, (Entity) value, ManagedPropertyChangedSource.FromInternal);
    }

    public DateTime TranDate
    {
      get => this.GetProperty<DateTime>(BatchMaterialReturn.TranDateProperty);
      set => this.SetProperty((IManagedProperty) BatchMaterialReturn.TranDateProperty, (object) value, ManagedPropertyChangedSource.FromInternal);
    }

    /// <summary>
    /// Status uses the shared OrderState enum, and nothing in this class limits which value may be
    /// assigned or in what order.
    /// </summary>
    public OrderState OrderStatus
    {
      get => this.GetProperty<OrderState>(BatchMaterialReturn.OrderStatusProperty);
      set => this.SetProperty((IManagedProperty) BatchMaterialReturn.OrderStatusProperty, (object) value, ManagedPropertyChangedSource.FromInternal);
    }

    /// <summary>
    /// Free text with no validation here; the value, null included, is boxed and handed to the
    /// property store as is.
    /// </summary>
    public string ShipperCode
    {
      get => this.GetProperty<string>(BatchMaterialReturn.ShipperCodeProperty);
      set => this.SetProperty((IManagedProperty) BatchMaterialReturn.ShipperCodeProperty, (object) value, ManagedPropertyChangedSource.FromInternal);
    }

    /// <summary>
    /// Unlike WorkOrderId, this id is nullable. Its registration expression is typed double?, and
    /// its accessors use GetRefNullableId and SetRefNullableId, so a return can exist with no
    /// receiving warehouse.
    /// </summary>
    public double? RecWarehouseId
    {
      get => this.GetRefNullableId(BatchMaterialReturn.RecWarehouseIdProperty);
      set => this.SetRefNullableId(BatchMaterialReturn.RecWarehouseIdProperty, (object) value, ManagedPropertyChangedSource.FromInternal);
    }

    /// <summary>
    /// Shares its reference pair with RecWarehouseId. RecWarehouseCodeView reads Code through this
    /// reference.
    /// </summary>
    public Warehouse RecWarehouse
    {
      get => this.GetRefEntity<Warehouse>(BatchMaterialReturn.RecWarehouseProperty);
      set => this.SetRefEntity((IRefEntityProperty) BatchMaterialReturn.RecWarehouseProperty, (Entity) value, ManagedPropertyChangedSource.FromInternal);
    }

    /// <summary>
    /// Read-only projection of WorkOrder.Product.Code, defined by the path expression in
    /// ItemCodeViewProperty. The name, sale-order and quantity views below follow the same pattern
    /// through WorkOrder.
    /// </summary>
    public string ItemCodeView => this.GetProperty<string>(BatchMaterialReturn.ItemCodeViewProperty);

    public string ItemNameView => this.GetProperty<string>(BatchMaterialReturn.ItemNameViewProperty);

    public string SaleOrderNoView => this.GetProperty<string>(BatchMaterialReturn.SaleOrderNoViewProperty);

    public string SaleOrderLineNoView => this.GetProperty<string>(BatchMaterialReturn.SaleOrderLineNoViewProperty);

    /// <summary>
    /// Decimal projections of WorkOrder.PlanQty here and WorkOrder.FinishQty below, typed to match
    /// those source members.
    /// </summary>
    public Decimal PlanQtyView => this.GetProperty<Decimal>(BatchMaterialReturn.PlanQtyViewProperty);

    public Decimal FinishQtyView => this.GetProperty<Decimal>(BatchMaterialReturn.FinishQtyViewProperty);

    /// <summary>
    /// The only view property with a setter. It writes through SetProperty like the stored fields,
    /// while its registration still points at the RecWarehouse.Code path.
    /// </summary>
    public string RecWarehouseCodeView
    {
      get => this.GetProperty<string>(BatchMaterialReturn.RecWarehouseCodeViewProperty);
      set => this.SetProperty((IManagedProperty) BatchMaterialReturn.RecWarehouseCodeViewProperty, (object) value, ManagedPropertyChangedSource.FromInternal);
    }
  }

  /// <summary>
  /// EntityConfig subclass whose ConfigMeta override supplies the mapping metadata for
  /// BatchMaterialReturn.
  /// </summary>
  internal class BatchMaterialReturnConfig : EntityConfig<BatchMaterialReturn>
  {
    protected override void ConfigMeta()
    {
      // MapAllProperties maps every property registered above to MTL_RTN_BATCH without naming them
      // one by one, so a newly registered property is covered by this same call.
      this.Meta.MapTable("MTL_RTN_BATCH").MapAllProperties();
      this.Meta.EnablePhantoms();
    }
  }
}
