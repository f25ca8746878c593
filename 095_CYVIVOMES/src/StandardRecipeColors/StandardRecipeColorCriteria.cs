/*
 * Holds the search conditions for standard recipe colour rows as registered managed properties.
 * Product and item are each exposed twice: as a nullable Double reference id, which is what the
 * controller filters on, and as a reference entity property tied to that id. Fetch hands the whole
 * object to StandardRecipeColorController.GetList, which pages with PagingInfo and filters by
 * ProductId, ProductName, ItemId, Year and RecipeCate.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.Items;

namespace CYVIVO.MES.StandardRecipeColors
{
    /// <summary>
    /// StandardRecipeColor 检索对象 - 用于描述检索条件.
    /// </summary>
	[Serializable]
   [QueryEntity]
	public class StandardRecipeColorCriteria : Criteria
	{
		/// <summary>
		/// 构造函数.
		/// </summary>
		public StandardRecipeColorCriteria()
		{
		}

		#region 属性

		#region 产品编码

		[CYVIVO.ObjectModel.Label("产品编码")]
		public static readonly IRefIdProperty ProductIdProperty = P<StandardRecipeColorCriteria>.RegisterRefId<Double>(e => e.ProductId);
		/// <summary>
		/// GetList skips the product filter when this is null or not positive.
		/// </summary>
		public Double? ProductId
		{
			get { return GetRefNullableId(ProductIdProperty); }
			set { SetRefNullableId(ProductIdProperty, value); }
		}
		/// <summary>
		/// Registered against ProductIdProperty, so this entity reference and ProductId describe
		/// the same product; GetList reads only ProductId.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ProductProperty = P<StandardRecipeColorCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Product, ProductIdProperty);
		public CYVIVO.Items.Item Product
		{
			get { return GetRefEntity<CYVIVO.Items.Item>(ProductProperty); }
			set { SetRefEntity(ProductProperty, value); }
		}

		#endregion

		#region 产品名称

		[CYVIVO.ObjectModel.Label("产品名称")]
		public static readonly Property<String> ProductNameProperty = P<StandardRecipeColorCriteria>.Register(e => e.ProductName);
		/// <summary>
		/// A null or empty value adds no name filter in GetList.
		/// </summary>
		public String ProductName
		{
			get { return GetProperty(ProductNameProperty); }
			set { this.SetProperty(ProductNameProperty, value); }
		}

		#endregion

		#region 物料编码

		[CYVIVO.ObjectModel.Label("物料编码")]
		public static readonly IRefIdProperty ItemIdProperty = P<StandardRecipeColorCriteria>.RegisterRefId<Double>(e => e.ItemId);
		/// <summary>
		/// Same rule as ProductId: only a positive value filters by item.
		/// </summary>
		public Double? ItemId
		{
			get { return GetRefNullableId(ItemIdProperty); }
			set { SetRefNullableId(ItemIdProperty, value); }
		}
		/// <summary>
		/// This item reference is paired with ItemIdProperty; GetList reads only ItemId.
		/// </summary>
		public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<StandardRecipeColorCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);
		public CYVIVO.Items.Item Item
		{
			get { return GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
			set { SetRefEntity(ItemProperty, value); }
		}

		#endregion

		#region 年份

		[CYVIVO.ObjectModel.Label("年份")]
		public static readonly Property<int?> YearProperty = P<StandardRecipeColorCriteria>.Register(e => e.Year);
		/// <summary>
		/// Only a positive year filters rows; null or zero returns all years.
		/// </summary>
		public int? Year
		{
			get { return GetProperty(YearProperty); }
			set { this.SetProperty(YearProperty, value); }
		}

		#endregion
        #region 配方类别

        [CYVIVO.ObjectModel.Label("配方类别")]
        public static readonly Property<StandardRecipeCate?> RecipeCateProperty = P<StandardRecipeColorCriteria>.Register(e => e.RecipeCate);
        /// <summary>
        /// Any non-null value filters by category, including the enum's default value.
        /// </summary>
        public StandardRecipeCate? RecipeCate
        {
            get { return GetProperty(RecipeCateProperty); }
            set { this.SetProperty(RecipeCateProperty, value); }
        }

        #endregion

        #endregion

		#region 方法

		#region 执行
		/// <summary>
		/// 执行检索.
		/// </summary>
		/// <returns>检索到的数据配置对象列表.</returns>
		protected override EntityList Fetch()
		{
			// The controller is resolved from the service container on each call and given no
			// eager-load options, so it falls back to loading view properties.
			return AppRuntime.Service.Resolve<StandardRecipeColorController>().GetList(this);
		}

		#endregion

		#endregion
	}
}
