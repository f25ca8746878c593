/*
 * Ties one shipping order to a wave plan as a child row of that plan, stores the seeding grid
 * number given to it, and exposes read-only fields projected from the linked shipping order. Each
 * reference is a pair: an id property registered with RegisterRefId, and an entity property
 * registered with RegisterRef over that same id, so the key and the entity accessor share one
 * slot. The wave plan id is registered as a Parent reference and the shipping order id as a Normal
 * one, in line with the ChildEntity marking on the class. The projection properties are registered
 * with RegisterView over paths that start at ShippingOrder and have no setters, so their values
 * come from the shipping order and not from this row.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Common;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources;
using CYVIVO.Core;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment
{
    ///<summary>
    ///波次计划发运单
    ///</summary>
    [Serializable, ChildEntity]
    [Label("波次计划发运单")]
    public class WaveShippingOrder : DataEntity
    {
        #region 引用属性

        /// <summary>
        /// 发运单主键ID
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<WaveShippingOrder>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Normal);
        /// <summary>
        /// 发运单主键ID
        /// </summary>
        public double ShippingOrderId
        {
            // Reads the key from the ref-id slot that ShippingOrderProperty is registered over, so
            // this id and the ShippingOrder entity accessor describe the same reference.
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set
            {
                // Writing the id here changes the key that the ShippingOrder accessor resolves
                // through.
                SetRefId(ShippingOrderIdProperty, value);
            }
        }
        /// <summary>
        /// 发运单
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<WaveShippingOrder>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        /// <summary>
        /// 发运单
        /// </summary>
        public ShippingOrder ShippingOrder
        {
            // The entity is resolved through ShippingOrderProperty, which was registered with
            // ShippingOrderIdProperty as its key.
            get { return GetRefEntity<ShippingOrder>(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
        /// <summary>
        /// 波次计划单ID
        /// </summary>
        public static readonly IRefIdProperty WavePlanIdProperty = P<WaveShippingOrder>.RegisterRefId(e => e.WavePlanId, ReferenceType.Parent);
        /// <summary>
        /// 波次计划单ID
        /// </summary>
        public double WavePlanId
        {
            // This is the Parent reference, the key that attaches this child row to its owning
            // wave plan.
            get { return (double)GetRefId(WavePlanIdProperty); }
            set { SetRefId(WavePlanIdProperty, value); }
        }
        /// <summary>
        /// 波次计划单
        /// </summary>
        public static readonly RefEntityProperty<WavePlan> WavePlanProperty = P<WaveShippingOrder>.RegisterRef(e => e.WavePlan, WavePlanIdProperty);
        /// <summary>
        /// 波次计划单
        /// </summary>
        public WavePlan WavePlan
        {
            // Keyed by WavePlanIdProperty, so setting the entity or the id goes through the same
            // reference.
            get { return GetRefEntity<WavePlan>(WavePlanProperty); }
            set { SetRefEntity(WavePlanProperty, value); }
        }
        #endregion 引用属性

        /// <summary>
        /// 播种格号
        /// </summary>
        [Label("播种格号")]
        public static readonly Property<int?> GridNumProperty = P<WaveShippingOrder>.Register(e => e.GridNum);
        /// <summary>
        /// 播种格号
        /// </summary>
        public int? GridNum
        {
            // Nullable, so a row with no grid assigned holds null rather than a number such as 0.
            get { return GetProperty(GridNumProperty); }
            set { SetProperty(GridNumProperty, value); }
        }

        #region 投影属性

        /// <summary>
        /// 单号
        /// </summary>
        [Label("单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<WaveShippingOrder>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        /// <summary>
        /// 单号
        /// </summary>
        public string ShippingOrderNo
        {
            // The value follows the path ShippingOrder.No given at registration; with no setter
            // here, the number is changed on the shipping order itself.
            get { return GetProperty(ShippingOrderNoProperty); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ShippingOrderState> StateProperty = P<WaveShippingOrder>.RegisterView(e => e.State, p => p.ShippingOrder.OrderState);
        /// <summary>
        /// 状态
        /// </summary>
        public ShippingOrderState State
        {
            // Projects the shipping order's OrderState under the shorter name State.
            get { return GetProperty(StateProperty); }
        }
        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<WaveShippingOrder>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        /// <summary>
        /// 订单类型
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }
        /// <summary>
        /// 单据小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TransactionProperty = P<WaveShippingOrder>.RegisterView(e => e.Transaction, p => p.ShippingOrder.Transaction.Name);
        /// <summary>
        /// 单据小类
        /// </summary>
        public string Transaction
        {
            // Goes one step past the shipping order and reads the Name of its Transaction, so the
            // projection is a display string, not the related entity.
            get { return GetProperty(TransactionProperty); }
        }
        /// <summary>
        /// 优先级类型
        /// </summary>
        [Label("优先级类型")]
        public static readonly Property<PriorityType> PriorityTypeProperty = P<WaveShippingOrder>.RegisterView(e => e.PriorityType, p => p.ShippingOrder.PriorityType);
        /// <summary>
        /// 优先级类型
        /// </summary>
        public PriorityType PriorityType
        {
            get { return GetProperty(PriorityTypeProperty); }
        }
        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime> DeliveryDateProperty = P<WaveShippingOrder>.RegisterView(e => e.DeliveryDate, p => p.ShippingOrder.DeliveryDate);
        /// <summary>
        /// 交货日期
        /// </summary>
        public DateTime DeliveryDate
        {
            // Declared as a non-nullable DateTime, matching the type of the projected DeliveryDate
            // path.
            get { return GetProperty(DeliveryDateProperty); }
        }
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerProperty = P<WaveShippingOrder>.RegisterView(e => e.Customer, p => p.ShippingOrder.Customer.Name);
        /// <summary>
        /// 客户
        /// </summary>
        public string Customer
        {
            // Like Transaction, this reads the Name of an entity the shipping order references
            // rather than the entity itself.
            get { return GetProperty(CustomerProperty); }
        }
        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierProperty = P<WaveShippingOrder>.RegisterView(e => e.Supplier, p => p.ShippingOrder.Supplier.Name);
        /// <summary>
        /// 供应商
        /// </summary>
        public string Supplier
        {
            get { return GetProperty(SupplierProperty); }
        }
        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseProperty = P<WaveShippingOrder>.RegisterView(e => e.Enterprise, p => p.ShippingOrder.Enterprise.Name);
        /// <summary>
        /// 生产部门
        /// </summary>
        public string Enterprise
        {
            // Reads the Name through ShippingOrder.Enterprise, one step further than the direct
            // fields above.
            get { return GetProperty(EnterpriseProperty); }
        }
        /// <summary>
        /// 运输公司
        /// </summary>
        [Label("运输公司")]
        public static readonly Property<string> TransportCompanyProperty = P<WaveShippingOrder>.RegisterView(e => e.TransportCompany, p => p.ShippingOrder.TransportCompany);
        /// <summary>
        /// 运输公司
        /// </summary>
        public string TransportCompany
        {
            // Taken straight from the shipping order's own TransportCompany, with no further step
            // to a Name as Customer, Supplier and Enterprise take.
            get { return GetProperty(TransportCompanyProperty); }
        }
        /// <summary>
        /// 是否部分发货
        /// </summary>
        [Label("是否部分发货")]
        public static readonly Property<bool> IsPartShippingProperty = P<WaveShippingOrder>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);
        /// <summary>
        /// 是否部分发货
        /// </summary>
        public bool IsPartShipping
        {
            // Projected from the shipping order's IsPartShipping.
            get { return GetProperty(IsPartShippingProperty); }
        }
        #endregion 投影属性
    }
}
