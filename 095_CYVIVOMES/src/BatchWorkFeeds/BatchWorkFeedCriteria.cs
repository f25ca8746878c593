/*
 * Query criteria for batch work-order feeding records. A caller fills in any mix of filters: work
 * order number, item code or name, status, shipping warehouse, creator, updater, and creation or
 * update date ranges. The framework then calls Fetch, which hands the whole object to
 * BatchWorkFeedController.GetBatchWorkFeed and returns that method's list. Each value lives in a
 * static registered property, not a field. Each reference filter is a pair: a nullable id
 * property, and an entity property registered against that same id property.
 */
using CYVIVO.Domain;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.Resources.Employees;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.MES.BatchWorkFeeds
{
    [Serializable]
    [QueryEntity]
    [Label("批量工单发料查询实体")]
    public class BatchWorkFeedCriteria : Criteria
    {
        [Label("工单号")]
        public static readonly Property<string> WoNoProperty = P<BatchWorkFeedCriteria>.Register(e => e.WoNo);
        public string WoNo
        {
            get => GetProperty(WoNoProperty);
            set => SetProperty(WoNoProperty, value);
        }

        [Label("物料")]
        public static readonly Property<string> ItemCodeProperty = P<BatchWorkFeedCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
            set => SetProperty(ItemCodeProperty, value);
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BatchWorkFeedCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
            set => SetProperty(ItemNameProperty, value);
        }

        [Label("状态")]
        public static readonly Property<OrderState?> OrderStatusProperty = P<BatchWorkFeedCriteria>.Register(e => e.OrderStatus);
        public OrderState? OrderStatus
        {
            get => GetProperty(OrderStatusProperty);
            set => SetProperty(OrderStatusProperty, value);
        }

        [Label("发货仓库")]
        public static readonly IRefIdProperty ShippingWHIdProperty = P<BatchWorkFeedCriteria>.RegisterRefId(e => e.ShippingWHId);
        public double? ShippingWHId
        {
            get => (double?)GetRefNullableId(ShippingWHIdProperty);
            set => SetRefNullableId(ShippingWHIdProperty, value);
        }
        /// <summary>
        /// Registered against ShippingWHIdProperty, so the warehouse entity and ShippingWHId are
        /// the same reference seen two ways.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ShippingWHProperty = P<BatchWorkFeedCriteria>.RegisterRef(e => e.ShippingWH, ShippingWHIdProperty);
        public Warehouse ShippingWH
        {
            get => GetRefEntity(ShippingWHProperty);
            set => SetRefEntity(ShippingWHProperty, value);
        }

        [Label("创建人")]
        public static readonly IRefIdProperty CreateByIdProperty = P<BatchWorkFeedCriteria>.RegisterRefId(e => e.CreateById);
        public double? CreateById
        {
            get => (double?)GetRefNullableId(CreateByIdProperty);
            set => SetRefNullableId(CreateByIdProperty, value);
        }
        /// <summary>
        /// Same id-and-entity pairing as the warehouse filter, here with CreateByIdProperty and an
        /// Employee.
        /// </summary>
        public static readonly RefEntityProperty<Employee> CreateByProperty = P<BatchWorkFeedCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public Employee CreateBy
        {
            get => GetRefEntity(CreateByProperty);
            set => SetRefEntity(CreateByProperty, value);
        }

        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<BatchWorkFeedCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get => GetProperty(CreateDateProperty);
            set => SetProperty(CreateDateProperty, value);
        }

        [Label("修改人")]
        public static readonly IRefIdProperty UpdateByIdProperty = P<BatchWorkFeedCriteria>.RegisterRefId(e => e.UpdateById);
        public double? UpdateById
        {
            get => (double?)GetRefNullableId(UpdateByIdProperty);
            set => SetRefNullableId(UpdateByIdProperty, value);
        }
        /// <summary>
        /// Pairs the Employee entity with UpdateByIdProperty, in the same way as CreateBy.
        /// </summary>
        public static readonly RefEntityProperty<Employee> UpdateByProperty = P<BatchWorkFeedCriteria>.RegisterRef(e => e.UpdateBy, UpdateByIdProperty);
        public Employee UpdateBy
        {
            get => GetRefEntity(UpdateByProperty);
            set => SetRefEntity(UpdateByProperty, value);
        }

        [Label("修改时间")]
        public static readonly Property<DateRange> UpdateDateProperty = P<BatchWorkFeedCriteria>.Register(e => e.UpdateDate);
        public DateRange UpdateDate
        {
            get => GetProperty(UpdateDateProperty);
            set => SetProperty(UpdateDateProperty, value);
        }

        /// <summary>
        /// Runs the query by passing this criteria object, with all its filter values, to the
        /// controller and returning that result unchanged.
        /// </summary>
        protected override EntityList Fetch()
        {
            // No field holds the controller, so every Fetch call resolves it again from
            // AppRuntime.Service.
            var akm = AppRuntime.Service.Resolve<BatchWorkFeedController>();
            return akm.GetBatchWorkFeed(this);
        }
    }
}
