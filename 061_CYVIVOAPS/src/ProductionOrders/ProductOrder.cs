/*
 * Defines the production order root entity as a set of statically registered property descriptors,
 * each paired with a CLR property whose accessors hand off to the DataEntity helpers
 * GetProperty/SetProperty, GetRefId/GetRefNullableId or GetRefEntity. Scalar fields are stored on
 * the order. Properties registered with RegisterView have only getters and take their value from a
 * path through a referenced entity such as Item, Customer, Factory or ProductBom. Each reference
 * is declared as a pair: an id descriptor registered first, then an entity descriptor registered
 * against that id, so the two must stay together. The order also points to itself through split,
 * merge and top-order references, and class attributes attach a query criteria type and five
 * config types.
 */
using System;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.APS.ProductionOrders.Configs;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.Common.Users;
using CYVIVO.Resources.Enterprises;

#nullable disable
namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// 生产订单
    /// </summary>
    [ConditionQueryType(typeof(ProductOrderCriteria))]
    [RootEntity]
    [DisplayMember(nameof(Code))]
    [Label("生产订单")]
    [Serializable]
    [EntityWithConfig(typeof(ProductOrderNoConfig))]
    [EntityWithConfig(typeof(MergeProOrderNoConfig))]
    [EntityWithConfig(typeof(PlanNoConfig))]
    [EntityWithConfig(typeof(CombinedOrderCodeNoConfig))]
    [EntityWithConfig(typeof(ProductOrderBomConfig))]
    public class ProductOrder : DataEntity
    {
        /// <summary>
        /// 订单状态常量
        /// </summary>
        public static class OrderStates
        {
            /// <summary>
            /// Exposes the same ProductOrderState value under ProductOrder.OrderStates. Because it
            /// is a const, code that uses this alias compiles the enum value into itself.
            /// </summary>
            public const ProductOrderState 已停工 = ProductOrderState.已停工;
        }

        /// <summary>
        /// Stamps the audit fields when an order is constructed, so a new order starts with the
        /// same identity as both creator and updater.
        /// </summary>
        public ProductOrder()
        {
            this.CreateBy = AppRuntime.IdentityId;
            // DateTime.Now is local time and is called separately for CreateDate and UpdateDate,
            // so the two stamps can differ by a few ticks and should not be compared for exact
            // equality.
            this.CreateDate = DateTime.Now;
            this.UpdateBy = AppRuntime.IdentityId;
            this.UpdateDate = DateTime.Now;
        }

        /// <summary>
        /// A public compile-time constant, so other code can refer to the ORDER_TYPE key through
        /// the entity type.
        /// </summary>
        public const string Order_Type = "ORDER_TYPE";

        /// <summary>
        /// 订单编号
        /// </summary>
        [Required()]
        [NotDuplicate()]
        [MaxLength(80)]
        [Label("订单编号")]
        public static readonly Property<string> CodeProperty = P<ProductOrder>.Register(e => e.Code);
        /// <summary>
        /// Both accessors go through CodeProperty, so the required, not-duplicate and 80-character
        /// attributes on that descriptor are the place where its rules are declared.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 订单数量
        /// </summary>
        [MinValue(0)]
        [Label("订单数量")]
        public static readonly Property<decimal> QtyProperty = P<ProductOrder>.Register(e => e.Qty);
        /// <summary>
        /// The descriptor declares a minimum of 0, so a zero quantity is within range and a
        /// negative one is not.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Required()]
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<ProductOrder>.Register(e => e.RequireDelivery);
        /// <summary>
        /// The customer delivery date is a non-nullable DateTime, unlike RawMaterialDate or
        /// SuggestStart below, which can hold null.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ProductOrder>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        /// <summary>
        /// Read-only view whose value is declared as the path Customer.Name. It changes when
        /// CustomerId or Customer changes, never by assignment here.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// 工厂交期
        /// </summary>
        [Required()]
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<ProductOrder>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// The factory delivery date is stored separately from RequireDelivery, and nothing in this
        /// class relates the two dates.
        /// </summary>
        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [MinValue(1)]
        [MaxValue(100)]
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<ProductOrder>.Register(e => e.Priority);
        /// <summary>
        /// The declared range is 1 to 100 inclusive. If the value is left at the int default of 0,
        /// it sits below that range until a priority is assigned.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 销售订单编号
        /// </summary>
        [MaxLength(500)]
        [Label("销售订单编号")]
        public static readonly Property<string> SaleNoProperty = P<ProductOrder>.Register(e => e.SaleNo);
        /// <summary>
        /// Allows up to 500 characters, far more than Code's 80, so it is not bound by the order
        /// number's length.
        /// </summary>
        public string SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }

        /// <summary>
        /// 齐料日期
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<ProductOrder>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// Nullable, so null means no material-ready date has been set.
        /// </summary>
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> RelevantCodeProperty = P<ProductOrder>.Register(e => e.RelevantCode);
        /// <summary>
        /// Free text with no length or required attribute on its descriptor.
        /// </summary>
        public string RelevantCode
        {
            get { return GetProperty(RelevantCodeProperty); }
            set { SetProperty(RelevantCodeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProductOrderState> OrderStateProperty = P<ProductOrder>.Register(e => e.OrderState);
        /// <summary>
        /// Holds a ProductOrderState. OrderStates above mirrors one member of this enum for direct
        /// reference.
        /// </summary>
        public ProductOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>
        /// 客户表识
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<ProductOrder>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Default);
        /// <summary>
        /// Registered with RegisterRefId&lt;double&gt;, read through GetRefId and then cast to
        /// double?, so a missing customer reads as null. The Customer property below is bound to
        /// this id descriptor.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<ProductOrder>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// Entity side of the customer reference, registered against CustomerIdProperty. Reading
        /// and writing go through GetRefEntity and SetRefEntity on the same pair.
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        /// <summary>
        /// 数据来源
        /// </summary>
        [Label("数据来源")]
        public static readonly Property<DataSource> DataSourceProperty = P<ProductOrder>.Register(e => e.DataSource);
        /// <summary>
        /// Records which DataSource value the order came from. The constructor does not set it; it
        /// sets only the audit fields.
        /// </summary>
        public DataSource DataSource
        {
            get { return GetProperty(DataSourceProperty); }
            set { SetProperty(DataSourceProperty, value); }
        }

        /// <summary>
        /// 物料表识
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductOrder>.RegisterRefId(e => e.ItemId, ReferenceType.Default);
        /// <summary>
        /// A non-nullable id, read through GetRefId and unboxed to double, unlike the nullable
        /// references that use GetRefNullableId. Item and the item-based view properties below all
        /// depend on this reference.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductOrder>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// Entity side of the item reference. ItemCode, ProductModelName, ItemSourceType and
        /// ItemSpecificationModel read along paths that start here.
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductOrder>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Read-only view of Item.Code. Unlike ItemName below, it is not stored on the order.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [MaxLength(240)]
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductOrder>.Register(e => e.ItemName);
        /// <summary>
        /// Stored on the order with a 240-character limit and not derived from Item, so it keeps
        /// whatever value was assigned even if Item changes.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProductOrder>.Register(e => e.ItemExtProp);
        /// <summary>
        /// Stored text for the extension property, paired with ItemExtPropName below. No descriptor
        /// rule links the two fields.
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProductOrder>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// Labelled as the extension property value despite the Name suffix. It is a separate
        /// stored string with no length attribute.
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }


        /// <summary>
        /// 产品机型
        /// </summary>
        [Label("产品机型")]
        public static readonly Property<string> ProductModelNameProperty = P<ProductOrder>.RegisterView(e => e.ProductModelName, p => p.Item.Model.Name);
        /// <summary>
        /// A view that reaches through two hops, from Item to Item.Model, and then reads that
        /// model's Name.
        /// </summary>
        public string ProductModelName
        {
            get { return GetProperty(ProductModelNameProperty); }
        }

        /// <summary>
        /// 物料来源类型
        /// </summary>
        [Label("物料来源类型")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<ProductOrder>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
        /// <summary>
        /// Nullable view of Item.ItemSourceType, so the property type is ItemSourceType? even
        /// though it is read straight from the item.
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            get { return GetProperty(ItemSourceTypeProperty); }
        }

        /// <summary>
        /// 物料规格型号
        /// </summary>
        [Label("物料规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<ProductOrder>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Read-only view of the item's specification model, with no setter on the order.
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 建议开工日期
        /// </summary>
        [Label("建议开工日期")]
        public static readonly Property<DateTime?> SuggestStartProperty = P<ProductOrder>.Register(e => e.SuggestStart);
        /// <summary>
        /// Nullable suggested start date. Together with SuggestEnd it forms a window, but this
        /// class does not check that start comes before end.
        /// </summary>
        public DateTime? SuggestStart
        {
            get { return GetProperty(SuggestStartProperty); }
            set { SetProperty(SuggestStartProperty, value); }
        }

        /// <summary>
        /// 建议结束日期
        /// </summary>
        [Label("建议结束日期")]
        public static readonly Property<DateTime?> SuggestEndProperty = P<ProductOrder>.Register(e => e.SuggestEnd);
        /// <summary>
        /// Nullable suggested end date, set independently of SuggestStart at the entity level.
        /// </summary>
        public DateTime? SuggestEnd
        {
            get { return GetProperty(SuggestEndProperty); }
            set { SetProperty(SuggestEndProperty, value); }
        }

        /// <summary>
        /// 制程路线表识
        /// </summary>
        [Label("制程路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<ProductOrder>.RegisterRefId(e => e.ProcessTechRouteId, ReferenceType.Default);
        /// <summary>
        /// A nullable route id read through GetRefNullableId, so an order may carry no process
        /// route.
        /// </summary>
        public double? ProcessTechRouteId
        {
            get { return (double?)GetRefNullableId(ProcessTechRouteIdProperty); }
            set { SetRefNullableId(ProcessTechRouteIdProperty, value); }
        }

        /// <summary>
        /// 制程工艺路线
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<ProductOrder>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        /// <summary>
        /// Entity side of the route reference, registered against ProcessTechRouteIdProperty.
        /// </summary>
        public ProcessTechRoute ProcessTechRoute
        {
            get { return GetRefEntity(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }

        /// <summary>
        /// 制程工艺路线名称
        /// </summary>
        [Label("制程工艺路线名称")]
        public static readonly Property<string> ProcessTechRouteNameProperty = P<ProductOrder>.Register(e => e.ProcessTechRouteName);
        /// <summary>
        /// A stored name, not a view of ProcessTechRoute. Nothing in this class copies the route's
        /// name into it, so the two can diverge.
        /// </summary>
        public string ProcessTechRouteName
        {
            get { return GetProperty(ProcessTechRouteNameProperty); }
            set { SetProperty(ProcessTechRouteNameProperty, value); }
        }

        /// <summary>
        /// 拆单父订单表识
        /// </summary>
		/// <remarks>
		/// 用于订单生成
		/// </remarks>
        public static readonly IRefIdProperty SplitProductOrderIdProperty = P<ProductOrder>.RegisterRefId(e => e.SplitProductOrderId, ReferenceType.Default);
        /// <summary>
        /// Nullable self-reference to the split parent order, null when no split parent is set.
        /// </summary>
        public double? SplitProductOrderId
        {
            get { return (double?)GetRefNullableId(SplitProductOrderIdProperty); }
            set { SetRefNullableId(SplitProductOrderIdProperty, value); }
        }

        /// <summary>
        /// 拆单父订单
        /// </summary>
		/// <remarks>
		/// 拆出子单后，不会在进行拆分
		/// </remarks>
        public static readonly RefEntityProperty<ProductOrder> SplitProductOrderProperty = P<ProductOrder>.RegisterRef(e => e.SplitProductOrder, SplitProductOrderIdProperty);
        /// <summary>
        /// Entity side of the split parent. It is typed ProductOrder, so loading it yields another
        /// order with its own split, merge and top references.
        /// </summary>
        public ProductOrder SplitProductOrder
        {
            get { return GetRefEntity(SplitProductOrderProperty); }
            set { SetRefEntity(SplitProductOrderProperty, value); }
        }

        //合单
        /// <summary>
        /// 合单父订单表识
        /// </summary>
		/// <remarks>
		/// 用于订单合并
		/// </remarks>
        public static readonly IRefIdProperty MergeProductOrderIdProperty = P<ProductOrder>.RegisterRefId(e => e.MergeProductOrderId, ReferenceType.Default);
        /// <summary>
        /// Nullable self-reference to the merge parent. It is independent of SplitProductOrderId,
        /// so nothing here stops an order from carrying both.
        /// </summary>
        public double? MergeProductOrderId
        {
            get { return (double?)GetRefNullableId(MergeProductOrderIdProperty); }
            set { SetRefNullableId(MergeProductOrderIdProperty, value); }
        }

        /// <summary>
        /// 合单父订单
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> MergeProductOrderProperty = P<ProductOrder>.RegisterRef(e => e.MergeProductOrder, MergeProductOrderIdProperty);
        /// <summary>
        /// Entity side of the merge parent, registered against MergeProductOrderIdProperty.
        /// </summary>
        public ProductOrder MergeProductOrder
        {
            get { return GetRefEntity(MergeProductOrderProperty); }
            set { SetRefEntity(MergeProductOrderProperty, value); }
        }

        /// <summary>
        /// 拆合类型
        /// </summary>
        [Label("拆合类型")]
        public static readonly Property<OrderChangeType> ChangeTypeProperty = P<ProductOrder>.Register(e => e.ChangeType);
        /// <summary>
        /// Holds the split-or-merge OrderChangeType. This class does not derive it from which
        /// parent reference is set, so this value and the parent ids are assigned independently.
        /// </summary>
        public OrderChangeType ChangeType
        {
            get { return GetProperty(ChangeTypeProperty); }
            set { SetProperty(ChangeTypeProperty, value); }
        }

        /// <summary>
        /// 订单关系清单
        /// </summary>
        public static readonly ListProperty<EntityList<ProductOrderRelation>> ProductOrderRelationListProperty = P<ProductOrder>.RegisterList(e => e.ProductOrderRelationList);
        /// <summary>
        /// Getter only, so callers work with the returned list instead of replacing it. The list is
        /// obtained through GetLazyList rather than GetProperty.
        /// </summary>
        public EntityList<ProductOrderRelation> ProductOrderRelationList { get { return GetLazyList(ProductOrderRelationListProperty); } }

        /// <summary>
        /// 顶级订单表识
        /// </summary>
        public static readonly IRefIdProperty TopOrderIdProperty = P<ProductOrder>.RegisterRefId(e => e.TopOrderId, ReferenceType.Default);
        /// <summary>
        /// Nullable self-reference to the top order. Nothing here fills it from SplitProductOrder
        /// or MergeProductOrder.
        /// </summary>
        public double? TopOrderId
        {
            get { return (double?)GetRefNullableId(TopOrderIdProperty); }
            set { SetRefNullableId(TopOrderIdProperty, value); }
        }

        /// <summary>
        /// 顶级订单
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> TopOrderProperty = P<ProductOrder>.RegisterRef(e => e.TopOrder, TopOrderIdProperty);
        /// <summary>
        /// Entity side of the top-order reference, registered against TopOrderIdProperty.
        /// </summary>
        public ProductOrder TopOrder
        {
            get { return GetRefEntity(TopOrderProperty); }
            set { SetRefEntity(TopOrderProperty, value); }
        }

        /// <summary>
        /// 分配工厂表识
        /// </summary>
        [Label("分配工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<ProductOrder>.RegisterRefId(e => e.FactoryId, ReferenceType.Default);
        /// <summary>
        /// Nullable id of the assigned factory. FactoryName at the end of the class reads through
        /// this reference, not through AppointFactory.
        /// </summary>
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// 分配工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> FactoryProperty = P<ProductOrder>.RegisterRef(e => e.Factory, FactoryIdProperty);
        /// <summary>
        /// Entity side of the assigned factory, an Enterprise, whose Name feeds the FactoryName
        /// view.
        /// </summary>
        public Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }
        /// <summary>
        /// 订单类型
        /// </summary>
        [Label("订单类型")]
        public static readonly Property<ProductOrderType?> OrderTypeProperty = P<ProductOrder>.Register(e => e.OrderType);
        /// <summary>
        /// A nullable ProductOrderType enum. DemandOrderType below is a separate free-text field,
        /// not a view of this one.
        /// </summary>
        public ProductOrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// 需求订单类型
        /// </summary>
        [Label("需求订单类型")]
        public static readonly Property<string> DemandOrderTypeProperty = P<ProductOrder>.Register(e => e.DemandOrderType);
        /// <summary>
        /// Held as a string rather than an enum, so any text can be stored and no set of values is
        /// enforced here.
        /// </summary>
        public string DemandOrderType
        {
            get { return GetProperty(DemandOrderTypeProperty); }
            set { SetProperty(DemandOrderTypeProperty, value); }
        }

        /// <summary>
        /// 瓶颈计划单号
        /// </summary>
        public static readonly Property<string> BottleneckPlanNoProperty = P<ProductOrder>.Register(e => e.BottleneckPlanNo);
        /// <summary>
        /// Stored plan number text, with neither a label nor a length attribute on its descriptor.
        /// </summary>
        public string BottleneckPlanNo
        {
            get { return GetProperty(BottleneckPlanNoProperty); }
            set { SetProperty(BottleneckPlanNoProperty, value); }
        }

        /// <summary>
        /// 评审状态
        /// </summary>
        [Label("评审状态")]
        public static readonly Property<ReviewStatus> ReviewStatusProperty = P<ProductOrder>.Register(e => e.ReviewStatus);
        /// <summary>
        /// Review state held as a non-nullable ReviewStatus enum, separate from both OrderState and
        /// RealStatus.
        /// </summary>
        public ReviewStatus ReviewStatus
        {
            get { return GetProperty(ReviewStatusProperty); }
            set { SetProperty(ReviewStatusProperty, value); }
        }

        /// <summary>
        /// 实单状态
        /// </summary>
        [Label("实单状态")]
        public static readonly Property<RealStatus> RealStatusProperty = P<ProductOrder>.Register(e => e.RealStatus);
        /// <summary>
        /// Real-order state as a RealStatus enum, tracked apart from OrderState and ReviewStatus.
        /// </summary>
        public RealStatus RealStatus
        {
            get { return GetProperty(RealStatusProperty); }
            set { SetProperty(RealStatusProperty, value); }
        }

        /// <summary>
        /// 指派人员表识
        /// </summary>
        public static readonly IRefIdProperty AssignUserIdProperty = P<ProductOrder>.RegisterRefId<double>(e => e.AssignUserId, ReferenceType.Default);
        /// <summary>
        /// Registered with RegisterRefId&lt;double&gt; like CustomerId, but read through
        /// GetRefNullableId, so an order can have no assignee.
        /// </summary>
        public double? AssignUserId
        {
            get { return (double?)GetRefNullableId(AssignUserIdProperty); }
            set { SetRefNullableId(AssignUserIdProperty, value); }
        }

        /// <summary>
        /// 指派人员
        /// </summary>
        public static readonly RefEntityProperty<User> AssignUserProperty = P<ProductOrder>.RegisterRef(e => e.AssignUser, AssignUserIdProperty);
        /// <summary>
        /// Entity side of the assignee reference, a User, registered against AssignUserIdProperty.
        /// </summary>
        public User AssignUser
        {
            get { return GetRefEntity(AssignUserProperty); }
            set { SetRefEntity(AssignUserProperty, value); }
        }

        /// <summary>
        /// 分配日期
        /// </summary>
        [Label("分配日期")]
        public static readonly Property<DateTime?> AssignDateProperty = P<ProductOrder>.Register(e => e.AssignDate);
        /// <summary>
        /// Nullable assignment date. Nothing in this class sets it when AssignUser is set.
        /// </summary>
        public DateTime? AssignDate
        {
            get { return GetProperty(AssignDateProperty); }
            set { SetProperty(AssignDateProperty, value); }
        }

        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<ProductOrder>.Register(e => e.AssignBasis);
        /// <summary>
        /// Free text recording the basis for the assignment, with no length attribute.
        /// </summary>
        public string AssignBasis
        {
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// 是否锁定
        /// </summary>
        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<ProductOrder>.Register(e => e.IsLocked);
        /// <summary>
        /// A plain bool flag. No setter in this class checks it, so the entity itself does not
        /// block edits on a locked order.
        /// </summary>
        public bool IsLocked
        {
            get { return GetProperty(IsLockedProperty); }
            set { SetProperty(IsLockedProperty, value); }
        }

        /// <summary>
        /// 订单属地
        /// </summary>
        [Label("订单属地")]
        public static readonly Property<string> OrderAreaProperty = P<ProductOrder>.Register(e => e.OrderArea);
        /// <summary>
        /// Free-text order area with no length or required attribute.
        /// </summary>
        public string OrderArea
        {
            get { return GetProperty(OrderAreaProperty); }
            set { SetProperty(OrderAreaProperty, value); }
        }

        /// <summary>
        /// 到货日期
        /// </summary>
        [Label("到货日期")]
        public static readonly Property<DateTime?> ArrivalDateProperty = P<ProductOrder>.Register(e => e.ArrivalDate);
        /// <summary>
        /// Nullable arrival date. Null means none has been recorded.
        /// </summary>
        public DateTime? ArrivalDate
        {
            get { return GetProperty(ArrivalDateProperty); }
            set { SetProperty(ArrivalDateProperty, value); }
        }

        /// <summary>
        /// 指定工厂表识
        /// </summary>
        [Label("指定工厂")]
        public static readonly IRefIdProperty AppointFactoryIdProperty = P<ProductOrder>.RegisterRefId(e => e.AppointFactoryId, ReferenceType.Default);
        /// <summary>
        /// The designated factory, kept separate from the assigned FactoryId. Both reference
        /// Enterprise, and nothing here requires them to match.
        /// </summary>
        public double? AppointFactoryId
        {
            get { return (double?)GetRefNullableId(AppointFactoryIdProperty); }
            set { SetRefNullableId(AppointFactoryIdProperty, value); }
        }

        /// <summary>
        /// 指定工厂
        /// </summary>
        public static readonly RefEntityProperty<Enterprise> AppointFactoryProperty = P<ProductOrder>.RegisterRef(e => e.AppointFactory, AppointFactoryIdProperty);
        /// <summary>
        /// Entity side of the designated factory, registered against AppointFactoryIdProperty.
        /// </summary>
        public Enterprise AppointFactory
        {
            get { return GetRefEntity(AppointFactoryProperty); }
            set { SetRefEntity(AppointFactoryProperty, value); }
        }

        /// <summary>
        /// 订单组
        /// </summary>
        [Label("订单组")]
        public static readonly Property<string> OrderGroupProperty = P<ProductOrder>.Register(e => e.OrderGroup);
        /// <summary>
        /// Free-text order group, not tied to any reference.
        /// </summary>
        public string OrderGroup
        {
            get { return GetProperty(OrderGroupProperty); }
            set { SetProperty(OrderGroupProperty, value); }
        }

        /// <summary>
        /// 组合订单号
        /// </summary>
        [MaxLength(80)]
        [Label("组合订单号")]
        public static readonly Property<string> CombinedOrderCodeProperty = P<ProductOrder>.Register(e => e.CombinedOrderCode);
        /// <summary>
        /// Has the same 80-character limit as Code. CombinedOrderCodeNoConfig is attached at class
        /// level alongside it.
        /// </summary>
        public string CombinedOrderCode
        {
            get { return GetProperty(CombinedOrderCodeProperty); }
            set { SetProperty(CombinedOrderCodeProperty, value); }
        }

        /// <summary>
        /// 组合物料表识
        /// </summary>
        [Label("组合物料")]
        public static readonly IRefIdProperty CombinedItemIdProperty = P<ProductOrder>.RegisterRefId(e => e.CombinedItemId, ReferenceType.Default);
        /// <summary>
        /// A second, nullable Item reference besides ItemId, so an order can carry a combined item
        /// distinct from its main item.
        /// </summary>
        public double? CombinedItemId
        {
            get { return (double?)GetRefNullableId(CombinedItemIdProperty); }
            set { SetRefNullableId(CombinedItemIdProperty, value); }
        }

        /// <summary>
        /// 组合物料
        /// </summary>
        public static readonly RefEntityProperty<Item> CombinedItemProperty = P<ProductOrder>.RegisterRef(e => e.CombinedItem, CombinedItemIdProperty);
        /// <summary>
        /// Entity side of the combined item reference, registered against CombinedItemIdProperty.
        /// </summary>
        public Item CombinedItem
        {
            get { return GetRefEntity(CombinedItemProperty); }
            set { SetRefEntity(CombinedItemProperty, value); }
        }


        /// <summary>
        /// 指定产品Bom表识
        /// </summary>
        [Label("指定产品BOM")]
        public static readonly IRefIdProperty ProductBomIdProperty = P<ProductOrder>.RegisterRefId(e => e.ProductBomId, ReferenceType.Default);
        /// <summary>
        /// Nullable id of the designated BOM. The Version view below reads through this reference.
        /// </summary>
        public double? ProductBomId
        {
            get { return (double?)GetRefNullableId(ProductBomIdProperty); }
            set { SetRefNullableId(ProductBomIdProperty, value); }
        }

        /// <summary>
        /// 指定产品Bom
        /// </summary>
        public static readonly RefEntityProperty<ProductBom> ProductBomProperty = P<ProductOrder>.RegisterRef(e => e.ProductBom, ProductBomIdProperty);
        /// <summary>
        /// Entity side of the designated BOM, registered against ProductBomIdProperty.
        /// </summary>
        public ProductBom ProductBom
        {
            get { return GetRefEntity(ProductBomProperty); }
            set { SetRefEntity(ProductBomProperty, value); }
        }


        /// <summary>
        /// 指定BOM版本号
        /// </summary>
        [Label("指定BOM版本号")]
        public static readonly Property<string> VersionProperty = P<ProductOrder>.RegisterView(e => e.Version, p => p.ProductBom.Version);
        /// <summary>
        /// View of ProductBom.Version, so it reflects the designated BOM rather than anything
        /// stored on the order.
        /// </summary>
        public string Version
        {
            get { return GetProperty(VersionProperty); }
        }

        /// <summary>
        /// 分配工厂名称
        /// </summary>
        [Label("分配工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<ProductOrder>.RegisterView(e => e.FactoryName, p => p.Factory.Name);
        /// <summary>
        /// View of Factory.Name, the assigned factory. The designated AppointFactory has no
        /// matching name view in this class.
        /// </summary>
        public string FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
        }
    }
}
