/*
 * Defines the fixture task document as a root data entity, along with the configuration that maps
 * it to storage. Each field is a managed property registered once as a static descriptor, and its
 * instance accessor only forwards to the base entity's `GetProperty`/`SetProperty` family.
 * Workshop, handler, production line and product are each stored as an id property paired with an
 * entity property registered against that id. The detail lines hang off the task as a lazily
 * loaded child list. `FixtureTaskConfig` binds the entity to the `EMS_FIXTURE_TASK` table and
 * enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items;
using CYVIVO.EMS.Fixtures.Configs;
using CYVIVO.Common.Configs;

namespace CYVIVO.EMS.Fixtures
{
    /// <summary>
    /// 工装任务
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("工装任务")]
    [ConditionQueryType(typeof(FixtureTaskCriteria))]
    [EntityWithConfig(typeof(FixtureTaskNoConfig))]
    [EntityWithConfig(typeof(FixtureTaskCarConfig))]
    [EntityWithConfig(typeof(FixtureTaskModelConfig))]
    public class FixtureTask : DataEntity
    {
        #region Property

        /// <summary>
        /// 单据编号
        /// </summary>
        [Required]
        [NotDuplicate]
        [Label("单据编号")]
	    public static readonly Property<string> NoProperty = P<FixtureTask>.Register<string>(e => e.No);

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
	    public static readonly Property<string> RemarkProperty = P<FixtureTask>.Register<string>(e => e.Remark);

        /// <summary>
        /// 需求日期
        /// </summary>
        [Required]
        [Label("需求日期")]
	    public static readonly Property<DateTime?> DemandDateProperty = P<FixtureTask>.Register<DateTime?>(e => e.DemandDate);

        /// <summary>
        /// 处理日期
        /// </summary>
        [Label("处理日期")]
	    public static readonly Property<DateTime?> DealDateProperty = P<FixtureTask>.Register<DateTime?>(e => e.DealDate);

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
	    public static readonly IRefIdProperty WorkshopIdProperty = P<FixtureTask>.RegisterRefId<double>(e => e.WorkshopId, ReferenceType.Normal);

        /// <summary>
        /// 车间
        /// </summary>
	    public static readonly RefEntityProperty<Enterprise> WorkshopProperty = P<FixtureTask>.RegisterRef<Enterprise>(e => e.Workshop, WorkshopIdProperty);

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
	    public static readonly IRefIdProperty HandlerIdProperty = P<FixtureTask>.RegisterRefId<double>(e => e.HandlerId, ReferenceType.Normal);

        /// <summary>
        /// 处理人
        /// </summary>
	    public static readonly RefEntityProperty<Employee> HandlerProperty = P<FixtureTask>.RegisterRef<Employee>(e => e.Handler, HandlerIdProperty);

        /// <summary>
        /// 产线
        /// </summary>
        [Label("产线")]
	    public static readonly IRefIdProperty ResourceIdProperty = P<FixtureTask>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Normal);

        /// <summary>
        /// 产线
        /// </summary>
	    public static readonly RefEntityProperty<WipResource> ResourceProperty = P<FixtureTask>.RegisterRef<WipResource>(e => e.Resource, ResourceIdProperty);

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("单据状态")]
	    public static readonly Property<FixtureTaskState> StateProperty = P<FixtureTask>.Register<FixtureTaskState>(e => e.State);

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
	    public static readonly IRefIdProperty ProductIdProperty = P<FixtureTask>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Normal);

        /// <summary>
        /// 产品编码
        /// </summary>
	    public static readonly RefEntityProperty<Item> ProductProperty = P<FixtureTask>.RegisterRef<Item>(e => e.Product, ProductIdProperty);

        /// <summary>
        /// 单据来源
        /// </summary>
        [Required]
        [Label("单据来源")]
	    public static readonly Property<FixtureTaskSource> SourceProperty = P<FixtureTask>.Register<FixtureTaskSource>(e => e.Source);

	    /// <summary>
	    /// Registers the child collection of `FixtureTaskDetail` rows; unlike the scalar properties
	    /// it has no `Label` and no instance setter.
	    /// </summary>
	    public static readonly ListProperty<EntityList<FixtureTaskDetail>> DetailListProperty = P<FixtureTask>.RegisterList<EntityList<FixtureTaskDetail>>(e => e.DetailList);

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
	    public static readonly Property<string> ProductNameProperty = P<FixtureTask>.RegisterView<string>(e => e.ProductName, p=>p.Product.Name);

        #endregion

        #region Method

        /// <summary>
        /// 单据编号
        /// </summary>
		public string No
		{
			// The getter and setter do no checking themselves; the `Required` and `NotDuplicate`
			// attributes on `NoProperty` carry the rules that a document number must be present
			// and unique.
			get { return this.GetProperty(NoProperty); }
			set { this.SetProperty(NoProperty, value); }
		}

        /// <summary>
        /// 备注
        /// </summary>
		public string Remark
		{
			get { return this.GetProperty(RemarkProperty); }
			set { this.SetProperty(RemarkProperty, value); }
		}

        /// <summary>
        /// 需求日期
        /// </summary>
		public DateTime? DemandDate
		{
			// The type is nullable, so an unset date is representable in memory; the requirement
			// to fill it comes only from the `Required` attribute on `DemandDateProperty`.
			get { return this.GetProperty(DemandDateProperty); }
			set { this.SetProperty(DemandDateProperty, value); }
		}

        /// <summary>
        /// 处理日期
        /// </summary>
		public DateTime? DealDate
		{
			get { return this.GetProperty(DealDateProperty); }
			set { this.SetProperty(DealDateProperty, value); }
		}

        /// <summary>
        /// 车间
        /// </summary>
		public double WorkshopId
		{
			// Uses the non-nullable ref-id accessor and casts the result to double, unlike
			// `HandlerId` and `ProductId`, which use the nullable accessors.
			get { return (double)this.GetRefId(WorkshopIdProperty); }
			set { this.SetRefId(WorkshopIdProperty, value); }
		}

        /// <summary>
        /// 车间
        /// </summary>
		public Enterprise Workshop
		{
			// `WorkshopProperty` was registered against `WorkshopIdProperty`, so this entity and
			// `WorkshopId` describe the same reference.
			get { return this.GetRefEntity(WorkshopProperty); }
            set { this.SetRefEntity(WorkshopProperty, value); }
		}

        /// <summary>
        /// 处理人
        /// </summary>
		public Nullable<double> HandlerId
		{
			// Read through the nullable ref-id accessor, so null is a valid value for a task with
			// no handler assigned.
			get { return (Nullable<double>)this.GetRefNullableId(HandlerIdProperty); }
			set { this.SetRefNullableId(HandlerIdProperty, value); }
		}

        /// <summary>
        /// 处理人
        /// </summary>
		public Employee Handler
		{
			// Backed by `HandlerProperty`, which is registered against `HandlerIdProperty`, the
			// same reference as `HandlerId`.
			get { return this.GetRefEntity(HandlerProperty); }
            set { this.SetRefEntity(HandlerProperty, value); }
		}

        /// <summary>
        /// 产线
        /// </summary>
		public double ResourceId
		{
			// Like `WorkshopId`, it is read as a plain double through the non-nullable accessor.
			get { return (double)this.GetRefId(ResourceIdProperty); }
			set { this.SetRefId(ResourceIdProperty, value); }
		}

        /// <summary>
        /// 产线
        /// </summary>
		public WipResource Resource
		{
			// Paired with `ResourceId` through the registration of `ResourceProperty` on
			// `ResourceIdProperty`.
			get { return this.GetRefEntity(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
		}

        /// <summary>
        /// 单据状态
        /// </summary>
		public FixtureTaskState State
		{
			get { return this.GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value); }
		}

        /// <summary>
        /// 产品编码
        /// </summary>
		public Nullable<double> ProductId
		{
			// Nullable like `HandlerId`, so a task can exist without a product reference.
			get { return (Nullable<double>)this.GetRefNullableId(ProductIdProperty); }
			set { this.SetRefNullableId(ProductIdProperty, value); }
		}

        /// <summary>
        /// 产品编码
        /// </summary>
		public Item Product
		{
			// Backed by `ProductProperty`, which is tied to `ProductIdProperty`; `ProductName` is
			// derived through this reference.
			get { return this.GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
		}

        /// <summary>
        /// 单据来源
        /// </summary>
		public FixtureTaskSource Source
		{
			// `SourceProperty` is marked `Required`, so a source must be set.
			get { return this.GetProperty(SourceProperty); }
			set { this.SetProperty(SourceProperty, value); }
		}

		/// <summary>
		/// Read-only from outside: callers change details by editing the returned list, not by
		/// replacing it.
		/// </summary>
		public EntityList<FixtureTaskDetail> DetailList
		{
			// Loaded lazily through `GetLazyList`, which defers fetching the detail rows until
			// this getter is called.
			get { return this.GetLazyList(DetailListProperty); }
		}

        /// <summary>
        /// 产品名称
        /// </summary>
		public string ProductName
		{
			// `ProductNameProperty` is a view property registered with `p => p.Product.Name`, so
			// its value comes from the referenced product's name.
			get { return this.GetProperty(ProductNameProperty); }
			set { this.SetProperty(ProductNameProperty, value); }
		}

        #endregion
    }

    /// <summary>
    /// Internal metadata configuration applied to `FixtureTask` through `EntityConfig`.
    /// </summary>
    internal class FixtureTaskConfig : EntityConfig<FixtureTask>
    {
        protected override void ConfigMeta()
        {
            // Names the table first and then maps every registered property of the entity onto it
            // in the same chain.
            this.Meta.MapTable("EMS_FIXTURE_TASK").MapAllProperties();

            // Turns on phantom support for this entity's metadata.
            this.Meta.EnablePhantoms();
        }
    }
}
