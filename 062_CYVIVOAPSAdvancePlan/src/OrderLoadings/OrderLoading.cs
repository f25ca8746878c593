/*
 * Defines the stored order-loading row, which ties a process tech order to an optional resource
 * group and an optional sub resource. It also records a plan amount, a loading date and a loading
 * value. Every value is a registered managed property, and its accessor reads and writes only
 * through that registration. Each reference is a pair: an id property and an entity property
 * registered over that id, so both members of a pair act on the same stored reference.
 * OrderLoadingConfig maps all of these properties onto the APS_ORDER_LOADING table.
 */
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.APS.SubResources;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.ManagedProperty;
namespace CYVIVO.APS.AdvancePlan.OrderLoadings
{
	/// <summary>
	/// 订单负载类
	/// </summary>
    [Serializable]
    [RootEntity]
    [Label("订单负载明细表")]
	public class OrderLoading : DataEntity
	{
		/// <summary>
		/// 工艺路线订单
		/// </summary>
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<OrderLoading>.RegisterRefId(e => e.ProcessTechOrderId, ReferenceType.Weak);
		/// <summary>
		/// 工艺路线订单标识
		/// </summary>
		public double ProcessTechOrderId
		{
			// This id is read back as a non-nullable double and written through SetRefId, unlike
			// the resource group and sub resource ids, so its public accessor has no unset state.
			// The controller joins, filters and deletes loading rows by this column.
			get { return (double)GetRefNullableId(ProcessTechOrderIdProperty); }
			set { SetRefId(ProcessTechOrderIdProperty, value); }
		}
		/// <summary>
		/// 工艺路线订单
		/// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> NextSchedulingOrderProperty = P<OrderLoading>.RegisterRef<ProcessTechOrder>(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
		/// <summary>
		/// 工艺路线订单
		/// </summary>
		public ProcessTechOrder ProcessTechOrder
		{
			// Goes through NextSchedulingOrderProperty, which is registered over
			// ProcessTechOrderIdProperty. Assigning an entity here and assigning
			// ProcessTechOrderId therefore change the same reference.
			get { return GetRefEntity<ProcessTechOrder>(NextSchedulingOrderProperty); }
			set { SetRefEntity(NextSchedulingOrderProperty, value); }
		}


        /// <summary>
        /// 分配资源组
        /// </summary>
        [Label("分配资源组")]
        public static readonly IRefIdProperty ResourceGroupIdProperty = P<OrderLoading>.RegisterRefId(e => e.ResourceGroupId, ReferenceType.Weak);
        /// <summary>
        /// 资源组标识
        /// </summary>
        public double? ResourceGroupId
        {
            // Nullable, so a loading row may have no resource group. Null is written through
            // SetRefNullableId rather than as an id value.
            get { return (double?)GetRefNullableId(ResourceGroupIdProperty); }
            set { SetRefNullableId(ResourceGroupIdProperty, value); }
        }
        /// <summary>
        /// 资源组
        /// </summary>
        public static readonly RefEntityProperty<ResourceGroup> ResourceGroupProperty = P<OrderLoading>.RegisterRef<ResourceGroup>(e => e.ResourceGroup, ResourceGroupIdProperty);
        /// <summary>
        /// 资源组
        /// </summary>
        public ResourceGroup ResourceGroup
        {
            get { return GetRefEntity<ResourceGroup>(ResourceGroupProperty); }
            set { SetRefEntity(ResourceGroupProperty, value); }
        }


        /// <summary>
        /// 副资源
        /// </summary>
        [Label("副资源")]
        public static readonly IRefIdProperty SubResourceIdProperty = P<OrderLoading>.RegisterRefId(e => e.SubResourceId, ReferenceType.Weak);
        /// <summary>
        /// 副资源标识
        /// </summary>
        public double? SubResourceId
        {
            // Nullable like ResourceGroupId. The controller's GetOrderLoadingsBySubResId selects
            // rows by this column and skips rows where it is null.
            get { return (double?)GetRefNullableId(SubResourceIdProperty); }
            set { SetRefNullableId(SubResourceIdProperty, value); }
        }
        /// <summary>
        /// 副资源
        /// </summary>
        public static readonly RefEntityProperty<SubResource> SubResourceProperty = P<OrderLoading>.RegisterRef<SubResource>(e => e.SubResource, SubResourceIdProperty);
        /// <summary>
        /// 副资源
        /// </summary>
        public SubResource SubResource
        {
            get { return GetRefEntity<SubResource>(SubResourceProperty); }
            set { SetRefEntity(SubResourceProperty, value); }
        }


        /// <summary>
        /// 数量
        /// </summary>
		[Label("数量")]
        public static readonly Property<decimal> PlanAmountProperty = P<OrderLoading>.Register(e => e.PlanAmount);
        /// <summary>
        /// 数量
        /// </summary>
        public decimal PlanAmount
        {
            // PlanAmount, LoadingDate and LoadingValue are plain stored values with no checks in
            // their accessors. Any decimal, including zero or a negative amount, and any DateTime
            // is kept exactly as set.
            get { return GetProperty(PlanAmountProperty); }
            set { SetProperty(PlanAmountProperty, value); }
        }
        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly Property<DateTime> LoadingDateProperty = P<OrderLoading>.Register(e => e.LoadingDate);
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime LoadingDate
        {
            get { return GetProperty(LoadingDateProperty); }
            set { SetProperty(LoadingDateProperty, value); }
        }
        /// <summary>
        /// 负载值
        /// </summary>
        [Label("负载值")]
        public static readonly Property<decimal> LoadingValueProperty = P<OrderLoading>.Register(e => e.LoadingValue);
        /// <summary>
        /// 负载值
        /// </summary>
        public decimal LoadingValue
        {
            get { return GetProperty(LoadingValueProperty); }
            set { SetProperty(LoadingValueProperty, value); }

        }
	}

	/// <summary>
	/// 订单负载类映射配置
	/// </summary>
	class OrderLoadingConfig : EntityConfig<OrderLoading>
	{
		/// <summary>
		/// 配置元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			// MapAllProperties covers every property registered on OrderLoading, so a property
			// added to the entity is mapped as well without editing this config.
			Meta.MapTable("APS_ORDER_LOADING").MapAllProperties();
			Meta.DisablePhantoms();
		}
	}
}
