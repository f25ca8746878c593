/*
 * Declares the product BOM root entity. It has a required reference to the product Item, read-only
 * product code and name pulled through that reference, and the BOM's own code, name, version,
 * basic quantity, default flag, extension-property texts and state. It also owns two child lists,
 * one for details and one for combination replacements. Every value goes through a static property
 * registration plus base-class getter and setter calls, so a new field needs both.
 * ProductBomConfig binds the entity to PRODUCT_BOM. ProductBomController.ValidateSumit checks the
 * product, the details, the single default and the code before saving.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--产品BOM
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("产品BOM")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class ProductBom : DataEntity
    {
        /// <summary>
        ///  产品 Property
        /// </summary>
        [Label("产品")]
        [Required]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductBom>.RegisterRefId(e => e.ProductId);
        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductBom>.RegisterRef(e => e.Product, ProductIdProperty);
        /// <summary>
        /// 产品
        /// </summary>
        public Double ProductId
        {
            // Product is registered on ProductIdProperty, so this id and the Product entity
            // address the same reference. ValidateSumit rejects an id of 0 or less.
            get { return GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 产品
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }

        /// <summary>
        /// 产品编码
        /// </summary>
        [Label("产品编码")]
        public static readonly Property<String> ProductCodeProperty = P<ProductBom>.RegisterView(e => e.ProductCode, p => p.Product.Code);
        /// <summary>
        /// 产品编码
        /// </summary>
        public String ProductCode
        {
            // A view value read through Product.Code with no setter. FindProductBomByCode
            // eager-loads view properties so it can return this as Item2.
            get { return GetProperty(ProductCodeProperty); }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        [Label("产品名称")]
        public static readonly Property<String> ProductNameProperty = P<ProductBom>.RegisterView(e => e.ProductName, p => p.Product.Name);
        /// <summary>
        /// 产品名称
        /// </summary>
        public String ProductName
        {
            // Read through Product.Name in the same way as ProductCode, with no setter.
            get { return GetProperty(ProductNameProperty); }
        }

        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        public static readonly Property<String> CodeProperty = P<ProductBom>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            // ValidateSumit requires a non-blank code to be unique among other BOMs, comparing the
            // text exactly. A blank code is not checked.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        public static readonly Property<String> NameProperty = P<ProductBom>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///  版本 Property
        /// </summary>
        [Label("版本")]
        public static readonly Property<String> VersionProperty = P<ProductBom>.Register(e => e.Version);
        /// <summary>
        /// 版本
        /// </summary>
        public String Version
        {
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        /// <summary>
        ///  基本数量 Property
        /// </summary>
        [Label("基本数量")]
        public static readonly Property<decimal> BasicQtyProperty = P<ProductBom>.Register(e => e.BasicQty);
        /// <summary>
        /// 基本数量：明细用量对应的产品数量
        /// </summary>
        public decimal BasicQty
        {
            // Kept as decimal, so fractional quantities such as 0.5 stay exact instead of being
            // rounded as floating point.
            get { return GetProperty(BasicQtyProperty); }
            set { SetProperty(BasicQtyProperty, value); }
        }

        /// <summary>
        ///  是否默认 Property
        /// </summary>
        [Label("是否默认")]
        public static readonly Property<bool> IsDefaultProperty = P<ProductBom>.Register(e => e.IsDefault);
        /// <summary>
        /// 是否默认：一个产品取默认BOM展开
        /// </summary>
        public bool IsDefault
        {
            // ValidateSumit rejects a default BOM when another BOM with the same ProductId is also
            // default. The query excludes this BOM's own Id, so saving an existing default again
            // passes.
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        ///  产品扩展属性 Property
        /// </summary>
        [Label("产品扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<ProductBom>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 产品扩展属性（“定义Id:值”以分号连接）
        /// </summary>
        public String ItemExtProp
        {
            // ItemExtPropToList parses this text and ToItemExtProp rebuilds it, ordering entries
            // by definition id.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        ///  产品扩展属性名称 Property
        /// </summary>
        [Label("产品扩展属性名称")]
        public static readonly Property<String> ItemExtPropNameProperty = P<ProductBom>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 产品扩展属性名称（“属性名:值”以分号连接）
        /// </summary>
        public String ItemExtPropName
        {
            // This text pairs names, not ids, with values. Entries whose name does not parse as a
            // number are skipped by ItemExtPropToList.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        ///  状态 Property
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ProductBom>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        ///  明细 Property
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<ProductBomDetail>> DetailListProperty = P<ProductBom>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 明细
        /// </summary>
        public EntityList<ProductBomDetail> DetailList
        {
            // Getter only. ValidateSumit walks this list for each BOM that is not being deleted.
            // Each ProductBomDetail declares its ProductBomId reference with ReferenceType.Parent.
            get { return GetLazyList(DetailListProperty); }
        }

        /// <summary>
        ///  组合替代料 Property
        /// </summary>
        [Label("组合替代料")]
        public static readonly ListProperty<EntityList<CombinationReplate>> CombinationReplateListProperty = P<ProductBom>.RegisterList(e => e.CombinationReplateList);
        /// <summary>
        /// 组合替代料
        /// </summary>
        public EntityList<CombinationReplate> CombinationReplateList
        {
            // Getter only, like DetailList. GetCombinationReplates loads these rows by
            // ProductBomId for many BOMs at once.
            get { return GetLazyList(CombinationReplateListProperty); }
        }
    }

    /// <summary>
    /// 产品BOM配置
    /// </summary>
    internal class ProductBomConfig : EntityConfig<ProductBom>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table PRODUCT_BOM and maps its registered properties in one
            // chained call, before EnablePhantoms is applied on the same Meta.
            Meta.MapTable("PRODUCT_BOM").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
