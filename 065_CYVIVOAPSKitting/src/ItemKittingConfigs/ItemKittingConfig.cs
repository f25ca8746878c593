/*
 * Defines the stored kitting setting for one material, which may be limited to one finished
 * product. It holds two Yes/No flags: whether the material joins assignment and whether it affects
 * kitting. Each value sits behind a static registered property descriptor, and the instance
 * accessors only call GetProperty/SetProperty or the reference helpers with that descriptor. The
 * Item and Product references each pair an id property with an entity property. The two name
 * properties are registered as views of the referenced entities' Name.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting;
using CYVIVO.APS.Kitting.ItemKittingConfigs;
using CYVIVO.Items;

namespace CYVIVO.APS.Kitting.ItemKittingConfigs
{
    [Serializable]
    [RootEntity]
    [Label("物料齐套设置")]
    [CriteriaQuery]
    public class ItemKittingConfig : DataEntity
    {
        
        /// <summary>
        /// 参与分配
        /// </summary>
        [Label("参与分配")]
        public static readonly Property<YesNo> IsJoinAssignProperty = P<ItemKittingConfig>.Register(e => e.IsJoinAssign);
        /// <summary>
        /// 影响齐套
        /// </summary>
        [Label("影响齐套")]
        public static readonly Property<YesNo> IsAffectKittingProperty = P<ItemKittingConfig>.Register(e => e.IsAffectKitting);
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<ItemKittingConfig>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Registered on top of ItemIdProperty, so Item and ItemId read the same reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemKittingConfig>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 成品
        /// </summary>
        public static readonly IRefIdProperty ProductIdProperty = P<ItemKittingConfig>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public static readonly RefEntityProperty<Item> ProductProperty = P<ItemKittingConfig>.RegisterRef(e => e.Product, ProductIdProperty);

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ItemKittingConfig>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 成品名称
        /// </summary>
        [Label("成品名称")]
        public static readonly Property<string> ProductNameProperty = P<ItemKittingConfig>.RegisterView(e => e.ProductName, p => p.Product.Name);

        /// <summary>
        /// 参与分配
        /// </summary>
        public YesNo IsJoinAssign
        {
            get { return GetProperty(IsJoinAssignProperty); }
            set { SetProperty(IsJoinAssignProperty, value); }
        }

        /// <summary>
        /// 影响齐套
        /// </summary>
        public YesNo IsAffectKitting
        {
            get { return GetProperty(IsAffectKittingProperty); }
            set { SetProperty(IsAffectKittingProperty, value); }
        }
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId
        {
            // ItemId is a plain double read through GetRefId, while ProductId below is nullable. A
            // config therefore always names a material but may leave the product empty, and
            // ItemKittingConfigPool files such product-less configs under product 0 as the
            // fallback for every product.
            get { return GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 产品Id
        /// </summary>
        public double? ProductId
        {
            get { return GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty, value); }
        }
        /// <summary>
        /// 成品
        /// </summary>
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            // ItemName is registered as a view of Item.Name rather than as a field of its own;
            // ProductName below follows Product.Name the same way.
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 成品名称
        /// </summary>
        public string ProductName
        {
            get { return GetProperty(ProductNameProperty); }
            set { SetProperty(ProductNameProperty, value); }
        }
    }
}
