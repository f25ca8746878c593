/*
 * Defines one bill-of-materials row of a standard craft card as a child entity, linking one item
 * and an optional spin plate to the parent card. Each field is a managed property registered
 * statically and accessed through the entity's Get/Set helpers. The phantom region exposes the
 * item's code and name through view paths on the Item reference. CraftCardItemConfig keeps each
 * card, item and spin plate combination unique.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Items;

namespace CYVIVO.MES.StandardCraftCards
{
	[Serializable]
	[ChildEntity]
	[Label("标准工艺卡-物料清单")]
	public class CraftCardItem: DataEntity
	{
		/// <summary>
		/// 物料
		/// </summary>
		[Label("物料")]
		public static readonly IRefIdProperty ItemIdProperty = P<CraftCardItem>.RegisterRefId<double>(e => e.ItemId, Domain.ReferenceType.Default);
		[Label("物料")]
		public static readonly RefEntityProperty<Item> ItemProperty = P<CraftCardItem>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
		/// <summary>
		/// ItemId is read through GetRefId and typed as a non-nullable double, while the spin plate
		/// id below is nullable.
		/// </summary>
		public double ItemId { get => GetRefId(ItemIdProperty); set => SetRefId(ItemIdProperty, value); }
		public Item Item { get => GetRefEntity(ItemProperty); set => SetRefEntity(ItemProperty, value); }

		/// <summary>
		/// 喷丝板
		/// </summary>
		[Label("喷丝板")]
		public static readonly IRefIdProperty SpinPlateIdProperty = P<CraftCardItem>.RegisterRefId<double>(e => e.SpinPlateId, Domain.ReferenceType.Default);
		public static readonly RefEntityProperty<CYVIVO.Fixtures.Models.FixtureEncode> SpinPlateProperty = P<CraftCardItem>.RegisterRef<CYVIVO.Fixtures.Models.FixtureEncode>(e => e.SpinPlate, SpinPlateIdProperty);
		/// <summary>
		/// The nullable spin plate id lets an item be listed without a spin plate. It is one of the
		/// three ids checked together by the duplicate rule in CraftCardItemConfig.
		/// </summary>
		public double? SpinPlateId { get => GetRefNullableId(SpinPlateIdProperty); set => SetRefNullableId(SpinPlateIdProperty, value); }
		public CYVIVO.Fixtures.Models.FixtureEncode SpinPlate { get => GetRefEntity(SpinPlateProperty); set => SetRefEntity(SpinPlateProperty, value); }

		/// <summary>
		/// 标准工艺卡
		/// </summary>
		[Label("标准工艺卡")]
		public static readonly IRefIdProperty CraftCardIdProperty = P<CraftCardItem>.RegisterRefId<double>(e => e.CraftCardId, Domain.ReferenceType.Parental);
		/// <summary>
		/// This is the parental reference to the owning card, and its id also scopes the duplicate
		/// check.
		/// </summary>
		[Label("标准工艺卡")]
		public static readonly RefEntityProperty<StandardCraftCard> CraftCardProperty = P<CraftCardItem>.RegisterRef<StandardCraftCard>(e => e.CraftCard, CraftCardIdProperty);
		public double CraftCardId { get => GetRefId(CraftCardIdProperty); set => SetRefId(CraftCardIdProperty, value); }
		public StandardCraftCard CraftCard { get => GetRefEntity(CraftCardProperty); set => SetRefEntity(CraftCardProperty, value); }

		#region Phantom属性
		/// <summary>
		/// 物料编码
		/// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<CraftCardItem>.RegisterView<string>(e => e.ItemCode, p => p.Item.Code);
		/// <summary>
		/// The value is defined by the path Item.Code on the referenced item, and ItemName follows
		/// Item.Name the same way.
		/// </summary>
		public string ItemCode { get => GetProperty(ItemCodeProperty); set => SetProperty(ItemCodeProperty, value); }

		/// <summary>
		/// 物料名称
		/// </summary>
		[Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<CraftCardItem>.RegisterView<string>(e => e.ItemName, p => p.Item.Name);
		public string ItemName { get => GetProperty(ItemNameProperty); set => SetProperty(ItemNameProperty, value); }
		#endregion
	}
}
