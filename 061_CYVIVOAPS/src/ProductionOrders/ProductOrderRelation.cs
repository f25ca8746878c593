/*
 * Stores a link between a main production order and a related production order, along with a
 * transfer batch, a transport time, a production-relation value and a process route node. It is
 * mapped to table APS_PRO_ORDER_REL and exposes item and route fields of the related order as
 * read-only view properties. The config class maps all properties to that table and indexes the
 * main-order id and the route-node id. Three validation rules follow. A relation rejects a
 * negative batch or transport time, a production order rejects a quantity of zero or below, and a
 * holiday is refused when the order controller reports arranged plans in its date range.
 */
namespace CYVIVO.APS.ProductionOrders
{
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using CYVIVO.APS.Common.Schedulings;
    using CYVIVO;
    using RootEntityAttribute = CYVIVO.Domain.RootEntityAttribute;
    using CYVIVO.Resources.Holidays;

    /// <summary>
    /// 订单关联关系
    /// </summary>
    [Serializable]
    [RootEntity]
	[Label("订单关联关系")]
    public class ProductOrderRelation : DataEntity
    {
        public ProductOrderRelation()
        {
            // A new relation starts with creator and last updater both set to the current
            // identity, and both dates come from the local clock (DateTime.Now), not UTC.
            CreateBy = AppRuntime.IdentityId;
            CreateDate = DateTime.Now;
            UpdateBy = AppRuntime.IdentityId;
            UpdateDate = DateTime.Now;
        }

		#region ProductOrderId

		public double ProductOrderId {
            get { return (double) GetRefId(ProductOrderIdProperty); }
            set { SetRefId(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// The main-order id is registered as an association reference, whereas the related-order
        /// id and route-node id below are registered as weak references.
        /// </summary>
        public static readonly IRefIdProperty ProductOrderIdProperty = P<ProductOrderRelation>.RegisterRefId<double> (e => e.ProductOrderId, ReferenceType.Association);

		#endregion ProductOrderId


        #region ProductOrder

        public ProductOrder ProductOrder
        {
            get { return GetRefEntity<ProductOrder>(ProductOrderProperty); }
            set { SetRefEntity(ProductOrderProperty, value); }
        }

        /// <summary>
        /// This property is registered against ProductOrderIdProperty, so the entity property and
        /// the id above describe the same reference.
        /// </summary>
        [Label("主订单")]
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<ProductOrderRelation>.RegisterRef(e => e.ProductOrder, ProductOrderIdProperty);

        #endregion ProductOrder

        #region RelationProductOrderId

		public double RelationProductOrderId {
            get { return (double)GetRefId(RelationProductOrderIdProperty); }
            set { SetRefId(RelationProductOrderIdProperty, value); }
        }

        /// <summary>
        /// This is the id of the second order in the pair; the view properties at the end of the
        /// class read their values through this reference.
        /// </summary>
        [Label("关联订单")]
        public static readonly IRefIdProperty RelationProductOrderIdProperty = P<ProductOrderRelation>.RegisterRefId<double>(e => e.RelationProductOrderId, ReferenceType.Weak);


        #endregion RelationProductOrderId

        #region RelationProductOrder

        public ProductOrder RelationProductOrder
        {
            get { return GetRefEntity<ProductOrder>(RelationProductOrderProperty); }
            set { SetRefEntity(RelationProductOrderProperty, value); }
        }

        public static readonly RefEntityProperty<ProductOrder> RelationProductOrderProperty = P<ProductOrderRelation>.RegisterRef(e => e.RelationProductOrder, RelationProductOrderIdProperty);

        #endregion RelationProductOrder

        #region TransferBatch

        public int TransferBatch
        {
            get { return GetProperty<int>(TransferBatchProperty); }
            set { this.SetProperty(TransferBatchProperty, value); }
        }

        /// <summary>
        /// MinValue(0) declares the lower bound in metadata; ProductOrderRelationRule checks the
        /// same bound when the entity is validated.
        /// </summary>
        [Label("转运批量")]
        [MinValue(0)]
        public static readonly Property<int> TransferBatchProperty = P<ProductOrderRelation>.Register(e => e.TransferBatch);


        #endregion TransferBatch

        #region TransportTime

        public int TransportTime
        {
            get { return GetProperty<int>(TransportTimeProperty); }
            set { this.SetProperty(TransportTimeProperty, value); }
        }

        /// <summary>
        /// The label gives the unit as seconds per unit, so a value of 5 reads as 5 seconds for
        /// each unit moved; negatives are rejected by ProductOrderRelationRule.
        /// </summary>
        [Label("运输时间(s/单位)")]
        [MinValue(0)]
        public static readonly Property<int> TransportTimeProperty = P<ProductOrderRelation>.Register(e => e.TransportTime);


        #endregion TransportTime

        #region ProductRelation

        public ProductRelation ProductRelation
        {
            get { return GetProperty<ProductRelation>(ProductRelationProperty); }
            set { this.SetProperty(ProductRelationProperty, value); }
        }

        /// <summary>
        /// ProductRelation is held as a plain stored property, not as a reference with an id pair
        /// like the orders and the route node.
        /// </summary>
        [Label("生产关系")]
        public static readonly Property<ProductRelation> ProductRelationProperty = P<ProductOrderRelation>.Register(e => e.ProductRelation);
        #endregion ProductRelation

        #region RelRouteNodeId

		public double RelRouteNodeId
        {
            get { return (double)GetRefId(RelRouteNodeIdProperty); }
            set { SetRefId(RelRouteNodeIdProperty, value); }
        }

        /// <summary>
        /// The route-node id is indexed in ProductOrderRelationConfig, so relations can be looked
        /// up by route node.
        /// </summary>
        [Label("制程工艺路线节点")]
        public static readonly IRefIdProperty RelRouteNodeIdProperty = P<ProductOrderRelation>.RegisterRefId<double>(e => e.RelRouteNodeId, ReferenceType.Weak);
        #endregion RelRouteNodeId

        #region RelRouteNode

        public CYVIVO.APS.ProcessTechRoutes.ProcessTechRouteNode RelRouteNode
        {
            get { return GetRefEntity<CYVIVO.APS.ProcessTechRoutes.ProcessTechRouteNode>(RelationRouteNodeProperty); }
            set { SetRefEntity(RelationRouteNodeProperty, value); }
        }

        /// <summary>
        /// Despite the different name, this is the entity half of the RelRouteNodeId reference, and
        /// RelRouteNode reads and writes through it.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.APS.ProcessTechRoutes.ProcessTechRouteNode> RelationRouteNodeProperty = P<ProductOrderRelation>.RegisterRef(e => e.RelRouteNode, RelRouteNodeIdProperty);


        #endregion RelRouteNode

        #region 虚拟属性

        /// <summary>
        /// The view properties have getters only and take their values from RelationProductOrder,
        /// not from the main ProductOrder; for example, ItemName returns the related order's
        /// ItemName.
        /// </summary>
        public static readonly Property<string> ItemNameProperty = P<ProductOrderRelation>.RegisterView(e => e.ItemName, p => p.RelationProductOrder.ItemName);
        public string ItemName {
            get { return GetProperty<string>(ItemNameProperty); }
        }

        [Label("物料扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<ProductOrderRelation>.RegisterView(e => e.ItemExtProp, p => p.RelationProductOrder.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty<string>(ItemExtPropProperty); }
        }

        [Label("物料扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<ProductOrderRelation>.RegisterView(e => e.ItemExtPropName, p => p.RelationProductOrder.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty<string>(ItemExtPropNameProperty); }
        }

        public static readonly Property<string> ProcessTechRouteNameProperty = P<ProductOrderRelation>.RegisterView(e => e.ProcessTechRouteName, p => p.RelationProductOrder.ProcessTechRouteName);
        public string ProcessTechRouteName {
            get { return GetProperty<string>(ProcessTechRouteNameProperty); }
        }

        #endregion 虚拟属性
	}

	#region ProductOrderRelationConfig

	/// <summary>
	/// EntityConfig
	/// </summary>
	internal class ProductOrderRelationConfig : EntityConfig<ProductOrderRelation>
    {
        /// <summary>
        ///  ConfigMeta
        /// </summary>
        protected override void ConfigMeta()
        {
            // Every registered property is mapped to a column of APS_PRO_ORDER_REL.
            this.Meta.MapTable("APS_PRO_ORDER_REL").MapAllProperties();
            this.Meta.DisablePhantoms();
			// The indexes serve lookups by main order and by route node; the related-order id gets
			// no index here.
			Meta.Property(ProductOrderRelation.ProductOrderIdProperty).ColumnMeta.HasIndex();
			Meta.Property(ProductOrderRelation.RelRouteNodeIdProperty).ColumnMeta.HasIndex();
        }
    }

    #endregion ProductOrderRelationConfig

    #region Rules
    /// <summary>
    ///  订单关联关系新增关联订单不能为空
    /// </summary>
    [DisplayName("订单关联关系验证规则")]
    [Description("订单关联关系新增关联订单不能为空")]
    public class ProductOrderRelationRule : EntityRule<ProductOrderRelation>
    {
        /// <summary>
        /// Validates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="e">The <see cref="System.Object"/> instance containing the event data.</param>
        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            ProductOrderRelation self = entity as ProductOrderRelation;

            // Both checks write to the same BrokenDescription, so when both values are negative
            // the transport-time message is the one left. For example, batch -1 with time -2
            // reports only the time error.
            if (self.TransferBatch < 0)
            {
                e.BrokenDescription = "订单关联关系的转运批量不能小于0!".L10N();
            }

            if (self.TransportTime < 0)
            {
                e.BrokenDescription = "订单关联关系的运输时间不能小于0!".L10N();
            }
        }
    }

    #region 数量验证
    /// <summary>
    /// EntityRule
    /// </summary>
    [DisplayName("数量验证")]
    [Description("数量必须大于0")]
    public class ProductOrderRule : EntityRule<ProductOrder>
    {
        /// <summary>
        /// Validates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="e">The <see cref="System.Object"/> instance containing the event data.</param>
        protected override void Validate(CYVIVO.Domain.IEntity entity, RuleArgs e)
        {
            ProductOrder self = entity as ProductOrder;

            // Zero fails as well as negatives: a quantity of 0 is broken, while 1 passes.
            if (self.Qty <= 0)
            {
                e.BrokenDescription = "数量必须大于0!".L10N();
            }
        }
    }

    /// <summary>
    /// 已分配高级计划的时间段内不能设置法定假期
    /// </summary>
    [DisplayName("已分配高级计划的时间段内不能设置法定假期")]
    [Description("已分配高级计划的时间段内不能设置法定假期")]
    public class UpdateHolidayByOrderRule : EntityRule<Holiday>
    {
        public UpdateHolidayByOrderRule()
        {
            // Because the scope is New, Modified and Deleted, adding, editing and removing a
            // holiday all go through the plan check.
            this.Scope = EntityStatusScopes.New | EntityStatusScopes.Modified | EntityStatusScopes.Deleted;
            // The rule is connected to the data source because the check queries production orders
            // through ProductOrderController.
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            Holiday self = entity as Holiday;
            // The controller is resolved from the service container on each validation, and the
            // holiday's begin and end dates are passed as the range to test.
            if (AppRuntime.Service.Resolve<ProductOrderController>().IsArrangePlan(self.BeginDate, self.EndDate))
            {
                // L10nFormat fills {0} and {1} with the holiday's begin and end dates, in that
                // order, inside the brackets of the message.
                e.BrokenDescription = "在这段时间内[{0}-{1}]存在已分配高级计划，不允许设置法定假期".L10nFormat(self.BeginDate, self.EndDate);
            }
        }
    }

    #endregion
    #endregion

}
