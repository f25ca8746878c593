/*
 * Defines a stored data entity for one warehouse's outbound summary for the day on the dashboard,
 * plus a config class mapping it to the Demo_Today_Out_Total table. The figures are whole-number
 * Int32 properties: an average and a maximum pick-task count, and four percentages for shipped,
 * not-picked, picking and picked work. A string holds the picker with the maximum. These sit next
 * to the usual warehouse id, warehouse entity and read-only warehouse code. Each value is set
 * directly by whoever fills the row, and the class computes none of them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.DashboardDemo
{
    /// <summary>
    /// 今日仓库出库统计信息
    /// WMS仓储看板
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("今日仓库出库统计信息")]
    public class DemoTodayOutStorageTotal : DataEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DemoTodayOutStorageTotal"/> class.
        /// </summary>
        public DemoTodayOutStorageTotal()
        {
        }

        #region Properties

        #region PickTaskAvgQty

        /// <summary>
        /// 人均拣货任务数
        /// </summary>
        [Label("人均拣货任务数")]
        public static readonly Property<Int32> PickTaskAvgQtyProperty = P<DemoTodayOutStorageTotal>.Register(e => e.PickTaskAvgQty);

        /// <summary>
        /// Gets or sets 人均拣货任务数。
        /// </summary>
        public Int32 PickTaskAvgQty
        {
            // PickTaskAvgQty is an Int32, so an average such as 12.5 tasks per person can only be
            // stored as a whole number, 12 or 13, depending on how the caller rounds.
            get { return GetProperty(PickTaskAvgQtyProperty); }
            set { SetProperty(PickTaskAvgQtyProperty, value); }
        }

        #endregion PickTaskAvgQty

        #region PickTaskMaxQty

        /// <summary>
        /// 最高拣货任务数
        /// </summary>
        [Label("最高拣货任务数")]
        public static readonly Property<Int32> PickTaskMaxQtyProperty = P<DemoTodayOutStorageTotal>.Register(e => e.PickTaskMaxQty);

        /// <summary>
        /// Gets or sets 最高拣货任务数。
        /// </summary>
        public Int32 PickTaskMaxQty
        {
            // PickTaskMaxQty and PickTasker are separate values. Nothing here checks that the
            // named picker holds the maximum, or that the maximum is at least the average.
            get { return GetProperty(PickTaskMaxQtyProperty); }
            set { SetProperty(PickTaskMaxQtyProperty, value); }
        }

        #endregion PickTaskMaxQty

        #region PickTasker

        /// <summary>
        /// 最高拣货人
        /// </summary>
        [Label("最高拣货人")]
        public static readonly Property<String> PickTaskerProperty = P<DemoTodayOutStorageTotal>.Register(e => e.PickTasker);

        /// <summary>
        /// Gets or sets 最高拣货人。
        /// </summary>
        public String PickTasker
        {
            // PickTasker is a single String, so a tie for the highest count can be stored only as
            // one name, or as a combined text chosen by the caller.
            get { return GetProperty(PickTaskerProperty); }
            set { SetProperty(PickTaskerProperty, value); }
        }

        #endregion PickTasker

        #region ShippPercent

        /// <summary>
        /// 已发货百分数
        /// </summary>
        [Label("已发货百分数")]
        public static readonly Property<Int32> ShippPercentProperty = P<DemoTodayOutStorageTotal>.Register(e => e.ShippPercent);

        /// <summary>
        /// Gets or sets 已发货百分数。
        /// </summary>
        public Int32 ShippPercent
        {
            // ShippPercent is an Int32, so a share such as 1 of 3 is stored as 33 rather than
            // 33.3. No range check keeps it within 0 to 100.
            get { return GetProperty(ShippPercentProperty); }
            set { SetProperty(ShippPercentProperty, value); }
        }

        #endregion ShippPercent

        #region NotPickPercent

        /// <summary>
        /// 未拣货百分数
        /// </summary>
        [Label("未拣货百分数")]
        public static readonly Property<Int32> NotPickPercentProperty = P<DemoTodayOutStorageTotal>.Register(e => e.NotPickPercent);

        /// <summary>
        /// Gets or sets 未拣货百分数。
        /// </summary>
        public Int32 NotPickPercent
        {
            // NotPickPercent, PickingPercent and PickedPercent are set independently, and the
            // class does not make them add up to 100. With whole numbers, three equal thirds give
            // 33 + 33 + 33 = 99.
            get { return GetProperty(NotPickPercentProperty); }
            set { SetProperty(NotPickPercentProperty, value); }
        }

        #endregion NotPickPercent

        #region PickingPercent

        /// <summary>
        /// 拣货中百分数
        /// </summary>
        [Label("拣货中百分数")]
        public static readonly Property<Int32> PickingPercentProperty = P<DemoTodayOutStorageTotal>.Register(e => e.PickingPercent);

        /// <summary>
        /// Gets or sets 拣货中百分数。
        /// </summary>
        public Int32 PickingPercent
        {
            get { return GetProperty(PickingPercentProperty); }
            set { SetProperty(PickingPercentProperty, value); }
        }

        #endregion PickingPercent

        #region PickedPercent

        /// <summary>
        /// 已拣货百分数
        /// </summary>
        [Label("已拣货百分数")]
        public static readonly Property<Int32> PickedPercentProperty = P<DemoTodayOutStorageTotal>.Register(e => e.PickedPercent);

        /// <summary>
        /// Gets or sets 已拣货百分数。
        /// </summary>
        public Int32 PickedPercent
        {
            get { return GetProperty(PickedPercentProperty); }
            set { SetProperty(PickedPercentProperty, value); }
        }

        #endregion PickedPercent

        #region WarehouseId

        /// <summary>
        /// 仓库Id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<DemoTodayOutStorageTotal>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);

        /// <summary>
        /// Gets or sets 仓库Id。
        /// </summary>
        public Double WarehouseId
        {
            // The warehouse id follows the same RegisterRefId pattern, read through GetRefId with
            // a cast to Double.
            get { return (Double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<DemoTodayOutStorageTotal>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);

        /// <summary>
        /// Gets or sets 仓库。
        /// </summary>
        public Warehouse Warehouse
        {
            // The entity side of the same reference, registered against WarehouseIdProperty.
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        #endregion WarehouseId

        #region WarehouseCode

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<String> WarehouseCodeProperty = P<DemoTodayOutStorageTotal>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);

        /// <summary>
        /// Gets 仓库编码。
        /// </summary>
        public String WarehouseCode
        {
            // Has only a getter, because the code is a view over Warehouse.Code registered with
            // RegisterView.
            get { return GetProperty(WarehouseCodeProperty); }
        }

        #endregion WarehouseCode

        #endregion Properties
    }

    internal class DemoTodayOutStorageTotalConfig : EntityConfig<DemoTodayOutStorageTotal>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to the Demo_Today_Out_Total table, with every registered property
            // mapped to a column and no per-column settings.
            Meta.MapTable("Demo_Today_Out_Total").MapAllProperties();

            // Phantoms are enabled as the last metadata step, as in the other two dashboard
            // configs.
            Meta.EnablePhantoms();
        }
    }
}
