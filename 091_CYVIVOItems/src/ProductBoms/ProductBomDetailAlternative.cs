/*
 * Describes one substitute item allowed in place of a BOM detail's component. Each row stores the
 * owning detail's id and the substitute item's id, and each id is paired with a reference property
 * that resolves the linked entity from it. The substitute's code, name, specification and unit
 * name are not stored on the row; they are read-only view properties registered as paths through
 * the Item reference. The config class binds the registered properties to the
 * PRODUCT_BOM_DETAIL_ALTERNATIVE table and enables phantoms for this entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--产品BOM明细的替代料
    /// </summary>
    [ChildEntity]
    [Label("BOM替代料")]
    [DisplayMember(nameof(ItemCode))]
    [Serializable]
    public class ProductBomDetailAlternative : DataEntity
    {
        /// <summary>
        ///  BOM明细 Property
        /// </summary>
        [Label("BOM明细")]
        public static readonly IRefIdProperty BomDetailIdProperty = P<ProductBomDetailAlternative>.RegisterRefId(e => e.BomDetailId, ReferenceType.Parent);
        /// <summary>
        /// BOM明细
        /// </summary>
        public static readonly RefEntityProperty<ProductBomDetail> ProductBomDetailProperty = P<ProductBomDetailAlternative>.RegisterRef(e => e.ProductBomDetail, BomDetailIdProperty);
        /// <summary>
        /// BOM明细
        /// </summary>
        public Double BomDetailId
        {
            // Both accessors go through BomDetailIdProperty, which is registered with
            // ReferenceType.Parent, so this id links the row to its owning ProductBomDetail rather
            // than being an ordinary lookup.
            get { return GetRefId(BomDetailIdProperty); }
            set { SetRefId(BomDetailIdProperty, value); }
        }
        /// <summary>
        /// BOM明细
        /// </summary>
        public ProductBomDetail ProductBomDetail
        {
            // ProductBomDetailProperty was registered against BomDetailIdProperty, so this entity
            // and BomDetailId address the same reference.
            get { return GetRefEntity(ProductBomDetailProperty); }
            set { SetRefEntity(ProductBomDetailProperty, value); }
        }

        /// <summary>
        ///  替代物料 Property
        /// </summary>
        [Label("替代物料")]
        [Required]
        public static readonly IRefIdProperty ItemIdProperty = P<ProductBomDetailAlternative>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 替代物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ProductBomDetailAlternative>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 替代物料
        /// </summary>
        public Double ItemId
        {
            // ItemIdProperty is marked Required, so every alternative row is expected to name a
            // substitute item.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 替代物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<ProductBomDetailAlternative>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // There is no setter because the value is registered as the path Item.Code, so it
            // changes only when the row points at another item; DisplayMember uses it as the row's
            // display text.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<ProductBomDetailAlternative>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<String> ItemSpecificationModelProperty = P<ProductBomDetailAlternative>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 规格型号
        /// </summary>
        public String ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<String> ItemUnitNameProperty = P<ProductBomDetailAlternative>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位
        /// </summary>
        public String ItemUnitName
        {
            // The value reads a two-step path, Item.Unit.Name, so it depends on both the item
            // reference and that item's unit reference.
            get { return GetProperty(ItemUnitNameProperty); }
        }
    }

    /// <summary>
    /// BOM替代料配置
    /// </summary>
    internal class ProductBomDetailAlternativeConfig : EntityConfig<ProductBomDetailAlternative>
    {
        protected override void ConfigMeta()
        {
            // The table name must match the database; MapAllProperties maps the properties
            // registered above in one call.
            Meta.MapTable("PRODUCT_BOM_DETAIL_ALTERNATIVE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
