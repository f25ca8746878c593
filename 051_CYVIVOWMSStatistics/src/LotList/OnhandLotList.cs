/*
 * Builds a read-only lot lookup with one row for each distinct item-and-lot pair that has on-hand
 * records, filtered through OnhandLotListCriteria. The nested config maps the entity onto a query
 * over LotOnhand rows, left-joined to Lot and Item and grouped by ItemId and LotId. That query
 * supplies only a row key and the two reference ids. Every other column is a view property that
 * reads through the Item or Lot reference; some take two hops, to the unit name and the supplier
 * name. No property holds its own stored value.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Util;
using CYVIVO.WMS.Common;
using System;
using System.Linq;
using System.Linq.Expressions;


namespace CYVIVO.WMS.Statistics.LotList
{
	/// <summary>
	/// The double key is not a stored id: it is the MAX of the LotOnhand ids in each group, so
	/// on-hand rows 5, 9 and 12 for the same item and lot collapse into one row with Id 12.
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(OnhandLotListCriteria))]
	[Label("批次信息查询")]
	[DisplayMember("Id")]
	public class OnhandLotList : Entity<double>
	{

		#region 属性

		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<OnhandLotList>.RegisterRefId(e => e.ItemId, ReferenceType.STRONG_REF);
		/// <summary>
		/// The getter casts the raw reference id to double to match the key type used across these
		/// entities; the value comes from the Item_Id column of the grouped query.
		/// </summary>
		public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }
		/// <summary>
		/// Item navigates by ItemId, and the item view properties below (code, name, specification,
		/// unit) read through this reference.
		/// </summary>
		public static readonly RefEntityProperty<Item> ItemProperty = P<OnhandLotList>.RegisterRef(e => e.Item, ItemIdProperty);
		public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

		[Label("批次")]
		public static readonly IRefIdProperty LotIdProperty = P<OnhandLotList>.RegisterRefId(e => e.LotId, ReferenceType.STRONG_REF);
		/// <summary>
		/// LotId is filled from the Lot_Id column of the grouped query, and the lot attribute view
		/// properties below all read through it.
		/// </summary>
		public double LotId { get { return (double)GetRefId(LotIdProperty); } set { SetRefId(LotIdProperty, value); } }
		public static readonly RefEntityProperty<Lot> LotProperty = P<OnhandLotList>.RegisterRef(e => e.Lot, LotIdProperty);
		public Lot Lot { get { return GetRefEntity(LotProperty); } set { SetRefEntity(LotProperty, value); } }

		[Label("物料扩展属性")]
		public static readonly Property<string> LotItemExtPropProperty = P<OnhandLotList>.RegisterView(e => e.LotItemExtProp, p => p.Lot.ItemExtPropName);
		public string LotItemExtProp { get { return GetProperty(LotItemExtPropProperty); } }

		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<OnhandLotList>.RegisterView(e => e.ItemCode, p => p.Item.Code);
		public string ItemCode { get { return GetProperty(ItemCodeProperty); } }


		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<OnhandLotList>.RegisterView(e => e.ItemName, p => p.Item.Name);
		public string ItemName { get { return GetProperty(ItemNameProperty); } }

		[Label("规格型号")]
		public static readonly Property<string> ItemSpecificationModelProperty = P<OnhandLotList>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
		public string ItemSpecificationModel { get { return GetProperty(ItemSpecificationModelProperty); } }

		[Label("单位")]
		public static readonly Property<string> ItemUnitNameProperty = P<OnhandLotList>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
		public string ItemUnitName { get { return GetProperty(ItemUnitNameProperty); } }


		[Label("批次属性01")]
		public static readonly Property<DateTime?> LotAtt01Property = P<OnhandLotList>.RegisterView(e => e.LotAtt01, p => p.Lot.LotAtt01);
		public DateTime? LotAtt01 { get { return GetProperty(LotAtt01Property); } }

		[Label("批次属性02")]
		public static readonly Property<DateTime?> LotAtt02Property = P<OnhandLotList>.RegisterView(e => e.LotAtt02, p => p.Lot.LotAtt02);
		public DateTime? LotAtt02 { get { return GetProperty(LotAtt02Property); } }

		[Label("批次属性03")]
		public static readonly Property<DateTime?> LotAtt03Property = P<OnhandLotList>.RegisterView(e => e.LotAtt03, p => p.Lot.LotAtt03);
		public DateTime? LotAtt03 { get { return GetProperty(LotAtt03Property); } }

		[Label("批次属性04")]
		public static readonly Property<string> LotAtt04Property = P<OnhandLotList>.RegisterView(e => e.LotAtt04, p => p.Lot.LotAtt04);
		public string LotAtt04 { get { return GetProperty(LotAtt04Property); } }

		[Label("批次属性05")]
		public static readonly Property<decimal?> LotAtt05Property = P<OnhandLotList>.RegisterView(e => e.LotAtt05, p => p.Lot.LotAtt05);
		public decimal? LotAtt05 { get { return GetProperty(LotAtt05Property); } }

		/// <summary>
		/// The label names a registration certificate number, but the property keeps the generic
		/// LotAtt06 name, so search by property name when matching it to the screen column.
		/// </summary>
		[Label("注册证号")]
		public static readonly Property<string> LotAtt06Property = P<OnhandLotList>.RegisterView(e => e.LotAtt06, p => p.Lot.LotAtt06);
		public string LotAtt06 { get { return GetProperty(LotAtt06Property); } }

		[Label("批次属性07")]
		public static readonly Property<string> LotAtt07Property = P<OnhandLotList>.RegisterView(e => e.LotAtt07, p => p.Lot.LotAtt07);
		public string LotAtt07 { get { return GetProperty(LotAtt07Property); } }

		[Label("批次属性08")]
		public static readonly Property<string> LotAtt08Property = P<OnhandLotList>.RegisterView(e => e.LotAtt08, p => p.Lot.LotAtt08);
		public string LotAtt08 { get { return GetProperty(LotAtt08Property); } }

		[Label("批次属性09")]
		public static readonly Property<string> LotAtt09Property = P<OnhandLotList>.RegisterView(e => e.LotAtt09, p => p.Lot.LotAtt09);
		public string LotAtt09 { get { return GetProperty(LotAtt09Property); } }

		[Label("批次属性10")]
		public static readonly Property<string> LotAtt10Property = P<OnhandLotList>.RegisterView(e => e.LotAtt10, p => p.Lot.LotAtt10);
		public string LotAtt10 { get { return GetProperty(LotAtt10Property); } }

		/// <summary>
		/// As with LotAtt06, the label names a usage period while the property stays LotAtt11.
		/// </summary>
		[Label("使用期限")]
		public static readonly Property<string> LotAtt11Property = P<OnhandLotList>.RegisterView(e => e.LotAtt11, p => p.Lot.LotAtt11);
		public string LotAtt11 { get { return GetProperty(LotAtt11Property); } }

		[Label("批次属性12")]
		public static readonly Property<DateTime?> LotAtt12Property = P<OnhandLotList>.RegisterView(e => e.LotAtt12, p => p.Lot.LotAtt12);
		public DateTime? LotAtt12 { get { return GetProperty(LotAtt12Property); } }

		[Label("ASN单号")]
		public static readonly Property<string> AsnNoProperty = P<OnhandLotList>.RegisterView(e => e.AsnNo, p => p.Lot.AsnNo);
		public string AsnNo { get { return GetProperty(AsnNoProperty); } }

		[Label("货主")]
		public static readonly Property<string> StorerCodeProperty = P<OnhandLotList>.RegisterView(e => e.StorerCode, p => p.Lot.StorerCode);
		public string StorerCode { get { return GetProperty(StorerCodeProperty); } }

		[Label("供应商")]
		public static readonly Property<string> SupplierNameProperty = P<OnhandLotList>.RegisterView(e => e.SupplierName, p => p.Lot.Supplier.Name);
		public string SupplierName { get { return GetProperty(SupplierNameProperty); } }
		#endregion

		#region 关联实体

		/// <summary>
		/// The config supplies the backing query for this view-mapped root entity instead of a
		/// table mapping.
		/// </summary>
		internal class OnhandLotListConfig : EntityConfig<OnhandLotList>
		{
			protected override void ConfigMeta()
			{
				// The query is wrapped in a delegate and passed to MapView, so it is built by the
				// mapping rather than inside ConfigMeta itself.
				Func<IQuery> queryFunc = () =>
				{
					// The left joins keep on-hand rows even when no matching lot or item exists.
					// The aliases id, Item_Id and Lot_Id name the key and reference-id columns of
					// the view. MAX is applied to Id because in a grouped select every column
					// outside the GroupBy needs an aggregate.
					return DB.Query<LotOnhand>("p")
						.LeftJoin<Lot>((p, l) => p.LotId == l.Id)
						.LeftJoin<Item>((p, i) => p.ItemId == i.Id)
						.Select<Lot, ItemStockData>((p, l, m) => new
						{
							id = FunctionExtension.MAX(p.Id),
							Item_Id = p.ItemId,
							Lot_Id = p.LotId
						})
						.GroupBy(p => new { p.ItemId, p.LotId })
						.ToQuery();
				};
				// MapAllProperties maps every property registered above onto the columns and
				// references of this grouped view.
				Meta.MapView(queryFunc).MapAllProperties();
			}
		}
		#endregion
	}
}
