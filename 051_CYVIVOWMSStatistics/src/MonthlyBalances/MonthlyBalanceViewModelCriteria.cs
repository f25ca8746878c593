/*
 * Query criteria for the stock in-out summary report. They hold optional item and warehouse
 * references, each as a nullable id plus an entity property sharing one id registration, and an
 * account period text.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Statistics.MonthlyBalances
{
	/// <summary>
	/// 进出存汇总报表查询条件
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("进出存汇总报表查询")]
	public class MonthlyBalanceViewModelCriteria : Criteria
	{
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<MonthlyBalanceViewModelCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		/// <summary>
		/// Nullable, so null means no item is chosen, unlike the non-nullable ItemId stored on
		/// MonthlyBalance.
		/// </summary>
		public double? ItemId
		{
			get { return (double?)GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}
		/// <summary>
		/// Registered against ItemIdProperty, so Item and ItemId read and write one reference.
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<MonthlyBalanceViewModelCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		[Label("仓库")]
		public static readonly IRefIdProperty WarehouseIdProperty = P<MonthlyBalanceViewModelCriteria>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
		/// <summary>
		/// Null means no warehouse is chosen; setting Warehouse below sets this same id.
		/// </summary>
		public double? WarehouseId
		{
			get { return (double?)GetRefNullableId(WarehouseIdProperty); }
			set { SetRefNullableId(WarehouseIdProperty, value); }
		}
		public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<MonthlyBalanceViewModelCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
		public Warehouse Warehouse
		{
			get { return GetRefEntity(WarehouseProperty); }
			set { SetRefEntity(WarehouseProperty, value); }
		}

		/// <summary>
		/// Plain text, matching the string type of MonthlyBalance.AccountPeriod, with no format
		/// check applied here.
		/// </summary>
		[Label("账期")]
		public static readonly Property<string> AccountPeriodProperty = P<MonthlyBalanceViewModelCriteria>.Register(e => e.AccountPeriod);
		public string AccountPeriod
		{
			get { return GetProperty(AccountPeriodProperty); }
			set { SetProperty(AccountPeriodProperty, value); }
		}
	}
}
