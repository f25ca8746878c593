/*
 * Carries the filters for the lend detail list query and runs that query itself. The constructor
 * gives the lend date range a default of the current month at date precision. The other filters
 * are a lend number, a lender, a serial number and two flags, plus warehouse, department and item
 * references, each stored as an id property with an entity property registered on that id. Fetch
 * hands the whole criteria object to StatisticsController.GetInvLendDetailListViewModel, so every
 * value set here is what the controller receives.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Statistics;


namespace CYVIVO.WMS.Statistics.LendList
{
    ///<summary>
    ///借货清单查询实体
    ///</summary>
    [Serializable]
	[QueryEntity]
    [Label("借货清单查询实体")]
    public class InvLendDetailListViewModelCriteria : Criteria
    {
        /// <summary>
        /// A fresh DateRange is created before its fields are set, so a newly constructed criteria
        /// never starts with a null InvLendDate. DateTimePart.Date and
        /// DateRangeType.PeriodThisMonth then set its precision and preset.
        /// </summary>
        public InvLendDetailListViewModelCriteria()
        {
            InvLendDate = new DateRange();
            InvLendDate.DateTimePart = DateTimePart.Date;
            InvLendDate.DateRangeType = DateRangeType.PeriodThisMonth;
        }

        /// <summary>
        /// 借出单号
        /// </summary>
        [Label("借出单号")]
        public static readonly Property<string> InvLendNoProperty = P<InvLendDetailListViewModelCriteria>.Register(e => e.InvLendNo);
        public string InvLendNo
        {
            get { return GetProperty(InvLendNoProperty); }
            set { this.SetProperty(InvLendNoProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InvLendDetailListViewModelCriteria>.RegisterRefId(e => e.WarehouseId, ReferenceType.Association);
		/// <summary>
		/// WarehouseProperty is registered on WarehouseIdProperty, which pairs the entity accessor
		/// with the id accessor below; the department and item references repeat this pattern.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<InvLendDetailListViewModelCriteria>.RegisterRef(e=>e.Warehouse, WarehouseIdProperty);
        public double? WarehouseId
        {
            // The id from GetRefNullableId is cast to double?, the nullable id type that all three
            // references use.
            get { return (double?)GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 	借出人
        /// </summary>
        [Label("借出人")]
        [Required]
        public static readonly Property<string> LenderProperty = P<InvLendDetailListViewModelCriteria>.Register(e => e.Lender);
        /// <summary>
        /// Lender is the only filter here whose descriptor carries Required.
        /// </summary>
        public string Lender
        {
            get { return GetProperty(LenderProperty); }
            set { this.SetProperty(LenderProperty, value); }
        }

        /// <summary>
        /// 借出部门
        /// </summary>
        [Label("借出部门")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<InvLendDetailListViewModelCriteria>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Association);
		public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> EnterpriseProperty = P<InvLendDetailListViewModelCriteria>.RegisterRef(e=>e.Enterprise, EnterpriseIdProperty);
        public double? EnterpriseId
        {
            get { return (double?)GetRefNullableId(EnterpriseIdProperty); }
            set { SetRefNullableId(EnterpriseIdProperty, value); }
        }
        public CYVIVO.Resources.Enterprises.Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<InvLendDetailListViewModelCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Association);
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InvLendDetailListViewModelCriteria>.RegisterRef(e=>e.Item, ItemIdProperty);
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<InvLendDetailListViewModelCriteria>.Register(e => e.Sn);
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }

        /// <summary>
        /// 显示已完工明细
        /// </summary>
        [Label("显示已完工明细")]
        public static readonly Property<bool> IsShowFinishProperty = P<InvLendDetailListViewModelCriteria>.Register(e => e.IsShowFinish);
        /// <summary>
        /// Both flags are non-nullable bools, so each filter is either on or off with no unset
        /// state; Fetch passes them on with everything else.
        /// </summary>
        public bool IsShowFinish
        {
            get { return GetProperty(IsShowFinishProperty); }
            set { SetProperty(IsShowFinishProperty, value); }
        }

        /// <summary>
        /// 仅显示超期明细
        /// </summary>
        [Label("仅显示超期明细")]
        public static readonly Property<bool> IsShowOverDateProperty = P<InvLendDetailListViewModelCriteria>.Register(e => e.IsShowOverDate);
        public bool IsShowOverDate
        {
            get { return GetProperty(IsShowOverDateProperty); }
            set { SetProperty(IsShowOverDateProperty, value); }
        }

		/// <summary>
        /// 借出时间
        /// </summary>
		[Label("借出时间")]
		public static readonly Property<DateRange> InvLendDateProperty = P<InvLendDetailListViewModelCriteria>.Register(e => e.InvLendDate);
		/// <summary>
		/// InvLendDate has a public setter, so assigning null or a new DateRange replaces the month
		/// default created in the constructor.
		/// </summary>
		public DateRange InvLendDate
		{
		    get { return GetProperty(InvLendDateProperty); }
			set { this.SetProperty(InvLendDateProperty, value); }
		}
		
		/// <summary>
		/// Resolves StatisticsController from the application service on every call and returns its
		/// list as is, passing this object as the only argument.
		/// </summary>
		protected override EntityList Fetch()
		{
		    return AppRuntime.Service.Resolve<StatisticsController>().GetInvLendDetailListViewModel(this);
	    }
    }
}
