/*
 * Records which category an item belongs to under a given category type. It stores a required item
 * reference, an optional category reference and the type. Read-only view properties pull the item
 * code and the category's code, name and level id through those references, so they carry no
 * stored value of their own. ItemCategoryRelationConfig adds a rule that rejects a second relation
 * for the same item and type, and maps the entity to ITEM_CATEGORY_RELATION.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items.Items;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--物料与分类的关系（每种分类类型下一个物料归入一个分类）
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料分类关系")]
    [DisplayMember(nameof(Id))]
    [Serializable]
    public class ItemCategoryRelation : DataEntity
    {
        /// <summary>
        ///  物料 Property
        /// </summary>
        [Label("物料")]
        [Required]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemCategoryRelation>.RegisterRefId(e => e.ItemId);
        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ItemCategoryRelation>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Double ItemId
        {
            // ItemId is a non-nullable double and is marked Required, so every relation must name
            // an item.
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
        ///  分类 Property
        /// </summary>
        [Label("分类")]
        public static readonly IRefIdProperty ItemCategoryIdProperty = P<ItemCategoryRelation>.RegisterRefId(e => e.ItemCategoryId);
        /// <summary>
        /// 分类
        /// </summary>
        public static readonly RefEntityProperty<ItemCategory> ItemCategoryProperty = P<ItemCategoryRelation>.RegisterRef(e => e.ItemCategory, ItemCategoryIdProperty);
        /// <summary>
        /// 分类
        /// </summary>
        public Double? ItemCategoryId
        {
            // The category id is nullable and not Required, so a relation can be saved with its
            // type set but no category chosen.
            get { return GetRefNullableId(ItemCategoryIdProperty); }
            set { SetRefNullableId(ItemCategoryIdProperty, value); }
        }
        /// <summary>
        /// 分类
        /// </summary>
        public ItemCategory ItemCategory
        {
            get { return GetRefEntity(ItemCategoryProperty); }
            set { SetRefEntity(ItemCategoryProperty, value); }
        }

        /// <summary>
        ///  分类类型 Property
        /// </summary>
        [Label("分类类型")]
        public static readonly Property<CategoryType> TypeProperty = P<ItemCategoryRelation>.Register(e => e.Type);
        /// <summary>
        /// 分类类型
        /// </summary>
        public CategoryType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        /// 分类类型的取值（与 CategoryType 相同）
        /// </summary>
        public static class TypeEnum
        {
            /// <summary>
            /// The constant just re-exposes CategoryType.ReadingPriority under this class, so
            /// callers can compare Type against it without naming CategoryType.
            /// </summary>
            public const CategoryType ReadingPriority = CategoryType.ReadingPriority;
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<String> ItemCodeProperty = P<ItemCategoryRelation>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public String ItemCode
        {
            // The view property has only a getter: its value follows p.Item.Code, so it changes
            // when the item reference changes and cannot be assigned here.
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 分类编码
        /// </summary>
        [Label("分类编码")]
        public static readonly Property<String> ItemCategoryCodeProperty = P<ItemCategoryRelation>.RegisterView(e => e.ItemCategoryCode, p => p.ItemCategory.Code);
        /// <summary>
        /// 分类编码
        /// </summary>
        public String ItemCategoryCode
        {
            get { return GetProperty(ItemCategoryCodeProperty); }
        }

        /// <summary>
        /// 分类名称
        /// </summary>
        [Label("分类名称")]
        public static readonly Property<String> ItemCategoryNameProperty = P<ItemCategoryRelation>.RegisterView(e => e.ItemCategoryName, p => p.ItemCategory.Name);
        /// <summary>
        /// 分类名称
        /// </summary>
        public String ItemCategoryName
        {
            get { return GetProperty(ItemCategoryNameProperty); }
        }

        /// <summary>
        /// 分类层级
        /// </summary>
        [Label("分类层级")]
        public static readonly Property<double?> ItemCaterotyLevelIdProperty = P<ItemCategoryRelation>.RegisterView(e => e.ItemCaterotyLevelId, p => p.ItemCategory.LevelId);
        /// <summary>
        /// 分类层级
        /// </summary>
        public double? ItemCaterotyLevelId
        {
            // The view reads ItemCategory.LevelId, so it is null both when no category is set and
            // when the category has no level.
            get { return GetProperty(ItemCaterotyLevelIdProperty); }
        }
    }

    /// <summary>
    /// 物料分类关系配置
    /// </summary>
    internal class ItemCategoryRelationConfig : EntityConfig<ItemCategoryRelation>
    {
        /// <summary>
        /// The duplicate check runs over the pair ItemId plus Type. For example, if item 42 already
        /// has a relation of some type, a second relation for item 42 with that same type fails
        /// with the localized message, while one with another type passes.
        /// </summary>
        protected override void AddValidations(IValidationDeclarer rules)
        {
            // 同一物料在同一分类类型下只能有一条关系
            rules.Add(new NotDuplicateRule
            {
                Properties = { ItemCategoryRelation.ItemIdProperty, ItemCategoryRelation.TypeProperty },
                MessageBuilder = e => "物料在该分类类型下已有分类".L10N()
            });
            // Calling the base after adding the rule keeps any validations the base config
            // declares.
            base.AddValidations(rules);
        }

        protected override void ConfigMeta()
        {
            // All registered properties, including the view properties, go through
            // MapAllProperties here; how views are persisted is left to the framework.
            Meta.MapTable("ITEM_CATEGORY_RELATION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
