/*
 * Defines two entities and their table mappings. UdiItemProduct links one UdiItem to one Item, the
 * product, and shows the product's code and name as read-only view properties.
 * UdiItemPackageRuleDetail points at a UdiItemProduct and holds, for one package level, a package
 * code, an optional number rule and three optional print templates, each with a copy count. Every
 * reference is stored as a pair: an id property that holds the key, and a ref property registered
 * against that id that resolves the entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Packages
{
    /// <summary>
    /// UDI物料与物料（产品）的对应关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("UDI物料产品")]
    public class UdiItemProduct : DataEntity
    {
        #region 属性

        /// <summary>
        /// The id is registered as a normal reference and read back as a non-nullable double, so
        /// unlike the nullable ids further down, this reference has no way to hold "no value".
        /// </summary>
        [Label("UDI物料")]
        public static readonly IRefIdProperty UdiItemIdProperty = P<UdiItemProduct>.RegisterRefId(e => e.UdiItemId, ReferenceType.Normal);
        public double UdiItemId
        {
            get { return (double)GetRefId(UdiItemIdProperty); }
            set { SetRefId(UdiItemIdProperty, value); }
        }

        /// <summary>
        /// Registered against UdiItemIdProperty, so UdiItem and UdiItemId address the same stored
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<UdiItem> UdiItemProperty = P<UdiItemProduct>.RegisterRef(e => e.UdiItem, UdiItemIdProperty);
        /// <summary>
        /// UDI物料
        /// </summary>
        public UdiItem UdiItem
        {
            get { return GetRefEntity(UdiItemProperty); }
            set { SetRefEntity(UdiItemProperty, value); }
        }

        /// <summary>
        /// Same required id-plus-entity pair as the UDI item, here pointing at the Item that serves
        /// as the product.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ProductIdProperty = P<UdiItemProduct>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ProductProperty = P<UdiItemProduct>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// A view property: its value is taken from Product.Code through the registered path, and
        /// the accessor has no setter, so it can only be read.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ProductCodeProperty = P<UdiItemProduct>.RegisterView<string>(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// Read-only like ProductCode, and taken from Product.Name.
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ProductNameProperty = P<UdiItemProduct>.RegisterView<string>(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
        }

        #endregion
    }

    /// <summary>
    /// UDI包装层级：UDI物料产品在某一包装层级的包装代码与序列号编码规则
    /// （UDI码 = 包装代码 + 厂商识别码 + 序列号）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("UDI包装层级")]
    public class UdiItemPackageRuleDetail : DataEntity
    {
        #region 属性

        /// <summary>
        /// Each rule detail is tied to one UdiItemProduct through this required id.
        /// </summary>
        [Label("UDI物料产品")]
        public static readonly IRefIdProperty UdiItemProductIdProperty = P<UdiItemPackageRuleDetail>.RegisterRefId(e => e.UdiItemProductId, ReferenceType.Normal);
        public double UdiItemProductId
        {
            get { return (double)GetRefId(UdiItemProductIdProperty); }
            set { SetRefId(UdiItemProductIdProperty, value); }
        }

        /// <summary>
        /// The entity side of the same link, resolved from UdiItemProductId.
        /// </summary>
        public static readonly RefEntityProperty<UdiItemProduct> UdiItemProductProperty = P<UdiItemPackageRuleDetail>.RegisterRef(e => e.UdiItemProduct, UdiItemProductIdProperty);
        /// <summary>
        /// UDI物料产品
        /// </summary>
        public UdiItemProduct UdiItemProduct
        {
            get { return GetRefEntity(UdiItemProductProperty); }
            set { SetRefEntity(UdiItemProductProperty, value); }
        }

        [Label("包装代码")]
        public static readonly Property<string> PackageCodeProperty = P<UdiItemPackageRuleDetail>.Register(e => e.PackageCode);
        /// <summary>
        /// 包装代码
        /// </summary>
        public string PackageCode
        {
            get { return GetProperty(PackageCodeProperty); }
            set { SetProperty(PackageCodeProperty, value); }
        }

        /// <summary>
        /// Unlike the product link, the number rule id is nullable and read with GetRefNullableId,
        /// so a detail may have no number rule.
        /// </summary>
        [Label("编码规则")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<UdiItemPackageRuleDetail>.RegisterRefId(e => e.NumberRuleId, ReferenceType.Normal);
        public double? NumberRuleId
        {
            get { return GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<UdiItemPackageRuleDetail>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { SetRefEntity(NumberRuleProperty, value); }
        }

        /// <summary>
        /// The base label template is optional in the same way, and its copy count below is a
        /// nullable int, so an unset count stays null and is not 0.
        /// </summary>
        [Label("底座标签模板")]
        public static readonly IRefIdProperty PrintTemplateIdProperty = P<UdiItemPackageRuleDetail>.RegisterRefId(e => e.PrintTemplateId, ReferenceType.Normal);
        public double? PrintTemplateId
        {
            get { return GetRefNullableId(PrintTemplateIdProperty); }
            set { SetRefNullableId(PrintTemplateIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> PrintTemplateProperty = P<UdiItemPackageRuleDetail>.RegisterRef(e => e.PrintTemplate, PrintTemplateIdProperty);
        public CYVIVO.Common.Prints.PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }

        [Label("底座标签打印份数")]
        public static readonly Property<int?> BottomPrintCountProperty = P<UdiItemPackageRuleDetail>.Register(e => e.BottomPrintCount);
        public int? BottomPrintCount
        {
            get { return GetProperty(BottomPrintCountProperty); }
            set { SetProperty(BottomPrintCountProperty, value); }
        }

        /// <summary>
        /// The outer box label follows the same pattern of an optional template plus a nullable
        /// count.
        /// </summary>
        [Label("外箱标签模板")]
        public static readonly IRefIdProperty BoxPrintTemplateIdProperty = P<UdiItemPackageRuleDetail>.RegisterRefId(e => e.BoxPrintTemplateId, ReferenceType.Normal);
        public double? BoxPrintTemplateId
        {
            get { return GetRefNullableId(BoxPrintTemplateIdProperty); }
            set { SetRefNullableId(BoxPrintTemplateIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> BoxPrintTemplateProperty = P<UdiItemPackageRuleDetail>.RegisterRef(e => e.BoxPrintTemplate, BoxPrintTemplateIdProperty);
        public CYVIVO.Common.Prints.PrintTemplate BoxPrintTemplate
        {
            get { return GetRefEntity(BoxPrintTemplateProperty); }
            set { SetRefEntity(BoxPrintTemplateProperty, value); }
        }

        [Label("外箱标签打印份数")]
        public static readonly Property<int?> BoxPrintCountProperty = P<UdiItemPackageRuleDetail>.Register(e => e.BoxPrintCount);
        public int? BoxPrintCount
        {
            get { return GetProperty(BoxPrintCountProperty); }
            set { SetProperty(BoxPrintCountProperty, value); }
        }

        /// <summary>
        /// The certificate template completes the three template-and-count pairs; all three
        /// templates are PrintTemplate entities, told apart only by their id properties.
        /// </summary>
        [Label("合格证模板")]
        public static readonly IRefIdProperty ProdCertTemplateIdProperty = P<UdiItemPackageRuleDetail>.RegisterRefId(e => e.ProdCertTemplateId, ReferenceType.Normal);
        public double? ProdCertTemplateId
        {
            get { return GetRefNullableId(ProdCertTemplateIdProperty); }
            set { SetRefNullableId(ProdCertTemplateIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> ProdCertTemplateProperty = P<UdiItemPackageRuleDetail>.RegisterRef(e => e.ProdCertTemplate, ProdCertTemplateIdProperty);
        public CYVIVO.Common.Prints.PrintTemplate ProdCertTemplate
        {
            get { return GetRefEntity(ProdCertTemplateProperty); }
            set { SetRefEntity(ProdCertTemplateProperty, value); }
        }

        [Label("合格证打印份数")]
        public static readonly Property<int?> ProdCertPrintCountProperty = P<UdiItemPackageRuleDetail>.Register(e => e.ProdCertPrintCount);
        public int? ProdCertPrintCount
        {
            get { return GetProperty(ProdCertPrintCountProperty); }
            set { SetProperty(ProdCertPrintCountProperty, value); }
        }

        #endregion
    }

    /// <summary>
    /// Maps UdiItemProduct to the UDI_ITEM_PRODUCT table with all registered properties and turns
    /// on phantoms.
    /// </summary>
    internal class UdiItemProductConfig : EntityConfig<UdiItemProduct>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("UDI_ITEM_PRODUCT").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Same mapping for the rule detail, to the UDI_ITEM_PACKAGE_RULE_DTL table.
    /// </summary>
    internal class UdiItemPackageRuleDetailConfig : EntityConfig<UdiItemPackageRuleDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("UDI_ITEM_PACKAGE_RULE_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
