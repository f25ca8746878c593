/*
 * Defines a root entity keyed by double ids, and its mapping config, for rows that pair a
 * production order with an item, a customer, a factory and a top-level order. Each reference is
 * stored as an id property, with a companion property that loads the referenced entity through
 * that id. Read-only view properties pull names, quantities, priority and dates through the Item,
 * Customer and ProductOrder references by path expressions. AssignOrder and AllotMarking are
 * excluded from column mapping in the config, so they exist only on loaded objects. Lists of these
 * rows come from NotAssignOrderCriteria, which the ConditionQueryType attribute names as the query
 * type.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

using CYVIVO.APS.ProductionOrders;
using CYVIVO.Domain.Query;
using ITM = CYVIVO.Items;
using CSM = CYVIVO.CSM;
using RES = CYVIVO.Resources;
using CYVIVO.APS.Kitting;

namespace CYVIVO.APS.AdvancePlan.WebAdvancePlans
{
    /// <summary>
    /// ConditionQueryType links this entity to NotAssignOrderCriteria, whose Fetch loads lists of
    /// it through WebAPlanController.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("未分配订单")]
    [ConditionQueryType(typeof(NotAssignOrderCriteria))]
    public class NotAssignOrder:Entity<double>
    {
        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly IRefIdProperty ProductOrderIdProperty = P<NotAssignOrder>.RegisterRefId<double>(e => e.ProductOrderId, ReferenceType.Strong);

        /// <summary>
        /// 生产订单
        /// </summary>
        public double ProductOrderId
        {
            // The id is registered as a strong, non-nullable reference, so the getter casts
            // straight to double, with no null case.
            get { return (double)GetRefId(ProductOrderIdProperty); }
            set { SetRefId(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// Pairs the loaded ProductOrder with ProductOrderIdProperty; the path-based view
        /// properties further down read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<NotAssignOrder>.RegisterRef<ProductOrder>(e => e.ProductOrder, ProductOrderIdProperty);

        public CYVIVO.APS.ProductionOrders.ProductOrder ProductOrder
        {
            get { return GetRefEntity<CYVIVO.APS.ProductionOrders.ProductOrder>(ProductOrderProperty); }
            set { SetRefEntity(ProductOrderProperty, value); }
        }

        /// <summary>
        /// 分配标记
        /// </summary>
        [Label("分配标记")]
        public static readonly Property<string> AllotMarkingProperty = P<NotAssignOrder>.Register<string>(e => e.AllotMarking);

        /// <summary>
        /// 分配标记
        /// </summary>
        public string AllotMarking
        {
            // AllotMarking is excluded from column mapping in the config, so a value set here is
            // held only on the object and is not loaded from a column.
            get { return GetProperty<string>(AllotMarkingProperty); }
            set { SetProperty(AllotMarkingProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<NotAssignOrder>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Strong);

        /// <summary>
        /// 物料编码
        /// </summary>
        public double ItemId
        {
            // The item reference is non-nullable like ProductOrderId, so every row carries an item
            // id.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<NotAssignOrder>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<NotAssignOrder>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Strong);

        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // The nullable accessors let a row without a customer return null instead of a zero
            // id.
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { SetRefNullableId(CustomerIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.CSM.Customers.Customer> CustomerProperty = P<NotAssignOrder>.RegisterRef<CYVIVO.CSM.Customers.Customer>(e => e.Customer, CustomerIdProperty);

        public CYVIVO.CSM.Customers.Customer Customer
        {
            get { return GetRefEntity<CYVIVO.CSM.Customers.Customer>(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 分配顺序
        /// </summary>
        [Label("分配顺序")]
        public static readonly Property<int?> AssignOrderProperty = P<NotAssignOrder>.Register<int?>(e => e.AssignOrder);

        /// <summary>
        /// 分配顺序
        /// </summary>
        public int? AssignOrder
        {
            // AssignOrder is also excluded from column mapping, so it stays null on loaded rows
            // until code sets it.
            get { return GetProperty<int?>(AssignOrderProperty); }
            set { SetProperty(AssignOrderProperty, value); }
        }

        /// <summary>
        /// 分配工厂
        /// </summary>
        [Label("分配工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<NotAssignOrder>.RegisterRefId<double>(e => e.FactoryId, ReferenceType.Strong);

        /// <summary>
        /// 分配工厂
        /// </summary>
        public double? FactoryId
        {
            // Read through the nullable accessors, so a row with no factory set yields null.
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> FactoryProperty = P<NotAssignOrder>.RegisterRef<CYVIVO.Resources.Enterprises.Enterprise>(e => e.Factory, FactoryIdProperty);

        public CYVIVO.Resources.Enterprises.Enterprise Factory
        {
            get { return GetRefEntity<CYVIVO.Resources.Enterprises.Enterprise>(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        [Label("开始日期")]
        public static readonly Property<DateTime?> BeginDateProperty = P<NotAssignOrder>.Register<DateTime?>(e => e.BeginDate);

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime? BeginDate
        {
            // BeginDate and EndDate are plain nullable properties with setters, unlike the
            // getter-only view values that follow.
            get { return GetProperty<DateTime?>(BeginDateProperty); }
            set { SetProperty(BeginDateProperty, value); }
        }

        /// <summary>
        /// 结束日期
        /// </summary>
        [Label("结束日期")]
        public static readonly Property<DateTime?> EndDateProperty = P<NotAssignOrder>.Register<DateTime?>(e => e.EndDate);

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime? EndDate
        {
            get { return GetProperty<DateTime?>(EndDateProperty); }
            set { SetProperty(EndDateProperty, value); }
        }

        /// <summary>
        /// A second reference to ProductOrder, separate from ProductOrderId; it carries no Label
        /// and is read as nullable, so a row may have no top-level order.
        /// </summary>
        public static readonly IRefIdProperty TopOrderIdProperty = P<NotAssignOrder>.RegisterRefId<double>(e => e.TopOrderId, ReferenceType.Strong);

        public double? TopOrderId
        {
            get { return (double?)GetRefNullableId(TopOrderIdProperty); }
            set { SetRefNullableId(TopOrderIdProperty, value); }
        }
        /// <summary>
        /// Loads the top-level ProductOrder from TopOrderIdProperty, independently of the
        /// ProductOrder reference above.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.APS.ProductionOrders.ProductOrder> TopOrderProperty = P<NotAssignOrder>.RegisterRef<CYVIVO.APS.ProductionOrders.ProductOrder>(e => e.TopOrder, TopOrderIdProperty);

        public CYVIVO.APS.ProductionOrders.ProductOrder TopOrder
        {
            get { return GetRefEntity<CYVIVO.APS.ProductionOrders.ProductOrder>(TopOrderProperty); }
            set { SetRefEntity(TopOrderProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<NotAssignOrder>.RegisterView<string>(e => e.ItemName,p=>p.Item.Name);

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // Getter only: the value is registered as a view over Item.Name, so it follows the
            // referenced item and cannot be set here.
            get { return GetProperty<string>(ItemNameProperty); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<NotAssignOrder>.RegisterView(e => e.ItemExtProp, p => p.ProductOrder.ItemExtProp); 
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // ItemExtProp and ItemExtPropName come from the ProductOrder reference, not from Item.
            get { return GetProperty<string>(ItemExtPropProperty); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<NotAssignOrder>.RegisterView(e => e.ItemExtPropName, p => p.ProductOrder.ItemExtPropName); 

        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty<string>(ItemExtPropNameProperty); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<NotAssignOrder>.RegisterView<string>(e => e.CustomerName,p=>p.Customer.Name);

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName
        {
            // Taken from Customer.Name; a row without a customer has no customer to read a name
            // from.
            get { return GetProperty<string>(CustomerNameProperty); }
        }

        /// <summary>
        /// 订单属地
        /// </summary>
        [Label("订单属地")]
        public static readonly Property<string> OrderAreaProperty = P<NotAssignOrder>.RegisterView(e => e.OrderArea, p => p.ProductOrder.OrderArea); 

        /// <summary>
        /// 订单属地
        /// </summary>
        public string OrderArea
        {
            // OrderArea is copied from ProductOrder.OrderArea by the view path.
            get { return GetProperty<string>(OrderAreaProperty); }
        }

        /// <summary>
        /// 订单数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<NotAssignOrder>.RegisterView(e => e.OrderQty, p => p.ProductOrder.Qty); 

        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal OrderQty
        {
            // Non-nullable decimal read from ProductOrder.Qty, the value
            // NotAssignOrderCriteria.Qty ranges are meant for.
            get { return GetProperty<decimal>(OrderQtyProperty); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<NotAssignOrder>.RegisterView(e => e.Priority, p => p.ProductOrder.Priority); 

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority
        {
            // Priority is a non-nullable int taken from ProductOrder.Priority.
            get { return GetProperty<int>(PriorityProperty); }
        }

        /// <summary>
        /// 销售订单编号
        /// </summary>
        [MaxLength(500)]
        [Label("销售订单编号")]
        public static readonly Property<string> SaleNoProperty = P<NotAssignOrder>.RegisterView(e => e.SaleNo, p => p.ProductOrder.SaleNo); 

        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleNo
        {
            // The MaxLength of 500 on SaleNoProperty bounds this string's length.
            get { return GetProperty<string>(SaleNoProperty); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<NotAssignOrder>.RegisterView(e => e.RequireDelivery, p => p.ProductOrder.RequireDelivery); 

        /// <summary>
        /// 客户交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // RequireDelivery and PromiseDelivery are non-nullable DateTime, while
            // OrderRawMaterialDate below is nullable.
            get { return GetProperty<DateTime>(RequireDeliveryProperty); }
        }

        /// <summary>
        /// 工厂交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<NotAssignOrder>.RegisterView(e => e.PromiseDelivery, p => p.ProductOrder.PromiseDelivery); 

        /// <summary>
        /// 工厂交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            get { return GetProperty<DateTime>(PromiseDeliveryProperty); }
        }

        /// <summary>
        /// 齐料日期
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> OrderRawMaterialDateProperty = P<NotAssignOrder>.RegisterView(e => e.OrderRawMaterialDate, p => p.ProductOrder.RawMaterialDate); 

        /// <summary>
        /// 齐料日期
        /// </summary>
        public DateTime? OrderRawMaterialDate
        {
            // Read from ProductOrder.RawMaterialDate; the property name here differs from the
            // source property.
            get { return GetProperty<DateTime?>(OrderRawMaterialDateProperty); }
        }
    }

    /// <summary>
    /// Configures NotAssignOrder through its generic argument, even though the config class name
    /// differs from the entity name.
    /// </summary>
    internal class NotAllotedOrderEntityConfig : EntityConfig<NotAssignOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, and the two DontMapColumn calls
            // that follow exclude AssignOrder and AllotMarking from that blanket mapping.
            Meta.MapView(() => null).MapAllProperties();
            Meta.DontMapColumn(Meta.Property(NotAssignOrder.AssignOrderProperty));
            Meta.DontMapColumn(Meta.Property(NotAssignOrder.AllotMarkingProperty));
            // Marks the entity as flat, so its rows are not handled as a parent–child tree.
            Meta.IsTreeEntity = false;
        }
    }
}
