/*
 * Defines the query criteria for fixture tasks: a serializable query entity whose filter values
 * are held in registered managed properties rather than plain fields. The filters are a document
 * number, workshop, production line, product, document state, creator, handler and three date
 * ranges. Each reference filter pairs a nullable id with an entity property, so a caller can set
 * either the key or the loaded entity. When the framework runs the query, Fetch hands the whole
 * criteria object to FixtureTaskController, which builds and returns the result list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装任务查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工装任务查询")]
    public class FixtureTaskCriteria : Criteria
    {
        #region 属性

        /// <summary>
        /// 单据编号属性
        /// </summary>
        [Label("单据编号")]
        public static readonly Property<string> NoProperty = P<FixtureTaskCriteria>.Register(e => e.No);
        /// <summary>
        /// Plain string filter; GetProperty returns whatever was last stored through SetProperty on
        /// NoProperty.
        /// </summary>
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 车间标识
        /// </summary>
        [Label("车间")]
        public static readonly IRefIdProperty WorkshopIdProperty =
            P<FixtureTaskCriteria>.RegisterRefId<double>(e => e.WorkshopId);
        /// <summary>
        /// Registered against WorkshopIdProperty, which ties the Workshop entity to the WorkshopId
        /// key.
        /// </summary>
        public static readonly RefEntityProperty<Resources.Enterprises.Enterprise> WorkshopProperty =
            P<FixtureTaskCriteria>.RegisterRef<Resources.Enterprises.Enterprise>(e => e.Workshop, WorkshopIdProperty);
        /// <summary>
        /// Nullable so the workshop filter can stay unset, even though the id is registered as
        /// double.
        /// </summary>
        public double? WorkshopId
        {
            get { return GetRefNullableId(WorkshopIdProperty); }
            set { SetRefNullableId(WorkshopIdProperty, value); }
        }
        public Resources.Enterprises.Enterprise Workshop
        {
            get { return GetRefEntity(WorkshopProperty); }
            set { SetRefEntity(WorkshopProperty, value); }
        }

        /// <summary>
        /// 产线标识
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty =
            P<FixtureTaskCriteria>.RegisterRefId<double>(e => e.ResourceId);
        public static readonly RefEntityProperty<Resources.WipResources.WipResource> ResourceProperty =
            P<FixtureTaskCriteria>.RegisterRef<Resources.WipResources.WipResource>(e => e.Resource, ResourceIdProperty);
        /// <summary>
        /// Read as nullable like the other reference filters, but written through SetRefId rather
        /// than SetRefNullableId.
        /// </summary>
        public double? ResourceId
        {
            get { return GetRefNullableId(ResourceIdProperty); }
            set { SetRefId(ResourceIdProperty, value); }
        }
        public Resources.WipResources.WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// 产品标识
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty =
            P<FixtureTaskCriteria>.RegisterRefId<double>(e => e.ProductId);
        /// <summary>
        /// Linked to ProductIdProperty in the same way as the workshop and line references.
        /// </summary>
        public static readonly RefEntityProperty<Items.Item> ProductProperty =
            P<FixtureTaskCriteria>.RegisterRef<Items.Item>(e => e.Product, ProductIdProperty);
        public double? ProductId
        {
            get { return GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty, value); }
        }
        public Items.Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<FixtureTaskState?> StateProperty = P<FixtureTaskCriteria>.Register(e => e.State);
        /// <summary>
        /// Nullable so that "no state chosen" is distinct from any FixtureTaskState value.
        /// </summary>
        public FixtureTaskState? State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 创建人标识
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty =
            P<FixtureTaskCriteria>.RegisterRefId<double>(e => e.CreateById);
        public static readonly RefEntityProperty<Resources.Employees.Employee> CreateByProperty =
            P<FixtureTaskCriteria>.RegisterRef<Resources.Employees.Employee>(e => e.CreateBy, CreateByIdProperty);
        /// <summary>
        /// Creator and handler below both reference Employee, each through its own id property.
        /// </summary>
        public double? CreateById
        {
            get { return GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        public Resources.Employees.Employee CreateBy
        {
            get { return GetRefEntity(CreateByProperty); }
            set { SetRefEntity(CreateByProperty, value); }
        }

        /// <summary>
        /// 处理人标识
        /// </summary>
        [Label("处理人")]
        public static readonly IRefIdProperty HandlerIdProperty =
            P<FixtureTaskCriteria>.RegisterRefId<double>(e => e.HandlerId);
        public static readonly RefEntityProperty<Resources.Employees.Employee> HandlerProperty =
            P<FixtureTaskCriteria>.RegisterRef<Resources.Employees.Employee>(e => e.Handler, HandlerIdProperty);
        public double? HandlerId
        {
            get { return GetRefNullableId(HandlerIdProperty); }
            set { SetRefNullableId(HandlerIdProperty, value); }
        }
        public Resources.Employees.Employee Handler
        {
            get { return GetRefEntity(HandlerProperty); }
            set { SetRefEntity(HandlerProperty, value); }
        }

        /// <summary>
        /// 需求日期
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateRange> DemandDateProperty = P<FixtureTaskCriteria>.Register(e => e.DemandDate);
        /// <summary>
        /// DemandDate, DealDate and CreateDate each hold a DateRange, so one criterion can express
        /// a from/to window.
        /// </summary>
        public DateRange DemandDate
        {
            get { return GetProperty(DemandDateProperty); }
            set { SetProperty(DemandDateProperty, value); }
        }

        /// <summary>
        /// 处理时间
        /// </summary>
        [Label("处理日期")]
        public static readonly Property<DateRange> DealDateProperty = P<FixtureTaskCriteria>.Register(e => e.DealDate);
        public DateRange DealDate
        {
            get { return GetProperty(DealDateProperty); }
            set { SetProperty(DealDateProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<FixtureTaskCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// Parameterless constructor.
        /// </summary>
        public FixtureTaskCriteria()
            : base() { }
        #endregion

        /// <summary>
        /// Resolves the controller from AppRuntime.Service on every call, passes this criteria
        /// instance as its only input, and returns the controller's EntityList unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<FixtureTaskController>().QueryFixtureTaskList(this);
        }
    }
}
