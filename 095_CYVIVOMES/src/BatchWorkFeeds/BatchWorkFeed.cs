/*
 * Defines a batch work-order feed as a root entity, along with its table mapping. The entity holds
 * a lazily loaded list of detail rows, a required link to a work order, a transaction date, a
 * state, and an optional shipping warehouse with shipper and warehouse code strings. Several
 * read-only properties take their values through the work-order link, so they only have meaning
 * once WorkOrderId points at a work order. The internal config class maps the stored properties to
 * the WorkFeed_Batch table but leaves the warehouse code without a column.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.BatchWorkFeeds.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.MES.BatchWorkFeeds
{
    #region 模型

    /// <summary>
    /// Root entity whose query criteria type and config type are named by the attributes;
    /// BatchWorkFeedDetail rows hang off it through the detail list.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(BatchWorkFeedCriteria))]
    [EntityWithConfig(typeof(BatchWorkFeedDfConfig))]
    [Label("批量工单发料")]
    public class BatchWorkFeed : DataEntity
    {
        /// <summary>
        /// Registered as a list property with no setter, so callers change the children through the
        /// returned list rather than by replacing it.
        /// </summary>
        [Label("批量工单发料明细列表")]
        public static readonly ListProperty<EntityList<BatchWorkFeedDetail>>
            BatchWorkFeedDetailListProperty = P<BatchWorkFeed>.RegisterList<EntityList<BatchWorkFeedDetail>>(e => e.BatchWorkFeedDetailList);
        public EntityList<BatchWorkFeedDetail> BatchWorkFeedDetailList
        {
            // GetLazyList defers loading the detail rows until this getter is first used, not when
            // the parent is fetched.
            get { return this.GetLazyList(BatchWorkFeedDetailListProperty); }
        }

        /// <summary>
        /// The id is a non-nullable double, so every feed carries a work order; WorkOrderProperty
        /// below is registered against this id property, so both describe the same link.
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BatchWorkFeed>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Default);
        public double WorkOrderId
        {
            get { return (double)this.GetRefId(WorkOrderIdProperty); }
            set { this.SetRefId(WorkOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<BatchWorkFeed>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }
        [Label("交易日期")]
        public static readonly Property<DateTime> TranDateProperty =
            P<BatchWorkFeed>.Register(e => e.TranDate);
        public DateTime TranDate
        {
            get { return GetProperty(TranDateProperty); }
            set { SetProperty(TranDateProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<OrderState> OrderStatusProperty =
            P<BatchWorkFeed>.Register(e => e.OrderStatus);
        public OrderState OrderStatus
        {
            get { return this.GetProperty(OrderStatusProperty); }
            set { this.SetProperty(OrderStatusProperty, value); }
        }

        /// <summary>
        /// View properties follow a path through WorkOrder (here WorkOrder.Product.Code) and have
        /// only getters, so their values come from the referenced work order and product, never
        /// from input on this entity.
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<BatchWorkFeed>.RegisterView(e => e.ItemCode, p => p.WorkOrder.Product.Code);
        public string ItemCode
        {
            get { return this.GetProperty(ItemCodeProperty); }
        }

        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty =
            P<BatchWorkFeed>.RegisterView(e => e.ItemName, p => p.WorkOrder.Product.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty =
            P<BatchWorkFeed>.RegisterView(e => e.SaleOrderNo, p => p.WorkOrder.SaleOrderNo);
        public string SaleOrderNo
        {
            get { return this.GetProperty(SaleOrderNoProperty); }
        }
        [Label("销售订单行号")]
        public static readonly Property<string> SaleOrderLineNoProperty =
            P<BatchWorkFeed>.RegisterView(e => e.SaleOrderLineNo, p => p.WorkOrder.SaleOrderLineNo);
        public string SaleOrderLineNo
        {
            get { return this.GetProperty(SaleOrderLineNoProperty); }
        }

        /// <summary>
        /// PlanQty and FinishQty mirror the work order's own quantities, so a work order with plan
        /// 100 and finished 40 shows those same two numbers here.
        /// </summary>
        [Label("计划数量")]
        public static readonly Property<decimal> PlanQtyProperty =
            P<BatchWorkFeed>.RegisterView(e => e.PlanQty, p => p.WorkOrder.PlanQty);
        public decimal PlanQty
        {
            get { return this.GetProperty(PlanQtyProperty); }
        }
        
        [Label("完工数量")]
        public static readonly Property<decimal> FinishQtyProperty =
            P<BatchWorkFeed>.RegisterView(e => e.FinishQty, p => p.WorkOrder.FinishQty);
        public decimal FinishQty
        {
            get { return this.GetProperty(FinishQtyProperty); }
        }
        
        /// <summary>
        /// The id is read and written as double?, so a feed can exist with no shipping warehouse;
        /// ShippingWH below is registered against this id.
        /// </summary>
        [Label("发货仓库")]
        public static readonly IRefIdProperty
            ShippingWHIdProperty = P<BatchWorkFeed>.RegisterRefId<double>(e => e.ShippingWHId, ReferenceType.Default);
        public double?
            ShippingWHId
        {
            get { return (double?)this.GetRefNullableId(ShippingWHIdProperty); }
            set { SetRefNullableId(ShippingWHIdProperty, value); }
        }
        public static readonly RefEntityProperty<Warehouse> ShippingWHProperty =
            P<BatchWorkFeed>.RegisterRef(e => e.ShippingWH, ShippingWHIdProperty);
        public Warehouse ShippingWH
        {
            get { return this.GetRefEntity(ShippingWHProperty); }
            set { this.SetRefEntity(ShippingWHProperty, value); }
        }

        /// <summary>
        /// A plain stored string, set directly rather than derived from the warehouse reference.
        /// </summary>
        [Label("货主编码")]
        public static readonly Property<string>
            ShipperCodeProperty = P<BatchWorkFeed>.Register(e => e.ShipperCode);
        public string ShipperCode
        {
            get { return this.GetProperty(ShipperCodeProperty); }
            set { this.SetProperty(ShipperCodeProperty, value); }
        }

        /// <summary>
        /// Settable, but the config gives it no column, so its value is not stored in
        /// WorkFeed_Batch with the rest of the entity.
        /// </summary>
        [Label("发货仓库编码")]
        public static readonly Property<string>
            ShippingWHCodeProperty = P<BatchWorkFeed>.Register(e => e.ShippingWHCode);
        public string ShippingWHCode
        {
            get { return this.GetProperty(ShippingWHCodeProperty); }
            set { this.SetProperty(ShippingWHCodeProperty, value); }
        }
    }
    /// <summary>
    /// Table mapping for BatchWorkFeed, kept internal to this assembly.
    /// </summary>
    internal class BatchWorkFeedConfig : EntityConfig<BatchWorkFeed>
    {
        protected override void ConfigMeta()
        {
            // Maps every registered property first, so the next line can take one of them back
            // out.
            this.Meta.MapTable("WorkFeed_Batch").MapAllProperties();
            // Must run after MapAllProperties; without it ShippingWHCode would be given a column
            // in WorkFeed_Batch.
            this.Meta.Property(BatchWorkFeed.ShippingWHCodeProperty).DontMapColumn();
            this.Meta.EnablePhantoms();
        }
    }
    #endregion
}
