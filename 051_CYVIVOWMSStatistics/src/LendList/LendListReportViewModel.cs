/*
 * Pairs a lending report view model with its query criteria. LendListCriteria holds one optional
 * item filter. LendListReportViewModel is tied to that criteria type through ConditionQueryType
 * and carries the detail rows, a layout file name and the criteria the report was built from.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Items;

namespace CYVIVO.WMS.Statistics.LendList
{
	/// <summary>
	/// 按日领用明细查询条件
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("按日领用明细查询")]
	public class LendListCriteria : Criteria
	{
		/// <summary>
		/// ReferenceType.Normal with a nullable id, so null leaves the item unchosen. ItemId and
		/// Item share ItemIdProperty, so setting either one changes the same reference.
		/// </summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<LendListCriteria>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
		public double? ItemId
		{
			get { return (double?)GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}
		public static readonly RefEntityProperty<Item> ItemProperty = P<LendListCriteria>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item
		{
			get { return GetRefEntity(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}
	}

	/// <summary>
	/// 按日领用明细报表
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(LendListCriteria))]
	[Label("按日领用明细报表")]
	public class LendListReportViewModel : ViewModel
	{
		/// <summary>
		/// The loader registered here returns a new empty list, so a lazy read finds no rows unless
		/// the list was filled beforehand.
		/// </summary>
		[Label("领用明细列表")]
		public static readonly ListProperty<EntityList<InvLendDetailListViewModel>> LendListListProperty = P<LendListReportViewModel>.RegisterList(e => e.LendListList, new ListPropertyMeta() { HasManyType = HasManyType.OneToMany, DataProvider = new ListLoaderProvider(e => new EntityList<InvLendDetailListViewModel>()) });
		public EntityList<InvLendDetailListViewModel> LendListList
		{
			get { return GetLazyList(LendListListProperty); }
		}

		[Label("布局文件名")]
		public static readonly Property<string> LayoutFileNameProperty = P<LendListReportViewModel>.Register(e => e.LayoutFileName);
		public string LayoutFileName { get { return GetProperty(LayoutFileNameProperty); } set { SetProperty(LayoutFileNameProperty, value); } }

		/// <summary>
		/// Stored as an ordinary property, so the whole criteria object is kept on the report
		/// rather than referenced by an id.
		/// </summary>
		[Label("查询条件")]
		public static readonly Property<LendListCriteria> CriteriaProperty = P<LendListReportViewModel>.Register(e => e.Criteria);
		public LendListCriteria Criteria { get { return GetProperty(CriteriaProperty); } set { SetProperty(CriteriaProperty, value); } }
	}
}
