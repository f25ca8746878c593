/*
 * Defines the color-master batch recipe entity, whose state lives in managed properties registered
 * once as static fields and read or written by the CLR properties through GetProperty and
 * SetProperty. Two nullable id properties hold references to Item entities, one for the product
 * and one for the material, and each has a paired entity property bound to that id. The body
 * carries quantities, a percentage, a year, a recipe category and twenty-six nullable decimal
 * values labelled A to Z. Two read-only view properties expose the names of the referenced product
 * and material. StandardRecipeColorConfig maps all of these to a table and enforces the Year and
 * uniqueness rules.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MES.StandardRecipeColors;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.StandardRecipeColors
{
	/// <summary>
	/// 色母批次配方
	/// </summary>
	[Serializable]
	[RootEntity]
	[ConditionQueryType(typeof(StandardRecipeColorCriteria))]
	[Label("色母批次配方")]
	public class StandardRecipeColor: DataEntity
	{
		/// <summary>
		/// 产品编码Id
		/// </summary>
		[Label("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<StandardRecipeColor>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);

		/// <summary>
		/// 产品编码
		/// </summary>
		public double? ProductId
		{
			// The framework returns the id as an untyped value, so it is cast to double?; null
			// means no product is referenced.
			get { return (double?)GetRefNullableId(ProductIdProperty); }
			set { SetRefNullableId(ProductIdProperty, value); }
		}

        /// <summary>
        /// Product is registered against ProductIdProperty, so the entity reference and ProductId
        /// describe the same link, and the uniqueness rule in the config compares the id rather
        /// than the entity.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<StandardRecipeColor>.RegisterRef(e => e.Product, ProductIdProperty);
		public CYVIVO.Items.Item Product
		{
			// Reads the Item through ProductProperty, the reference tied to ProductIdProperty,
			// rather than through a separate field of its own.
			get { return GetRefEntity<CYVIVO.Items.Item>(ProductProperty); }
			set { SetRefEntity(ProductProperty, value); }
		}

		/// <summary>
		/// 物料编码Id
		/// </summary>
		[Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<StandardRecipeColor>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);

		/// <summary>
		/// 物料编码
		/// </summary>
		public double? ItemId
		{
			// Follows the same pattern as ProductId: the untyped id is cast to double?, and null
			// means no material is referenced.
			get { return (double?)GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}

        /// <summary>
        /// ItemProperty is bound to ItemIdProperty in the same way ProductProperty is bound to
        /// ProductIdProperty. Product and Item both point to CYVIVO.Items.Item, so only the
        /// property used tells a product apart from a material.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<StandardRecipeColor>.RegisterRef(e => e.Item, ItemIdProperty);
		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		/// <summary>
		/// Nullable, and the config puts no rule on it, so a row may be saved without a quantity.
		/// </summary>
		[Label("组件数量")]
        public static readonly Property<decimal?> QtyProperty = P<StandardRecipeColor>.Register(e => e.Qty);
		
		public decimal? Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

		/// <summary>
		/// The label marks this as a percentage, but the value is stored as given; neither this
		/// class nor the config computes it or checks its range.
		/// </summary>
		[Label("组件占比(%)")]
        public static readonly Property<decimal?> RateProperty = P<StandardRecipeColor>.Register(e => e.Rate);
		
		public decimal? Rate
        {
            get { return GetProperty(RateProperty); }
            set { SetProperty(RateProperty, value); }
        }

		/// <summary>
		/// Like the other quantities, this is a plain nullable decimal with no link to Qty or Rate
		/// inside this entity.
		/// </summary>
		[Label("单锅数量")]
        public static readonly Property<decimal?> SinQtyProperty = P<StandardRecipeColor>.Register(e => e.SinQty);
		
		public decimal? SinQty
        {
            get { return GetProperty(SinQtyProperty); }
            set { SetProperty(SinQtyProperty, value); }
        }

		/// <summary>
		/// Held separately from Qty and SinQty; nothing here derives it from them, so any
		/// calculation happens outside this class.
		/// </summary>
		[Label("实际配方数量")]
        public static readonly Property<decimal?> TrueQtyProperty = P<StandardRecipeColor>.Register(e => e.TrueQty);
		
		public decimal? TrueQty
        {
            get { return GetProperty(TrueQtyProperty); }
            set { SetProperty(TrueQtyProperty, value); }
        }

		/// <summary>
		/// Year is the only field the config marks as required, and together with ProductId and
		/// ItemId it forms the key that must not repeat.
		/// </summary>
		[Label("年份")]
        public static readonly Property<int?> YearProperty = P<StandardRecipeColor>.Register(e => e.Year);
		
		public int? Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

		/// <summary>
		/// Nullable enum, so a row may have no recipe category; the config does not require it.
		/// </summary>
		[Label("配方类别")]
        public static readonly Property<StandardRecipeCate?> RecipeCateProperty = P<StandardRecipeColor>.Register(e => e.RecipeCate);
		
		public StandardRecipeCate? RecipeCate
        {
            get { return GetProperty(RecipeCateProperty); }
            set { SetProperty(RecipeCateProperty, value); }
        }

		/// <summary>
		/// AColor is the first of twenty-six nullable decimal properties, AColor to ZColor, each
		/// registered and accessed in the same way. Because the config maps all properties,
		/// renaming or adding one changes the table mapping too.
		/// </summary>
		[Label("A")]
        public static readonly Property<decimal?> AColorProperty = P<StandardRecipeColor>.Register(e => e.AColor);
		
		public decimal? AColor
        {
            get { return GetProperty(AColorProperty); }
            set { SetProperty(AColorProperty, value); }
        }

		[Label("B")]
        public static readonly Property<decimal?> BColorProperty = P<StandardRecipeColor>.Register(e => e.BColor);
		
		public decimal? BColor
        {
            get { return GetProperty(BColorProperty); }
            set { SetProperty(BColorProperty, value); }
        }

		[Label("C")]
        public static readonly Property<decimal?> CColorProperty = P<StandardRecipeColor>.Register(e => e.CColor);
		
		public decimal? CColor
        {
            get { return GetProperty(CColorProperty); }
            set { SetProperty(CColorProperty, value); }
        }

		[Label("D")]
        public static readonly Property<decimal?> DColorProperty = P<StandardRecipeColor>.Register(e => e.DColor);
		
		public decimal? DColor
        {
            get { return GetProperty(DColorProperty); }
            set { SetProperty(DColorProperty, value); }
        }

		[Label("E")]
        public static readonly Property<decimal?> EColorProperty = P<StandardRecipeColor>.Register(e => e.EColor);
		
		public decimal? EColor
        {
            get { return GetProperty(EColorProperty); }
            set { SetProperty(EColorProperty, value); }
        }

		[Label("F")]
        public static readonly Property<decimal?> FColorProperty = P<StandardRecipeColor>.Register(e => e.FColor);
		
		public decimal? FColor
        {
            get { return GetProperty(FColorProperty); }
            set { SetProperty(FColorProperty, value); }
        }

		[Label("G")]
        public static readonly Property<decimal?> GColorProperty = P<StandardRecipeColor>.Register(e => e.GColor);
		
		public decimal? GColor
        {
            get { return GetProperty(GColorProperty); }
            set { SetProperty(GColorProperty, value); }
        }

		/// <summary>
		/// HColor keeps the same pattern as AColor: the static field registers the property, and
		/// the CLR property only forwards to GetProperty and SetProperty.
		/// </summary>
		[Label("H")]
        public static readonly Property<decimal?> HColorProperty = P<StandardRecipeColor>.Register(e => e.HColor);
		
		public decimal? HColor
        {
            get { return GetProperty(HColorProperty); }
            set { SetProperty(HColorProperty, value); }
        }

		[Label("I")]
        public static readonly Property<decimal?> IColorProperty = P<StandardRecipeColor>.Register(e => e.IColor);
		
		public decimal? IColor
        {
            get { return GetProperty(IColorProperty); }
            set { SetProperty(IColorProperty, value); }
        }

		[Label("J")]
        public static readonly Property<decimal?> JColorProperty = P<StandardRecipeColor>.Register(e => e.JColor);
		
		public decimal? JColor
        {
            get { return GetProperty(JColorProperty); }
            set { SetProperty(JColorProperty, value); }
        }

		[Label("K")]
        public static readonly Property<decimal?> KColorProperty = P<StandardRecipeColor>.Register(e => e.KColor);
		
		public decimal? KColor
        {
            get { return GetProperty(KColorProperty); }
            set { SetProperty(KColorProperty, value); }
        }

		[Label("L")]
        public static readonly Property<decimal?> LColorProperty = P<StandardRecipeColor>.Register(e => e.LColor);
		
		public decimal? LColor
        {
            get { return GetProperty(LColorProperty); }
            set { SetProperty(LColorProperty, value); }
        }

		[Label("M")]
        public static readonly Property<decimal?> MColorProperty = P<StandardRecipeColor>.Register(e => e.MColor);
		
		public decimal? MColor
        {
            get { return GetProperty(MColorProperty); }
            set { SetProperty(MColorProperty, value); }
        }

		[Label("N")]
        public static readonly Property<decimal?> NColorProperty = P<StandardRecipeColor>.Register(e => e.NColor);
		
		public decimal? NColor
        {
            get { return GetProperty(NColorProperty); }
            set { SetProperty(NColorProperty, value); }
        }

		[Label("O")]
        public static readonly Property<decimal?> OColorProperty = P<StandardRecipeColor>.Register(e => e.OColor);
		
		public decimal? OColor
        {
            get { return GetProperty(OColorProperty); }
            set { SetProperty(OColorProperty, value); }
        }

		/// <summary>
		/// PColor is the same kind of nullable decimal as its neighbours, with no validation and no
		/// relation to any other color value in this class.
		/// </summary>
		[Label("P")]
        public static readonly Property<decimal?> PColorProperty = P<StandardRecipeColor>.Register(e => e.PColor);
		
		public decimal? PColor
        {
            get { return GetProperty(PColorProperty); }
            set { SetProperty(PColorProperty, value); }
        }

		[Label("Q")]
        public static readonly Property<decimal?> QColorProperty = P<StandardRecipeColor>.Register(e => e.QColor);
		
		public decimal? QColor
        {
            get { return GetProperty(QColorProperty); }
            set { SetProperty(QColorProperty, value); }
        }

		[Label("R")]
        public static readonly Property<decimal?> RColorProperty = P<StandardRecipeColor>.Register(e => e.RColor);
		
		public decimal? RColor
        {
            get { return GetProperty(RColorProperty); }
            set { SetProperty(RColorProperty, value); }
        }

		[Label("S")]
        public static readonly Property<decimal?> SColorProperty = P<StandardRecipeColor>.Register(e => e.SColor);
		
		public decimal? SColor
        {
            get { return GetProperty(SColorProperty); }
            set { SetProperty(SColorProperty, value); }
        }

		[Label("T")]
        public static readonly Property<decimal?> TColorProperty = P<StandardRecipeColor>.Register(e => e.TColor);
		
		public decimal? TColor
        {
            get { return GetProperty(TColorProperty); }
            set { SetProperty(TColorProperty, value); }
        }

		[Label("U")]
        public static readonly Property<decimal?> UColorProperty = P<StandardRecipeColor>.Register(e => e.UColor);
		
		public decimal? UColor
        {
            get { return GetProperty(UColorProperty); }
            set { SetProperty(UColorProperty, value); }
        }

		[Label("V")]
        public static readonly Property<decimal?> VColorProperty = P<StandardRecipeColor>.Register(e => e.VColor);
		
		public decimal? VColor
        {
            get { return GetProperty(VColorProperty); }
            set { SetProperty(VColorProperty, value); }
        }

		[Label("W")]
        public static readonly Property<decimal?> WColorProperty = P<StandardRecipeColor>.Register(e => e.WColor);
		
		public decimal? WColor
        {
            get { return GetProperty(WColorProperty); }
            set { SetProperty(WColorProperty, value); }
        }

		[Label("X")]
        public static readonly Property<decimal?> XColorProperty = P<StandardRecipeColor>.Register(e => e.XColor);
		
		public decimal? XColor
        {
            get { return GetProperty(XColorProperty); }
            set { SetProperty(XColorProperty, value); }
        }

		[Label("Y")]
        public static readonly Property<decimal?> YColorProperty = P<StandardRecipeColor>.Register(e => e.YColor);
		
		public decimal? YColor
        {
            get { return GetProperty(YColorProperty); }
            set { SetProperty(YColorProperty, value); }
        }

		/// <summary>
		/// ZColor is the last of the lettered values; all twenty-six stay independent, and nothing
		/// here sums or checks them against Rate or Qty.
		/// </summary>
		[Label("Z")]
        public static readonly Property<decimal?> ZColorProperty = P<StandardRecipeColor>.Register(e => e.ZColor);
		
		public decimal? ZColor
        {
            get { return GetProperty(ZColorProperty); }
            set { SetProperty(ZColorProperty, value); }
        }

		/// <summary>
		/// ProductName is a view property registered with the path p.Product.Name, so its value is
		/// read through the Product reference instead of being stored on this entity.
		/// </summary>
		[Label("产品名称")]
        public static readonly Property<string> ProductNameProperty = P<StandardRecipeColor>.RegisterView(e => e.ProductName, p => p.Product.Name);
		
		/// <summary>
		/// There is no setter; to change the displayed name, change ProductId or Product, or the
		/// referenced Item itself.
		/// </summary>
		public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

		/// <summary>
		/// ItemName is built the same way as ProductName, but follows the Item reference through
		/// p.Item.Name.
		/// </summary>
		[Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<StandardRecipeColor>.RegisterView(e => e.ItemName, p => p.Item.Name);
		
		/// <summary>
		/// Read-only like ProductName; its value follows whatever Item the ItemId currently points
		/// to.
		/// </summary>
		public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

	}
}
