/*
 * Carries one row of the monthly in/out/stock summary as plain settable values: account period,
 * storer, warehouse, item code and name, order and operation types, generation date, and three
 * quantities. No property is derived from another, and nothing here reads from the database. It
 * serves as the element type of the report list in MonthlyBalanceReportViewModel. Whatever fills
 * that list must set each value itself, including keeping the opening, movement and ending
 * quantities consistent.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Inventory.MonthlyBalances;
using CYVIVO.Inventory.Commom;
using CYVIVO.Common;
using CYVIVO.Items;
using CYVIVO.WMS.Common;


namespace CYVIVO.WMS.Statistics.MonthlyBalances
{
	[Serializable]
	[RootEntity]
	public class MonthlyBalanceViewModel : ViewModel
	{

		#region 属性

		/// <summary>
		/// The account period is a plain int. No format or range is checked here, so the caller
		/// decides how a period is encoded.
		/// </summary>
		[Label("账期")]
		public static readonly Property<int> AccountPeriodProperty = P<MonthlyBalanceViewModel>.Register(e => e.AccountPeriod);
		public int AccountPeriod { get { return GetProperty(AccountPeriodProperty); } set { SetProperty(AccountPeriodProperty, value); } }

		[Label("货主")]
		public static readonly Property<string> StorerCodeProperty = P<MonthlyBalanceViewModel>.Register(e => e.StorerCode);
		public string StorerCode { get { return GetProperty(StorerCodeProperty); } set { SetProperty(StorerCodeProperty, value); } }

		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<MonthlyBalanceViewModel>.Register(e => e.Qty);
		/// <summary>
		/// Qty is not tied to the opening or ending stock by any code here. Setting it does not
		/// update EndingInvQty, so the filler must compute ending stock itself.
		/// </summary>
		public decimal Qty { get { return GetProperty(QtyProperty); } set { SetProperty(QtyProperty, value); } }

		[Label("期初库存")]
		public static readonly Property<decimal> OpeningInvQtyProperty = P<MonthlyBalanceViewModel>.Register(e => e.OpeningInvQty);
		public decimal OpeningInvQty { get { return GetProperty(OpeningInvQtyProperty); } set { SetProperty(OpeningInvQtyProperty, value); } }

		[Label("期末库存")]
		public static readonly Property<decimal> EndingInvQtyProperty = P<MonthlyBalanceViewModel>.Register(e => e.EndingInvQty);
		/// <summary>
		/// The ending stock is stored as given, with no check that it equals the opening stock plus
		/// the movement.
		/// </summary>
		public decimal EndingInvQty { get { return GetProperty(EndingInvQtyProperty); } set { SetProperty(EndingInvQtyProperty, value); } }

		[Label("仓库")]
		public static readonly Property<string> WarehouseCodeProperty = P<MonthlyBalanceViewModel>.Register(e => e.WarehouseCode);
		public string WarehouseCode { get { return GetProperty(WarehouseCodeProperty); } set { SetProperty(WarehouseCodeProperty, value); } }
		

		[Label("物料")]
		public static readonly Property<string> ItemCodeProperty = P<MonthlyBalanceViewModel>.Register(e => e.ItemCode);
		/// <summary>
		/// The item is held only as a code string, not as a reference id as in OnhandLotList, so no
		/// item entity can be navigated from this row.
		/// </summary>
		public string ItemCode { get { return GetProperty(ItemCodeProperty); } set { SetProperty(ItemCodeProperty, value); } }

		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<MonthlyBalanceViewModel>.Register(e => e.ItemName);
		public string ItemName { get { return GetProperty(ItemNameProperty); } set { SetProperty(ItemNameProperty, value); } }

		[Label("订单类型")]
		public static readonly Property<string> OrderTypeProperty = P<MonthlyBalanceViewModel>.Register(e => e.OrderType);
		/// <summary>
		/// The order type and operation type are free strings with no validation against a fixed
		/// set of values.
		/// </summary>
		public string OrderType { get { return GetProperty(OrderTypeProperty); } set { SetProperty(OrderTypeProperty, value); } }

		[Label("操作类型")]
		public static readonly Property<string> OperationTypeProperty = P<MonthlyBalanceViewModel>.Register(e => e.OperationType);
		public string OperationType { get { return GetProperty(OperationTypeProperty); } set { SetProperty(OperationTypeProperty, value); } }

		[Label("生成日期")]
		public static readonly Property<string> GenerationDateProperty = P<MonthlyBalanceViewModel>.Register(e => e.GenerationDate);
		/// <summary>
		/// The generation date is stored as a string, so it is neither parsed nor checked as a
		/// date, and sorting on it compares text.
		/// </summary>
		public string GenerationDate { get { return GetProperty(GenerationDateProperty); } set { SetProperty(GenerationDateProperty, value); } }
		#endregion
	}
}
