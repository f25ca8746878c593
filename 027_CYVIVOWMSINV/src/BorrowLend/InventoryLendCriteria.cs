/*
 * Defines the filter for querying lend records: order number, state, warehouse, lender, lending
 * department, serial number and a lend date range. The constructor pre-fills the date range, so a
 * new query is already limited by date before the user edits anything. Callers set the fields and
 * the framework calls Fetch, which passes this whole object to
 * InventoryLendController.GetInventoryLendQueryDatas. That controller builds the result list. The
 * nullable types on the state and id fields let a criterion hold no value at all.
 */
namespace CYVIVO.WMS.INV.BorrowLend
{
    using System;
    using CYVIVO;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.Inventory;
    using CYVIVO.Inventory.Transactions;
    using CYVIVO.Inventory.Onhands;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Warehouses;
    using CYVIVO.Resources.Enterprises;

    [Serializable]
    [Label("借出管理查询实体")]
    [QueryEntity]
    public class InventoryLendCriteria : Criteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InventoryLendCriteria()
        {
            // The default range uses only the date part and the UtilTodayBegin range type. A
            // caller who wants other dates, or no date limit, must replace or change LendDate
            // after construction.
            LendDate = new DateRange() { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.UtilTodayBegin };
        }

        #region 属性

        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Nullable, so the criterion can hold no state at all. An enum default would otherwise
        /// always name one state.
        /// </summary>
        public LendState? LendState
        {
            get { return GetProperty(LendStateProperty); }
            set { SetProperty(LendStateProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryLendCriteria>.RegisterRefId(a => a.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// The nullable id goes with the Warehouse reference registered just below. Both use
        /// WarehouseIdProperty, so setting either one changes the same stored id.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryLendCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        public string Lender
        {
            get { return GetProperty(LenderProperty); }
            set { SetProperty(LenderProperty, value); }
        }

        [Label("借出部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<InventoryLendCriteria>.RegisterRefId(a => a.EnterpriseId, ReferenceType.Normal);
        /// <summary>
        /// Works like the warehouse pair: EnterpriseProperty is built on this id property, and the
        /// double? type lets the department be left empty.
        /// </summary>
        public double? EnterpriseId
        {
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { this.SetRefNullableId(EnterpriseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<InventoryLendCriteria>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { this.SetRefEntity(EnterpriseProperty, value); }
        }

        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// DateRange holds the from/to pair as one value. Assigning null here drops the default
        /// range the constructor set.
        /// </summary>
        public DateRange LendDate
        { 
             get { return GetProperty(LendDateProperty); } 
             set { SetProperty(LendDateProperty, value); } 
        }


        #endregion

        #region 属性定义
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<InventoryLendCriteria>.Register(e => e.No);


        [Label("单据状态")]
        public static readonly Property<LendState?> LendStateProperty = P<InventoryLendCriteria>.Register(e => e.LendState);

        [Label("借出人")]
        public static readonly Property<string> LenderProperty = P<InventoryLendCriteria>.Register(e => e.Lender);

        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<InventoryLendCriteria>.Register(e => e.Sn);

        [Label("借出时间")]
        public static readonly Property<DateRange> LendDateProperty = P<InventoryLendCriteria>.Register(e => e.LendDate);


        #endregion

        /// <summary>
        /// 根据查询条件构造对应实体。
        /// </summary>
        /// <returns>构造得到的实体集合。</returns>
        protected override EntityList Fetch()
        {
            // The criterion does no filtering itself. It gets the controller from the service
            // container and hands over this object, so any new field added here only narrows
            // results if the controller also reads it.
            return AppRuntime.Service.Resolve<InventoryLendController>().GetInventoryLendQueryDatas(this);
        }

    }
}
