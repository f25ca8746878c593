/*
 * Child entity that describes the scope of a stock count and is tied to its parent StockCount
 * through StockCountId. Each value is a registered managed property, read and written through
 * GetProperty/SetProperty or the reference helpers. StockCountState and SceneType are read-only
 * views over the parent's State and SceneType. RangeDetails lazily supplies the
 * StockCountRangeDetail children. OrderType decides which range rules act: AccountDateRule checks
 * only StockCheck ranges, and RandomRecordesRule checks only Sample ranges.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using System;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>盘点范围</summary>
    [Serializable]
    [ChildEntity]
    [Label("盘点范围")]
    public class StockCountRange : BaseRange
    {
        /// <summary>
        /// 动账日期类型
        /// </summary>
        [Label("动账日期类型")]
        public static readonly Property<AccountDateType?> AccountDateTypeProperty = P<StockCountRange>.Register(e => e.AccountDateType);

        /// <summary>动账日期类型</summary>
        public AccountDateType? AccountDateType
        {
            get { return GetProperty(AccountDateTypeProperty); }
            set { SetProperty(AccountDateTypeProperty, value); }
        }

        /// <summary>共享类型</summary>
        [Label("共享类型")]
        public static readonly Property<ShareType> ShareTypeProperty = P<StockCountRange>.Register(e => e.ShareType);
        public ShareType ShareType
        {
            get { return GetProperty(ShareTypeProperty); }
            set { SetProperty(ShareTypeProperty, value); }
        }

        /// <summary>盘点单</summary>
        [Label("盘点单")]
        public static readonly IRefIdProperty StockCountIdProperty = P<StockCountRange>.RegisterRefId(e => e.StockCountId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes the range a child of a StockCount. The
        /// id is exposed as a non-nullable double.
        /// </summary>
        public double StockCountId
        {
            get { return (double)GetRefId(StockCountIdProperty); }
            set { SetRefId(StockCountIdProperty, value); }
        }
        /// <summary>
        /// Resolves the StockCount entity through StockCountIdProperty, so the id and the entity
        /// reference stay linked.
        /// </summary>
        public static readonly RefEntityProperty<StockCount> StockCountProperty = P<StockCountRange>.RegisterRef(e => e.StockCount, StockCountIdProperty);
        public StockCount StockCount
        {
            get { return GetRefEntity(StockCountProperty); }
            set { SetRefEntity(StockCountProperty, value); }
        }

        /// <summary>操作类型</summary>
        [Label("操作类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<StockCountRange>.Register(e => e.OrderType);
        /// <summary>
        /// StockCheck turns on the begin/end date checks, and Sample turns on the positive random
        /// record count check.
        /// </summary>
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>盘点任务组</summary>
        [Label("盘点任务组")]
        public static readonly Property<CountTaskGroupType?> TaskGroupTypeProperty = P<StockCountRange>.Register(e => e.TaskGroupType);
        /// <summary>
        /// Nullable, so a range may have no task group.
        /// </summary>
        public CountTaskGroupType? TaskGroupType
        {
            get { return GetProperty(TaskGroupTypeProperty); }
            set { SetProperty(TaskGroupTypeProperty, value); }
        }

        /// <summary>盘点范围明细</summary>
        [Label("盘点范围明细")]
        public static readonly ListProperty<EntityList<StockCountRangeDetail>> RangeDetailsProperty = P<StockCountRange>.RegisterList(e => e.RangeDetails);
        /// <summary>
        /// There is only a getter, so callers change the StockCountRangeDetail rows on the returned
        /// list rather than replacing the list.
        /// </summary>
        public EntityList<StockCountRangeDetail> RangeDetails
        {
            get { return GetLazyList(RangeDetailsProperty); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库")]
        [MaxLength(2000)]
        public static readonly Property<string> ErpWarehousesProperty = P<StockCountRange>.Register(e => e.ErpWarehouses);
        /// <summary>
        /// Holds up to 2000 characters by its MaxLength, while ErpWarehousesIds below allows 4000.
        /// </summary>
        public string ErpWarehouses
        {
            get { return GetProperty(ErpWarehousesProperty); }
            set { SetProperty(ErpWarehousesProperty, value); }
        }

        /// <summary>
        /// ERP子库
        /// </summary>
        [Label("ERP子库ID")]
        [MaxLength(4000)]
        public static readonly Property<string> ErpWarehousesIdsProperty = P<StockCountRange>.Register(e => e.ErpWarehousesIds);
        public string ErpWarehousesIds
        {
            get { return GetProperty(ErpWarehousesIdsProperty); }
            set { SetProperty(ErpWarehousesIdsProperty, value); }
        }

        /// <summary>物料负责人</summary>
        [Label("物料负责人")]
        public static readonly IRefIdProperty ItemManagerIdProperty = P<StockCountRange>.RegisterRefId(e => e.ItemManagerId, ReferenceType.Normal);
        /// <summary>
        /// Optional normal reference: a null id means no item manager. ItemManager resolves the
        /// Employee from this id.
        /// </summary>
        public double? ItemManagerId
        {
            get { return (double?)GetRefId(ItemManagerIdProperty); }
            set { SetRefId(ItemManagerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> ItemManagerProperty = P<StockCountRange>.RegisterRef(e => e.ItemManager, ItemManagerIdProperty);
        public Employee ItemManager
        {
            get { return GetRefEntity(ItemManagerProperty); }
            set { SetRefEntity(ItemManagerProperty, value); }
        }

        /// <summary>单据状态</summary>
        [Label("单据状态")]
        public static readonly Property<CountState> StockCountStateProperty = P<StockCountRange>.RegisterView(e => e.StockCountState, p => p.StockCount.State);
        /// <summary>
        /// View property that reads StockCount.State through the parent reference. It has no
        /// setter, so the state changes only on the StockCount.
        /// </summary>
        public CountState StockCountState
        {
            get { return GetProperty(StockCountStateProperty); }
        }

        /// <summary>盘点场景</summary>
        [Label("盘点场景")]
        public static readonly Property<SceneType> SceneTypeProperty = P<StockCountRange>.RegisterView(e => e.SceneType, p => p.StockCount.SceneType);
        /// <summary>
        /// Like StockCountState, this reads the parent StockCount's SceneType and cannot be set
        /// here.
        /// </summary>
        public SceneType SceneType
        {
            get { return GetProperty(SceneTypeProperty); }
        }

        /// <summary>
        /// 显示标品盘点细度 true/false
        /// </summary>
        [Label("显示标品盘点细度")]
        public static readonly Property<bool> ShowStandardProperty = P<StockCountRange>.Register(e => e.ShowStandard);
        /// <summary>
        /// ShowStandard and AnotherDimension are marked DontMapColumn in StockCountRangeConfig, so
        /// neither maps to a column of INV_STOCK_COUNT_RANGE.
        /// </summary>
        public bool ShowStandard
        {
            get { return GetProperty(ShowStandardProperty); }
            set
            {
                SetProperty(ShowStandardProperty, value);

            }
        }

        /// <summary>
        /// 盘点细度
        /// </summary>
        [Label("盘点细度")]
        public static readonly Property<CountDimension?> AnotherDimensionProperty = P<StockCountRange>.Register(e => e.AnotherDimension);
        /// <summary>
        /// Nullable, so a range may leave the count dimension unset.
        /// </summary>
        public CountDimension? AnotherDimension
        {
            get { return GetProperty(AnotherDimensionProperty); }
            set
            {
                SetProperty(AnotherDimensionProperty, value);

            }
        }
    }
}
