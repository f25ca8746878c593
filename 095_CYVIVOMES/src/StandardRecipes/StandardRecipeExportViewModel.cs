/*
 * Flat export row for standard recipes. Each instance carries the recipe header fields together
 * with the fields of one detail line, such as silo, material, quantity, unit and ratio. Header
 * properties are marked Required, while the detail properties are not. ProductName is a read-only
 * view property obtained through the Product reference. All values live in the managed property
 * store through GetProperty and SetProperty, with no backing fields.
 */
#pragma warning disable 1591

namespace CYVIVO.MES.StandardRecipes
{
    using System;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Items;
    using CYVIVO.MES.StandardRecipes.Enums;

    /// <summary>
    /// 标准配方导出模型
    /// </summary>
    public class StandardRecipeExportViewModel : ViewModel
    {
        #region 属性

        #region 配方头

        /// <summary>
        /// Code
        /// </summary>
        [Label("配方编码")]
        [Required]
        public static readonly Property<string> CodeProperty = P<StandardRecipeExportViewModel>.Register(e => e.Code);
        /// <summary>
        /// The header section runs from here to InvOrgId, and every header field except
        /// ProductTypeName and InvOrgId is marked Required.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Name
        /// </summary>
        [Label("配方名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<StandardRecipeExportViewModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 年份
        /// </summary>
        [Label("年份")]
        [Required]
        public static readonly Property<DateTime> YearProperty = P<StandardRecipeExportViewModel>.Register(e => e.Year);
        /// <summary>
        /// Typed as DateTime rather than an integer, so the year is held as a full date value.
        /// </summary>
        public DateTime Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// 版本
        /// </summary>
        [Label("版本")]
        [Required]
        public static readonly Property<int> VersionProperty = P<StandardRecipeExportViewModel>.Register(e => e.Version);
        /// <summary>
        /// A plain int, so a row always has a version number, and it defaults to 0 when never set.
        /// </summary>
        public int Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        /// <summary>
        /// 是否历史版本
        /// </summary>
        [Label("是否历史版本")]
        [Required]
        public static readonly Property<bool> IsHistoryProperty = P<StandardRecipeExportViewModel>.Register(e => e.IsHistory);
        /// <summary>
        /// Plain bool here, whereas StandardRecipeCriteria filters on a nullable YesNo, so this row
        /// cannot hold an unset value.
        /// </summary>
        public bool IsHistory
        {
            get { return GetProperty(IsHistoryProperty); }
            set { SetProperty(IsHistoryProperty, value); }
        }

        /// <summary>
        /// 产品系列
        /// </summary>
        [Label("产品系列")]
        [Required]
        public static readonly Property<string> ProductSeriesProperty = P<StandardRecipeExportViewModel>.Register(e => e.ProductSeries);
        public string ProductSeries
        {
            get { return GetProperty(ProductSeriesProperty); }
            set { SetProperty(ProductSeriesProperty, value); }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        [Label("颜色")]
        [Required]
        public static readonly Property<string> ColorProperty = P<StandardRecipeExportViewModel>.Register(e => e.Color);
        public string Color
        {
            get { return GetProperty(ColorProperty); }
            set { SetProperty(ColorProperty, value); }
        }

        /// <summary>
        /// 产品类别
        /// </summary>
        [Label("产品类别")]
        [Required]
        public static readonly Property<string> ProductTypeProperty = P<StandardRecipeExportViewModel>.Register(e => e.ProductType);
        public string ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }

        /// <summary>
        /// 产品类别名称
        /// </summary>
        [Label("产品类型名称")]
        public static readonly Property<string> ProductTypeNameProperty = P<StandardRecipeExportViewModel>.Register(e => e.ProductTypeName);
        /// <summary>
        /// Not marked Required, unlike ProductType, so a row may carry a product type code with no
        /// name.
        /// </summary>
        public string ProductTypeName
        {
            get { return GetProperty(ProductTypeNameProperty); }
            set { SetProperty(ProductTypeNameProperty, value); }
        }

        /// <summary>
        /// 批次重量
        /// </summary>
        [Label("批次重量")]
        [Required]
        public static readonly Property<decimal> BatchWeightProperty = P<StandardRecipeExportViewModel>.Register(e => e.BatchWeight);
        /// <summary>
        /// Decimal, like Qty and Rate in the detail section, so weights keep exact decimal digits.
        /// </summary>
        public decimal BatchWeight
        {
            get { return GetProperty(BatchWeightProperty); }
            set { SetProperty(BatchWeightProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> UnitTypeProperty = P<StandardRecipeExportViewModel>.Register(e => e.UnitType);
        /// <summary>
        /// The only header field with a length limit: MaxLength(80) caps it at 80 characters. The
        /// detail Unit further down is a separate property with no such limit.
        /// </summary>
        public string UnitType
        {
            get { return GetProperty(UnitTypeProperty); }
            set { SetProperty(UnitTypeProperty, value); }
        }

        /// <summary>
        /// 生效日期
        /// </summary>
        [Label("生效日期")]
        [Required]
        public static readonly Property<DateTime> EffectiveDateProperty = P<StandardRecipeExportViewModel>.Register(e => e.EffectiveDate);
        /// <summary>
        /// Non-nullable DateTime, so a row without an effective date still holds DateTime's default
        /// value.
        /// </summary>
        public DateTime EffectiveDate
        {
            get { return GetProperty(EffectiveDateProperty); }
            set { SetProperty(EffectiveDateProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        [Required]
        public static readonly Property<StandardRecipeState> StateProperty = P<StandardRecipeExportViewModel>.Register(e => e.State);
        /// <summary>
        /// Non-nullable, unlike the criteria's State, so each exported row carries a concrete state
        /// value.
        /// </summary>
        public StandardRecipeState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 库存组织
        /// </summary>
        [Label("库存组织")]
        public static readonly Property<double> InvOrgIdProperty = P<StandardRecipeExportViewModel>.Register(e => e.InvOrgId);
        /// <summary>
        /// Neither Required nor a registered reference, so it is held as a bare numeric id with no
        /// entity behind it.
        /// </summary>
        public double InvOrgId
        {
            get { return GetProperty(InvOrgIdProperty); }
            set { SetProperty(InvOrgIdProperty, value); }
        }

        #endregion

        #region 配方明细

        /// <summary>
        /// 标准配方
        /// </summary>
        [Label("标准配方管理")]
        public static readonly IRefIdProperty StandardRecipeIdProperty = P<StandardRecipeExportViewModel>.RegisterRefId<double>(e => e.StandardRecipeId, ReferenceType.Parent);
        /// <summary>
        /// The detail section starts here. This id is registered with ReferenceType.Parent, the
        /// same way StandardRecipeDtl links to its recipe, so each row points at its owning recipe.
        /// </summary>
        public double StandardRecipeId
        {
            get
            {
                return GetRefId(StandardRecipeIdProperty);
            }
            set
            {
                SetRefId(StandardRecipeIdProperty, value);
            }
        }

        public static readonly RefEntityProperty<StandardRecipe> StandardRecipeProperty = P<StandardRecipeExportViewModel>.RegisterRef(e => e.StandardRecipe, StandardRecipeIdProperty);
        /// <summary>
        /// Resolved through StandardRecipeIdProperty, so it refers to the same recipe as
        /// StandardRecipeId.
        /// </summary>
        public StandardRecipe StandardRecipe
        {
            get
            {
                return GetRefEntity<StandardRecipe>(StandardRecipeProperty);
            }
            set
            {
                SetRefEntity(StandardRecipeProperty, value);
            }
        }

        /// <summary>
        /// 料仓编码
        /// </summary>
        [Label("料仓编码")]
        public static readonly Property<string> SiloCodeProperty = P<StandardRecipeExportViewModel>.Register(e => e.SiloCode);
        public string SiloCode
        {
            get { return GetProperty(SiloCodeProperty); }
            set { SetProperty(SiloCodeProperty, value); }
        }

        /// <summary>
        /// 物料标识
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ProductIdProperty = P<StandardRecipeExportViewModel>.RegisterRefId<double>(e => e.ProductId, ReferenceType.Reference);
        /// <summary>
        /// Registered with ReferenceType.Reference rather than Parent, so the material is a plain
        /// lookup to Item, not an owner of this row.
        /// </summary>
        public double ProductId
        {
            get
            {
                return GetRefId(ProductIdProperty);
            }
            set
            {
                SetRefId(ProductIdProperty, value);
            }
        }
        public static readonly RefEntityProperty<Item> ProductProperty = P<StandardRecipeExportViewModel>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// Resolved through ProductIdProperty, and it is the entity that ProductName reads from.
        /// </summary>
        public Item Product
        {
            get
            {
                return GetRefEntity<Item>(ProductProperty);
            }
            set
            {
                SetRefEntity(ProductProperty, value);
            }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ProductNameProperty = P<StandardRecipeExportViewModel>.RegisterView(e => e.ProductName,
            p => p.Product.Name);
        /// <summary>
        /// Has no setter, because the value comes from Product.Name through the view registration
        /// and changes only when the Product reference changes.
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<StandardRecipeExportViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Stored on its own, and nothing in this class derives it from BatchWeight or Rate.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> UnitProperty = P<StandardRecipeExportViewModel>.Register(e => e.Unit);
        /// <summary>
        /// The detail line's unit, separate from the header's UnitType, and not required.
        /// </summary>
        public string Unit
        {
            get { return GetProperty(UnitProperty); }
            set { SetProperty(UnitProperty, value); }
        }

        /// <summary>
        /// 比例
        /// </summary>
        [Label("比例")]
        public static readonly Property<decimal> RateProperty = P<StandardRecipeExportViewModel>.Register(e => e.Rate);
        /// <summary>
        /// Also stored independently, and this class does not compute it from Qty and BatchWeight.
        /// </summary>
        public decimal Rate
        {
            get { return GetProperty(RateProperty); }
            set { SetProperty(RateProperty, value); }
        }
        #endregion
        #endregion
    }
}
