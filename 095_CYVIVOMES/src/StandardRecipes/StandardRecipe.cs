/*
 * Defines the standard recipe root entity. It extends RecipeBase with a code, name, product
 * series, equipment model, unit, batch weight, colour, state, remark and category, plus a required
 * reference to an item group and a list of StandardRecipeDtl detail rows. Each field is registered
 * once as a static property on P<StandardRecipe> and accessed through GetProperty and SetProperty,
 * so values sit in the property store rather than in backing fields. StandardRecipeConfig maps the
 * entity to its table, and StandardRecipeCriteria is named as its condition query type.
 */
using System;
using System.Xml.Serialization;

using Newtonsoft.Json;

using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Validation;

using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Items.ItemGroups;
using CYVIVO.MES.StandardRecipes;
using CYVIVO.MES.StandardRecipes.Enums;
using CYVIVO.Resources.WipResources;
namespace CYVIVO.MES.StandardRecipes
{
	/// <summary>
	/// 标准配方管理 (StandardRecipe)。
	/// </summary>
	[CYVIVO.Domain.RootEntity]
	[System.SerializableAttribute]
	[CYVIVO.MetaModel.ConditionQueryType(typeof(StandardRecipeCriteria))]
	[CYVIVO.ObjectModel.Label("标准配方管理")]
	[CYVIVO.ObjectModel.DisplayMember("Name")]
	public partial class StandardRecipe : CYVIVO.MES.Recipes.RecipeBase
	{
		#region 属性定义
		
	    /// <summary>
	    /// 配方编码
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("配方编码")]
		[CYVIVO.Domain.Required]
	    public static readonly CYVIVO.Domain.Property<string> CodeProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.Code); 
	
	    /// <summary>
	    /// 配方编码
	    /// </summary>
		public string Code
	    {
	        get
	        {
	            // Reads the value held under CodeProperty. Code carries the Required attribute on
	            // its property field, as do Name, ProductSeries, ItemGroupId and State.
	            return this.GetProperty(CodeProperty);
	        }
	        set
	        {
	            this.SetProperty(CodeProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 配方名称
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("配方名称")]
		[CYVIVO.Domain.Required]
	    public static readonly CYVIVO.Domain.Property<string> NameProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.Name); 
	
	    /// <summary>
	    /// 配方名称
	    /// </summary>
		public string Name
	    {
	        get
	        {
	            // Name is the member given to the DisplayMember attribute on the class.
	            return this.GetProperty(NameProperty);
	        }
	        set
	        {
	            this.SetProperty(NameProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 产品系列
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("产品系列")]
		[CYVIVO.Domain.Required]
	    public static readonly CYVIVO.Domain.Property<string> ProductSeriesProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.ProductSeries); 
	
	    /// <summary>
	    /// 产品系列
	    /// </summary>
		public string ProductSeries
	    {
	        get
	        {
	            return this.GetProperty(ProductSeriesProperty);
	        }
	        set
	        {
	            this.SetProperty(ProductSeriesProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 设备型号
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("设备型号")]
	    public static readonly CYVIVO.Domain.Property<string> EquipModelCodeProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.EquipModelCode); 
	
	    /// <summary>
	    /// 设备型号
	    /// </summary>
		public string EquipModelCode
	    {
	        get
	        {
	            // EquipModelCode has no Required attribute, so it is one of the optional plain
	            // string fields, along with UnitName, Color and Remark.
	            return this.GetProperty(EquipModelCodeProperty);
	        }
	        set
	        {
	            this.SetProperty(EquipModelCodeProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 产品类别
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("产品类别")]
		[CYVIVO.Domain.Required]
	    public static readonly CYVIVO.Domain.IRefIdProperty ItemGroupIdProperty = CYVIVO.Domain.P<StandardRecipe>.RegisterRefId(e => e.ItemGroupId, CYVIVO.Domain.ReferenceType.Normal);
	
	    /// <summary>
	    /// 产品类别
	    /// </summary>
	    public  double ItemGroupId
	    {
	        get
	        {
	            // GetRefId returns the stored id of the referenced item group, and the code casts
	            // it to a non-nullable double. WorkforceScheduling.MachineId instead uses the
	            // nullable form for a reference that may be absent.
	            return (double)GetRefId(ItemGroupIdProperty);
	        }
	        set
	        {
	             // ItemGroupProperty is registered against ItemGroupIdProperty, so this id is the
	             // key behind the ItemGroup entity property.
	             SetRefId(ItemGroupIdProperty, value);
	        }
	    }
	          
		#region 引用属性 ItemGroup 产品类别

		/// <summary>
		/// This is the entity side of the item group link. RegisterRef binds it to
		/// ItemGroupIdProperty, so it describes the same reference as ItemGroupId.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<ItemGroup> ItemGroupProperty = CYVIVO.Domain.P <StandardRecipe>.RegisterRef(e => e.ItemGroup, ItemGroupIdProperty);
	
		public CYVIVO.Items.ItemGroups.ItemGroup ItemGroup
		{
			get
			{
				return GetRefEntity(ItemGroupProperty);
			}
            set
            {
                // SetRefEntity assigns the referenced item group itself, through the same link
                // that ItemGroupId keys.
                SetRefEntity(ItemGroupProperty, value);
            }
		}
		#endregion

	    /// <summary>
	    /// 产品类别
	    /// </summary>
		public  string ItemGroupCode { get { return GetProperty(ItemGroupCodeProperty); } }
	    /// <summary>
	    /// ItemGroupCode has only a getter. RegisterView derives it from the path ItemGroup.Code,
	    /// so it changes only when the recipe points at a different item group, never by direct
	    /// assignment.
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("产品类别")]
		public static readonly CYVIVO.Domain.Property<string> ItemGroupCodeProperty = CYVIVO.Domain.P<StandardRecipe>.RegisterView(
    		e => e.ItemGroupCode, p => p.ItemGroup.Code);
	
	
	    /// <summary>
	    /// 产品类别名称
	    /// </summary>
		public  string ItemGroupName { get { return GetProperty(ItemGroupNameProperty); } }
	    /// <summary>
	    /// Uses the same view pattern as ItemGroupCode, following ItemGroup.Name instead of
	    /// ItemGroup.Code.
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("产品类别名称")]
		public static readonly CYVIVO.Domain.Property<string> ItemGroupNameProperty = CYVIVO.Domain.P<StandardRecipe>.RegisterView(
    		e => e.ItemGroupName, p => p.ItemGroup.Name);
	
	
	    /// <summary>
	    /// 单位
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("单位")]
	    public static readonly CYVIVO.Domain.Property<string> UnitNameProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.UnitName); 
	
	    /// <summary>
	    /// 单位
	    /// </summary>
		public string UnitName
	    {
	        get
	        {
	            return this.GetProperty(UnitNameProperty);
	        }
	        set
	        {
	            this.SetProperty(UnitNameProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 批次重量
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("批次重量")]
	    public static readonly CYVIVO.Domain.Property<decimal> BatchWeightProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.BatchWeight); 
	
	    /// <summary>
	    /// 批次重量
	    /// </summary>
		public decimal BatchWeight
	    {
	        get
	        {
	            return this.GetProperty(BatchWeightProperty);
	        }
	        set
	        {
	            this.SetProperty(BatchWeightProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 颜色
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("颜色")]
	    public static readonly CYVIVO.Domain.Property<string> ColorProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.Color); 
	
	    /// <summary>
	    /// 颜色
	    /// </summary>
		public string Color
	    {
	        get
	        {
	            return this.GetProperty(ColorProperty);
	        }
	        set
	        {
	            this.SetProperty(ColorProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 状态
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("状态")]
		[CYVIVO.Domain.Required]
	    public static readonly CYVIVO.Domain.Property<CYVIVO.MES.StandardRecipes.Enums.StandardRecipeState> StateProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.State); 
	
	    /// <summary>
	    /// 状态
	    /// </summary>
		public CYVIVO.MES.StandardRecipes.Enums.StandardRecipeState State
	    {
	        get
	        {
	            // State is typed by the StandardRecipeState enum and is required. RecipeCate uses
	            // the separate StandardRecipeCate enum and has no Required attribute.
	            return this.GetProperty(StateProperty);
	        }
	        set
	        {
	            this.SetProperty(StateProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 备注
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("备注")]
	    public static readonly CYVIVO.Domain.Property<string> RemarkProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.Remark); 
	
	    /// <summary>
	    /// 备注
	    /// </summary>
		public string Remark
	    {
	        get
	        {
	            return this.GetProperty(RemarkProperty);
	        }
	        set
	        {
	            this.SetProperty(RemarkProperty, value);
	        }
	    }
	          
	    /// <summary>
	    /// 配方类别
	    /// </summary>
	    [CYVIVO.ObjectModel.Label("配方类别")]
	    public static readonly CYVIVO.Domain.Property<CYVIVO.MES.StandardRecipes.Enums.StandardRecipeCate> RecipeCateProperty = CYVIVO.Domain.P<StandardRecipe>.Register(e => e.RecipeCate); 
	
	    /// <summary>
	    /// 配方类别
	    /// </summary>
		public CYVIVO.MES.StandardRecipes.Enums.StandardRecipeCate RecipeCate
	    {
	        get
	        {
	            return this.GetProperty(RecipeCateProperty);
	        }
	        set
	        {
	            this.SetProperty(RecipeCateProperty, value);
	        }
	    }
	          
	
		#region 集合属性 StandardRecipeDtl 标准配方管理明细
		/// <summary>
		/// 标准配方管理明细 (StandardRecipeDtl)。
		/// </summary>
		[CYVIVO.ObjectModel.Label("标准配方管理明细")]
	    public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<StandardRecipeDtl>> StandardRecipeDtlProperty = CYVIVO.Domain.P<StandardRecipe>.RegisterList(e => e.StandardRecipeDtl); 
	
	
		/// <summary>
		/// 标准配方管理明细 (StandardRecipeDtl)。
		/// </summary>
		public CYVIVO.Domain.EntityList<StandardRecipeDtl> StandardRecipeDtl
		{
			get
			{
				// The list has a getter only, so callers add or remove StandardRecipeDtl rows in
				// the returned EntityList rather than replace the collection. GetLazyList supplies
				// that list through StandardRecipeDtlProperty.
				return this.GetLazyList(StandardRecipeDtlProperty);
			}
		}
	
		#endregion
		          #endregion //属性定义
	}
}
