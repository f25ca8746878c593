/*
 * Declares the managed-property shape of a recipe header and of its detail lines. Each public
 * property is a thin wrapper whose getter and setter pass a static Property field to
 * GetProperty/SetProperty. Each of those fields is registered from a lambda naming its wrapper.
 * RecipeBase, a root entity, adds only a required decimal version and a required history flag over
 * DataEntity. RecipeDetailBase, a child entity, holds one line's silo code, item reference, item
 * code and name, product type, quantity, unit, rate and priority flag.
 */
using System;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.MES.ProductBatchRecipes;

namespace CYVIVO.MES.Recipes
{
    /// <summary>
    /// 配方管理
    /// 
    /// 料仓需要在系统中存在，并且料仓编码应该在系统中唯一
    /// 
    /// 料仓编码有SCADA和制造执行系统：(SCADA配方组号)-(SCADA配方号)
    /// 
    /// 物料需要是在基础数据中存在的，能在基础数据中查询出来或者在系统中手工编写
    /// 
    /// 同一配方组有多个物料，需要存在主物料和其它物料，
    /// 配方的比例是由配方的比例这种优先而不是等比的，是不相干的
    /// 
    /// 配方也有版本号和以前所用版本
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("配方基类")]
    public class RecipeBase : DataEntity
    {

        /// <summary>
        /// Version is a decimal rather than an integer, so a value with a fraction can be stored.
        /// Like IsHistory, it is marked Required.
        /// </summary>
        [Label("版本")]
        [Required]
        /// <summary>
        /// 版本
        /// </summary>
        public static readonly Property<decimal> VersionProperty = P<RecipeBase>.Register<decimal>(e => e.Version);

        /// <summary>
        /// Marks whether this recipe row is a past version rather than the one in current use, as
        /// its label says.
        /// </summary>
        [Label("是否历史版本")]
        [Required]
        /// <summary>
        /// 是否历史版本
        /// </summary>
        public static readonly Property<bool> IsHistoryProperty = P<RecipeBase>.Register<bool>(e => e.IsHistory);

        public decimal Version
        {
            get { return GetProperty(VersionProperty); }
            set { this.SetProperty(VersionProperty, value); }
        }

        public bool IsHistory
        {
            get { return GetProperty(IsHistoryProperty); }
            set { base.SetProperty(IsHistoryProperty, value); }
        }
    }


    [Serializable]
    [ChildEntity]
    [Label("配方明细基类")]
    public class RecipeDetailBase : DataEntity
    {

        /// <summary>
        /// The property type is a nullable SiloCode, so a detail line can exist with no silo set,
        /// and the getter then returns null.
        /// </summary>
        [Label("料仓编码")]
        /// <summary>
        /// 料仓编码
        /// </summary>
        public static readonly Property<SiloCode?> SiloCodeProperty = P<RecipeDetailBase>.Register(e => e.SiloCode);


        /// <summary>
        /// Stores the referenced item's id as a double under a Normal reference. ItemProperty below
        /// is registered against this field.
        /// </summary>
        [Label("物料")]
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<RecipeDetailBase>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// Entity side of the same reference. It is registered with ItemIdProperty, so Item and
        /// ItemId are two views of one link.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<RecipeDetailBase>.RegisterRef(e => e.Item, ItemIdProperty);


        /// <summary>
        /// Item code and name are plain string properties of their own. Nothing in this class
        /// copies them from Item when the reference changes.
        /// </summary>
        [Label("物料编码")]
        /// <summary>
        /// 物料编码
        /// </summary>
        public static readonly Property<string> ItemCodeProperty = P<RecipeDetailBase>.Register<string>(e => e.ItemCode);

        [Label("物料名称")]
        /// <summary>
        /// 物料名称
        /// </summary>
        public static readonly Property<string> ItemNameProperty = P<RecipeDetailBase>.Register<string>(e => e.ItemName);

        [Label("物料类别")]
        /// <summary>
        /// 物料类别
        /// </summary>
        public static readonly Property<RecipeProductType> ProductTypeProperty = P<RecipeDetailBase>.Register<RecipeProductType>(e => e.ProductType);

        /// <summary>
        /// Qty and Rate are separate decimals, and no code here derives one from the other.
        /// </summary>
        [Label("数量")]
        /// <summary>
        /// 数量
        /// </summary>
        public static readonly Property<decimal> QtyProperty = P<RecipeDetailBase>.Register<decimal>(e => e.Qty);

        [Label("单位")]
        /// <summary>
        /// 单位
        /// </summary>
        public static readonly Property<string> UnitProperty = P<RecipeDetailBase>.Register<string>(e => e.Unit);


        [Label("比例")]
        /// <summary>
        /// 比例
        /// </summary>
        public static readonly Property<decimal> RateProperty = P<RecipeDetailBase>.Register<decimal>(e => e.Rate);

        /// <summary>
        /// Priority flag for the line, stored apart from Rate.
        /// </summary>
        [Label("是否优先")]
        /// <summary>
        /// 是否优先
        /// </summary>
        public static readonly Property<bool> IsFirstProperty = P<RecipeDetailBase>.Register<bool>(e => e.IsFirst);


        public SiloCode? SiloCode
        {
            get { return GetProperty(SiloCodeProperty); }
            set { this.SetProperty(SiloCodeProperty, value); }
        }

        /// <summary>
        /// Returns null when no item is referenced. The framework's nullable id is cast to double?
        /// to match the double type used when ItemIdProperty was registered.
        /// </summary>
        public double? ItemId
        {
            get { return (double?) this.GetRefNullableId(ItemIdProperty); }
            set { this.SetRefNullableId(ItemIdProperty, value); }
        }

        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }


        public RecipeProductType ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { this.SetProperty(ProductTypeProperty, value); }
        }

        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { this.SetProperty(QtyProperty, value); }
        }

        public string Unit
        {
            get { return GetProperty(UnitProperty); }
            set { this.SetProperty(UnitProperty, value); }
        }

        public decimal Rate
        {
            get { return GetProperty(RateProperty); }
            set { this.SetProperty(RateProperty, value); }
        }

        public bool IsFirst
        {
            get { return GetProperty(IsFirstProperty); }
            set { base.SetProperty(IsFirstProperty, value); }
        }
    }
}
