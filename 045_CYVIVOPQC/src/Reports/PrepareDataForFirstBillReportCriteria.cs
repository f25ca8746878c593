/*
 * Holds the query conditions for the first-inspection report list: optional item, category,
 * workshop, work group and line references plus an inspection date range. Fetch hands the whole
 * object to PqcBillReportController.GetPqcBillReportRecord, which reads each condition that has a
 * value. The date range starts as the current month. A change listener registered in the
 * constructor checks each edit of a user-defined range and refuses spans longer than one year.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Items;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.ObjectModel;

namespace CYVIVO.PQC.Reports
{
	/// <summary>
	/// 检验结果报表查询条件
	/// </summary>
	[QueryEntity]
	[Label("首检通过率")]
	[Serializable]
	public class PrepareDataForFirstBillReportCriteria : Criteria
	{
		public PrepareDataForFirstBillReportCriteria()
		{
			// The range object is created here so it is never null at start and the listener can
			// be attached; the InspectionDate setter does not attach it, so validation is tied to
			// this instance.
			this.InspectionDate = new DateRange();
			this.InspectionDate.DateRangeType = DateRangeType.ThisMonth;
			// Restricts the range choices offered to the ReportDataRangeTypes set.
			this.InspectionDate.AllowDateRangeType = DateRangeType.ReportDataRangeTypes;
			this.InspectionDate.PropertyChanged += InspectionDate_PropertyChanged;
		}
		#region Item

		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRefId<double>(e => e.ItemId);
		public static readonly RefEntityProperty<Item> ItemProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
		public double? ItemId { get { return (double?)GetRefNullableId(ItemIdProperty); } set { SetRefNullableId(ItemIdProperty, value); } }
		public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }
		#endregion

		#region ItemCategory

		[Label("质量分类")]
		public static readonly IRefIdProperty ItemCategoryIdProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRefId<double>(e => e.ItemCategoryId);
		public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);
		public double? ItemCategoryId { get { return (double?)GetRefNullableId(ItemCategoryIdProperty); } set { SetRefNullableId(ItemCategoryIdProperty, value); } }
		public ItemCategory ItemCategory { get { return GetRefEntity(ItemCategoryProperty); } set { SetRefEntity(ItemCategoryProperty, value); } }
		#endregion

		#region WorkShop

		[Label("车间")]
		public static readonly IRefIdProperty WorkShopIdProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRefId<double>(e => e.WorkShopId);
		public static readonly RefEntityProperty<Enterprise> WorkShopProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRef(e => e.WorkShop, WorkShopIdProperty);
		public double? WorkShopId { get { return (double?)GetRefNullableId(WorkShopIdProperty); } set { SetRefNullableId(WorkShopIdProperty, value); } }
		public Enterprise WorkShop { get { return GetRefEntity(WorkShopProperty); } set { SetRefEntity(WorkShopProperty, value); } }
		#endregion

		#region WorkGroup

		[Label("班组")]
		public static readonly IRefIdProperty WorkGroupIdProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRefId<double>(e => e.WorkGroupId);
		public static readonly RefEntityProperty<WorkGroup> WorkGroupProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRef(e => e.WorkGroup, WorkGroupIdProperty);
		public double? WorkGroupId { get { return (double?)GetRefNullableId(WorkGroupIdProperty); } set { SetRefNullableId(WorkGroupIdProperty, value); } }
		public WorkGroup WorkGroup { get { return GetRefEntity(WorkGroupProperty); } set { SetRefEntity(WorkGroupProperty, value); } }
		#endregion

		#region Line

		[Label("产线")]
		public static readonly IRefIdProperty LineIdProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRefId<double>(e => e.LineId);
		public static readonly RefEntityProperty<WipResource> LineProperty = P<PrepareDataForFirstBillReportCriteria>.RegisterRef(e => e.Line, LineIdProperty);
		public double? LineId { get { return (double?)GetRefNullableId(LineIdProperty); } set { SetRefNullableId(LineIdProperty, value); } }
		public WipResource Line { get { return GetRefEntity(LineProperty); } set { SetRefEntity(LineProperty, value); } }
		#endregion

		#region InspectionDate

		[Label("检验时间")]
		public static readonly Property<DateRange> InspectionDateProperty = P<PrepareDataForFirstBillReportCriteria>.Register(e => e.InspectionDate);
		public DateRange InspectionDate { get { return GetProperty(InspectionDateProperty); } set { SetProperty(InspectionDateProperty, value); } }
		#endregion

		/// <summary>
		/// The controller is resolved from the service container on each fetch, and this criteria
		/// object supplies its own paging info.
		/// </summary>
		protected override EntityList Fetch()
		{
			return AppRuntime.Service.Resolve<PqcBillReportController>().GetPqcBillReportRecord(this);            
		}
		void InspectionDate_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only edits of the two bounds trigger validation; other changes, such as the range
			// type, are not checked here.
			if (e.PropertyName == "BeginValue" || e.PropertyName == "EndValue")
			{
				this.ValidateValue(e.PropertyName);
			}
		}

		private void ValidateValue(string propertyName)
		{
			// Nothing is checked unless both bounds are set and the range type is UserDefined, so
			// preset ranges such as this month pass untouched.
			if (!this.InspectionDate.BeginValue.HasValue || !this.InspectionDate.EndValue.HasValue || this.InspectionDate.DateRangeType != DateRangeType.UserDefined)
				return;

			// The comparison is strict, so an end exactly one year after the begin is allowed,
			// while an end 13 months after the begin fails.
			if ((propertyName == "DateRangeType" || propertyName == "BeginValue" || propertyName == "EndValue")
				&& this.InspectionDate.BeginValue.HasValue
				&& this.InspectionDate.EndValue.HasValue
				&& (this.InspectionDate.BeginValue.Value.AddYears(1) < this.InspectionDate.EndValue.Value))
			{
				// The end is pulled back to the begin before throwing, which leaves the range
				// valid with a zero span; if this assignment raises the change event again, the
				// check passes.
				this.InspectionDate.EndValue = this.InspectionDate.BeginValue;
				// The message is localized through L10N, and the exception propagates to the code
				// that set the bound.
				throw new InvalidOperationException("检验时间范围跨度最大只能是1年".L10N());
			}
		}

	}
}
