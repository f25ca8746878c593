/*
 * Holds the filter values for searching return bills: bill number, state, lend number, warehouse,
 * returner, returning department and a return-date range. Fetch hands the whole criteria object to
 * InventoryReturnController, which builds the result list. The property accessors come before the
 * static property registrations, but all static fields are initialised before any instance
 * accessor can run, so this order is fine.
 */
namespace CYVIVO.WMS.INV.BorrowLend
{
    using System;
    using CYVIVO;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using CYVIVO.ManagedProperty;
    using CYVIVO.Warehouses;
    using CYVIVO.Resources.Enterprises;

    /// <summary>
    /// 返还管理查询实体
    /// </summary>
    [Serializable]
    [Label("返还管理查询实体")]
    [QueryEntity]
    public class InventoryReturnCriteria : Criteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InventoryReturnCriteria()
        {
            // Every new criteria starts with a date-only return-date range of type UtilTodayBegin,
            // so that filter is set unless a caller replaces the range.
            ReturnDate = new DateRange() { DateTimePart = DateTimePart.Date, DateRangeType = DateRangeType.UtilTodayBegin };
        }

        #region 属性

        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// Nullable, so null leaves the bill state unselected.
        /// </summary>
        public ReturnState? ReturnState
        {
            get { return GetProperty(ReturnStateProperty); }
            set { SetProperty(ReturnStateProperty, value); }
        }

        /// <summary>
        /// Filters by the number of the lend bill being returned, as text.
        /// </summary>
        public string InvLendNo
        {
            get { return GetProperty(InvLendNoProperty); }
            set { SetProperty(InvLendNoProperty, value); }
        }

        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InventoryReturnCriteria>.RegisterRefId(a => a.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// Nullable reference id; null means no warehouse is chosen.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { this.SetRefNullableId(WarehouseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InventoryReturnCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// Resolved from WarehouseIdProperty, so it follows whatever id is set there.
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// Free text, unlike the warehouse and department, which are references.
        /// </summary>
        public string Returner
        {
            get { return GetProperty(ReturnerProperty); }
            set { SetProperty(ReturnerProperty, value); }
        }

        /// <summary>
        /// Labelled as the returning department, although the referenced type is Enterprise.
        /// </summary>
        [Label("返还部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<InventoryReturnCriteria>.RegisterRefId(a => a.EnterpriseId, ReferenceType.Normal);
        public double? EnterpriseId
        {
            get { return GetRefNullableId(EnterpriseIdProperty); }
            set { this.SetRefNullableId(EnterpriseIdProperty, value); }
        }

        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<InventoryReturnCriteria>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { this.SetRefEntity(EnterpriseProperty, value); }
        }

        public DateRange ReturnDate
        {
            get { return GetProperty(ReturnDateProperty); }
            set { SetProperty(ReturnDateProperty, value); }
        }

        #endregion

        #region 属性定义
        [Label("单号")]
        public static readonly Property<string> NoProperty = P<InventoryReturnCriteria>.Register(e => e.No);

        [Label("单据状态")]
        public static readonly Property<ReturnState?> ReturnStateProperty = P<InventoryReturnCriteria>.Register(e => e.ReturnState);

        [Label("借出单号")]
        public static readonly Property<string> InvLendNoProperty = P<InventoryReturnCriteria>.Register(e => e.InvLendNo);

        [Label("返还人")]
        public static readonly Property<string> ReturnerProperty = P<InventoryReturnCriteria>.Register(e => e.Returner);

        [Label("返还时间")]
        public static readonly Property<DateRange> ReturnDateProperty = P<InventoryReturnCriteria>.Register(e => e.ReturnDate);
        #endregion

        /// <summary>
        /// 根据查询条件构造对应实体。
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolves the controller from the service container on each call and passes this
            // criteria as the query input.
            return AppRuntime.Service.Resolve<InventoryReturnController>().GetInventoryReturnQueryDatas(this);
        }
    }
}
