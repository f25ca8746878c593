/*
 * Query criteria for delivery plans, filtering by purchasing executor, item, arrival date range
 * and an only-effective flag. Each filter is a managed property. The employee and item filters are
 * each stored as a nullable id plus a reference property registered against that id. Fetch passes
 * the whole criteria object to PickupPlanController.GetPager and returns the entity list it
 * produces.
 */
using System;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Items;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.Receipt.FinReceipt;
using CYVIVO.WMS.Shipment;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.WMS.Receipt.Pickup
{
    /// <summary>
    /// 提货计划查询条件
    /// </summary>
    [RootEntity]
    [Label("提货计划查询条件")]
    [global::System.Serializable]
    public class PickupPlanCriteria : Criteria
    {
        #region 采购执行

        /// <summary>
        /// 采购执行外键
        /// </summary>
        [Label("采购执行")]
        public static readonly IRefIdProperty BuyExecutorIdProperty = P<PickupPlanCriteria>.RegisterRefId<double>(e => e.BuyExecutorId);

        /// <summary>
        /// The id is nullable, so the criteria can be left without an executor. BuyExecutor below
        /// resolves the Employee through this id.
        /// </summary>
        public double? BuyExecutorId
        {
            get { return GetRefNullableId(BuyExecutorIdProperty); }
            set { SetRefNullableId(BuyExecutorIdProperty, value); }
        }

        /// <summary>
        /// 采购执行
        /// </summary>
        public static readonly RefEntityProperty<Employee> BuyExecutorProperty = P<PickupPlanCriteria>.RegisterRef(e => e.BuyExecutor, BuyExecutorIdProperty);

        public Employee BuyExecutor
        {
            get { return GetRefEntity(BuyExecutorProperty); }
            set { SetRefEntity(BuyExecutorProperty, value); }
        }

        #endregion

        #region 物料

        /// <summary>
        /// 物料外键
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PickupPlanCriteria>.RegisterRefId<double>(e => e.ItemId);

        /// <summary>
        /// The id is nullable, so the item filter can stay empty. The Item reference below is
        /// registered against this id.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<PickupPlanCriteria>.RegisterRef(e => e.Item, ItemIdProperty);

        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        #endregion

        #region 到货日期

        /// <summary>
        /// 到货日期
        /// </summary>
        [Label("到货日期")]
        public static readonly Property<DateRange> ArriveDateRangeProperty = P<PickupPlanCriteria>.Register(e => e.ArriveDateRange);

        /// <summary>
        /// The arrival bounds are kept as a single DateRange value rather than as two separate
        /// dates.
        /// </summary>
        public DateRange ArriveDateRange
        {
            get { return GetProperty(ArriveDateRangeProperty); }
            set { SetProperty(ArriveDateRangeProperty, value); }
        }

        #endregion

        #region 只看生效数据

        /// <summary>
        /// 只看生效数据
        /// </summary>
        [Label("只看生效数据")]
        public static readonly Property<bool?> SeeEnableProperty = P<PickupPlanCriteria>.Register(e => e.SeeEnable);

        /// <summary>
        /// This is a nullable bool, so besides true and false it can be left unset.
        /// </summary>
        public bool? SeeEnable
        {
            get { return GetProperty(SeeEnableProperty); }
            set { SetProperty(SeeEnableProperty, value); }
        }
        #endregion

        /// <summary>
        /// On each fetch the controller is resolved from the service container and given this
        /// object, so the filters reach the query only through the properties above.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<PickupPlanController>().GetPager(this);
        }
    }
}
