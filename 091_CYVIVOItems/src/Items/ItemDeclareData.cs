/*
 * Defines a child entity that holds an item's customs declaration data: customs code, declaration
 * name, model and elements, product code, purpose, principle and brand. It is stored in the
 * ITEM_DECLARE table. Each value lives in the framework's property store under a static registered
 * property, and the CLR properties only forward to GetProperty and SetProperty. ItemId holds the
 * reference id, and Item resolves the referenced Item entity through that same id property. The
 * config class below maps the registered properties to the table.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Items.Items
{
    [Serializable]
    [ChildEntity]
    [Label("物料报关资料")]
    public class ItemDeclareData : DataEntity
    {
        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemDeclareData>.RegisterRefId(e => e.ItemId, ReferenceType.Item);
        /// <summary>
        /// The id comes back from GetRefId untyped and is cast to double. Callers therefore work
        /// with a double id, not an integer.
        /// </summary>
        public double ItemId { get { return (double)GetRefId(ItemIdProperty); } set { SetRefId(ItemIdProperty, value); } }
        /// <summary>
        /// The Item reference is registered against ItemIdProperty, so Item and ItemId describe one
        /// and the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemDeclareData>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item { get { return GetRefEntity(ItemProperty); } set { SetRefEntity(ItemProperty, value); } }

        #region 海关编码
        /// <summary>
        /// 海关编码
        /// </summary>
        [Label("海关编码")]
        public static readonly Property<string> CustomsCodeProperty = P<ItemDeclareData>.Register(e => e.CustomsCode);
        /// <summary>
        /// 海关编码
        /// </summary>
        public string CustomsCode
        {
            // Every string property below follows this pattern: the getter reads from the
            // framework store by its static property key, and the setter writes through
            // SetProperty.
            get { return GetProperty(CustomsCodeProperty); }
            set { this.SetProperty(CustomsCodeProperty, value); }
        }
        #endregion

        #region 报关名称
        /// <summary>
        /// 报关名称
        /// </summary>
        [Label("报关名称")]
        public static readonly Property<string> DeclareNameProperty = P<ItemDeclareData>.Register(e => e.DeclareName);
        /// <summary>
        /// 报关名称
        /// </summary>
        public string DeclareName
        {
            get { return GetProperty(DeclareNameProperty); }
            set { this.SetProperty(DeclareNameProperty, value); }
        }
        #endregion

        #region 报关型号
        /// <summary>
        /// 报关型号
        /// </summary>
        [Label("报关型号")]
        public static readonly Property<string> DeclareModelProperty = P<ItemDeclareData>.Register(e => e.DeclareModel);
        /// <summary>
        /// 报关型号
        /// </summary>
        public string DeclareModel
        {
            get { return GetProperty(DeclareModelProperty); }
            set { this.SetProperty(DeclareModelProperty, value); }
        }
        #endregion

        #region 申报要素
        /// <summary>
        /// 申报要素
        /// </summary>
        [Label("申报要素")]
        public static readonly Property<string> DeclareElementsProperty = P<ItemDeclareData>.Register(e => e.DeclareElements);
        /// <summary>
        /// 申报要素
        /// </summary>
        public string DeclareElements
        {
            get { return GetProperty(DeclareElementsProperty); }
            set { this.SetProperty(DeclareElementsProperty, value); }
        }
        #endregion

        #region 商品编码
        /// <summary>
        /// 商品编码
        /// </summary>
        [Label("商品编码")]
        public static readonly Property<string> ProductCodeProperty = P<ItemDeclareData>.Register(e => e.ProductCode);
        /// <summary>
        /// 商品编码
        /// </summary>
        public string ProductCode
        {
            get { return GetProperty(ProductCodeProperty); }
            set { this.SetProperty(ProductCodeProperty, value); }
        }
        #endregion

        #region 物料用途
        /// <summary>
        /// 物料用途
        /// </summary>
        [Label("物料用途")]
        public static readonly Property<string> PurposeProperty = P<ItemDeclareData>.Register(e => e.Purpose);
        /// <summary>
        /// 物料用途
        /// </summary>
        public string Purpose
        {
            get { return GetProperty(PurposeProperty); }
            set { this.SetProperty(PurposeProperty, value); }
        }
        #endregion

        #region 物料原理
        /// <summary>
        /// 物料原理
        /// </summary>
        [Label("物料原理")]
        public static readonly Property<string> PrincipleProperty = P<ItemDeclareData>.Register(e => e.Principle);
        /// <summary>
        /// 物料原理
        /// </summary>
        public string Principle
        {
            get { return GetProperty(PrincipleProperty); }
            set { this.SetProperty(PrincipleProperty, value); }
        }
        #endregion

        #region 品牌
        /// <summary>
        /// 品牌
        /// </summary>
        [Label("品牌")]
        public static readonly Property<string> BrandProperty = P<ItemDeclareData>.Register(e => e.Brand);
        /// <summary>
        /// 品牌
        /// </summary>
        public string Brand
        {
            get { return GetProperty(BrandProperty); }
            set { this.SetProperty(BrandProperty, value); }
        }
        #endregion
    }
    /// <summary>
    /// Supplies the table mapping for ItemDeclareData through the generic EntityConfig base.
    /// </summary>
    internal class ItemDeclareDataConfig : EntityConfig<ItemDeclareData>
    {
        protected override void ConfigMeta()
        {

            // MapAllProperties maps the registered properties above onto ITEM_DECLARE. A property
            // added to the entity is therefore expected to have a matching column.
            this.Meta.MapTable("ITEM_DECLARE").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
