/*
 * Defines a child entity of a product BOM that records one member of a combination substitute
 * group: the group name, the substitute item, an optional main item, and a lazily loaded list of
 * extension property values. Each reference pairs a numeric Id property with an entity property
 * registered on top of it, so the Id and the entity are two views of one link. The link to
 * ProductBom is registered with ReferenceType.Parent. ItemCode and MainMaterialCode are read-only
 * views of the referenced items' Code. CombinationReplateConfig binds the entity to the
 * COMBINATION_REPLATE table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--产品BOM的组合替代料：同一替代组内的物料一起替代各自的主料
    /// </summary>
    [ChildEntity]
    [Label("组合替代料")]
    [DisplayMember(nameof(ReplateGroup))]
    [Serializable]
    public class CombinationReplate : DataEntity
    {
        /// <summary>
        ///  产品BOM Property
        /// </summary>
        [Label("产品BOM")]
        public static readonly IRefIdProperty ProductBomIdProperty = P<CombinationReplate>.RegisterRefId(e => e.ProductBomId, ReferenceType.Parent);
        /// <summary>
        /// 产品BOM
        /// </summary>
        public static readonly RefEntityProperty<ProductBom> ProductBomProperty = P<CombinationReplate>.RegisterRef(e => e.ProductBom, ProductBomIdProperty);
        /// <summary>
        /// 产品BOM
        /// </summary>
        public Double ProductBomId
        {
            // Ids in this model are Double. This getter returns the stored parent Id, and
            // ProductBom below resolves its entity from this same Id slot.
            get { return GetRefId(ProductBomIdProperty); }
            set { SetRefId(ProductBomIdProperty, value); }
        }
        /// <summary>
        /// 产品BOM
        /// </summary>
        public ProductBom ProductBom
        {
            // ProductBomProperty is registered on ProductBomIdProperty, so assigning the entity
            // here and assigning ProductBomId both act on the same parent link.
            get { return GetRefEntity(ProductBomProperty); }
            set { SetRefEntity(ProductBomProperty, value); }
        }

        /// <summary>
        ///  替代组 Property
        /// </summary>
        [Label("替代组")]
        [Required]
        public static readonly Property<String> ReplateGroupProperty = P<CombinationReplate>.Register(e => e.ReplateGroup);
        /// <summary>
        /// 替代组
        /// </summary>
        public String ReplateGroup
        {
            // Required, so every row must carry a group value. This is also the value the entity
            // displays as, through DisplayMember.
            get { return GetProperty(ReplateGroupProperty); }
            set { SetProperty(ReplateGroupProperty, value); }
        }

        /// <summary>
        ///  替代物料 Property
        /// </summary>
        [Label("替代物料")]
        [Required]
        public static readonly IRefIdProperty ItemIdProperty = P<CombinationReplate>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 替代物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CombinationReplate>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 替代物料
        /// </summary>
        public Double ItemId
        {
            // A required, non-nullable Id, unlike MainMaterialId, so every row must name its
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
        ///  主料 Property
        /// </summary>
        [Label("主料")]
        public static readonly IRefIdProperty MainMaterialIdProperty = P<CombinationReplate>.RegisterRefId(e => e.MainMaterialId);
        /// <summary>
        /// 主料
        /// </summary>
        public static readonly RefEntityProperty<Item> MainMaterialProperty = P<CombinationReplate>.RegisterRef(e => e.MainMaterial, MainMaterialIdProperty);
        /// <summary>
        /// 主料
        /// </summary>
        public Double? MainMaterialId
        {
            // Uses the nullable-Id accessors because MainMaterialId is Double?. A null value
            // leaves the row without a linked main item.
            get { return GetRefNullableId(MainMaterialIdProperty); }
            set { SetRefNullableId(MainMaterialIdProperty, value); }
        }
        /// <summary>
        /// 主料
        /// </summary>
        public Item MainMaterial
        {
            get { return GetRefEntity(MainMaterialProperty); }
            set { SetRefEntity(MainMaterialProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<CombinationReplate>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // Getter only, because the value is a view of Item.Code through the registered path.
            // To change it, change ItemId or Item instead.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 主料编码
        /// </summary>
        [Label("主料编码")]
        public static readonly Property<String> MainMaterialCodeProperty = P<CombinationReplate>.RegisterView(e => e.MainMaterialCode, p => p.MainMaterial.Code);
        /// <summary>
        /// 主料编码
        /// </summary>
        public String MainMaterialCode
        {
            // Getter only, read through MainMaterial.Code. It follows whatever MainMaterialId
            // currently points at.
            get { return GetProperty(MainMaterialCodeProperty); }
        }

        /// <summary>
        ///  属性值 Property
        /// </summary>
        [Label("属性值")]
        public static readonly ListProperty<EntityList<CombinationReplatePropertyValue>> PropertyValueListProperty = P<CombinationReplate>.RegisterList(e => e.PropertyValueList);
        /// <summary>
        /// 替代物料的扩展属性值
        /// </summary>
        public EntityList<CombinationReplatePropertyValue> PropertyValueList
        {
            // Loaded on first access through GetLazyList. There is no setter, so the list object
            // returned here is what callers work with.
            get { return GetLazyList(PropertyValueListProperty); }
        }
    }

    /// <summary>
    /// 组合替代料配置
    /// </summary>
    internal class CombinationReplateConfig : EntityConfig<CombinationReplate>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to the COMBINATION_REPLATE table and calls MapAllProperties on that
            // mapping instead of mapping each property one by one.
            Meta.MapTable("COMBINATION_REPLATE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
