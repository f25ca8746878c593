/*
 * Stores one BOM detail's consumption quantity and point text for one deck.
 * ElecCoreProductBomController matches rows on ProductBomDetailId and Deck. When a deck is
 * requested, it takes UnitQty and Point from here rather than from the detail.
 */
using CYVIVO.Domain;
using CYVIVO.Elec.Core.Enums;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Elec.Core.ProductBoms
{
	[Serializable]
	[RootEntity]
	[Label("产品BOM明细工艺面")]
	public partial class ProductBomDeck : DataEntity
	{
		#region 屬性

		///<summary>點位</summary>
		[Label("点位")]
		public static readonly Property<string> PointProperty = P<ProductBomDeck>.Register(e => e.Point);
		///<summary>點位</summary>
		public string Point
		{
			get { return GetProperty(PointProperty); }
			set { this.SetProperty(PointProperty, value); }
		}

		///<summary>工藝面</summary>
		[Label("工艺面")]
		public static readonly Property<Deck?> DeckProperty = P<ProductBomDeck>.Register(e => e.Deck);
		///<summary>工藝面</summary>
		public Deck? Deck
		{
			// The controller compares this with a non-null requested deck, so a row whose Deck is
			// null never matches.
			get { return GetProperty(DeckProperty); }
			set { this.SetProperty(DeckProperty, value); }
		}

		///<summary>單位耗用量</summary>
		[Label("单位耗用量")]
		public static readonly Property<decimal> UnitQtyProperty = P<ProductBomDeck>.Register(e => e.UnitQty);
		///<summary>單位耗用量</summary>
		public decimal UnitQty
		{
			get { return GetProperty(UnitQtyProperty); }
			set { this.SetProperty(UnitQtyProperty, value); }
		}

		///<summary>產品BOM明細RefID</summary>
		[Label("产品BOM明细")]
		public static readonly IRefIdProperty ProductBomDetailIdProperty = P<ProductBomDeck>.RegisterRefId(e => e.ProductBomDetailId, ReferenceType.Strong);
		///<summary>產品BOM明細Ref</summary>
		public static readonly RefEntityProperty<ProductBomDetail> ProductBomDetailProperty = P<ProductBomDeck>.RegisterRef(e => e.ProductBomDetail, ProductBomDetailIdProperty);
		/// <summary>
		/// Strong reference id to the owning ProductBomDetail; the controller loads deck rows in
		/// batches filtered on this id.
		/// </summary>
		public double ProductBomDetailId
		{
			get { return GetRefId(ProductBomDetailIdProperty); }
			set { this.SetRefId(ProductBomDetailIdProperty, value); }
		}

		public ProductBomDetail ProductBomDetail
		{
			get { return GetRefEntity(ProductBomDetailProperty); }
			set { this.SetRefEntity(ProductBomDetailProperty, value); }
		}
		#endregion
	}
}
