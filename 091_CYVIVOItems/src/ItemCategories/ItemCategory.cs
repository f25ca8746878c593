/*
 * Defines the item category entity on the framework's registered-property model. Each value sits
 * behind a static Property or reference registration, and the instance accessors only forward to
 * GetProperty/SetProperty or to the reference helpers. A category has a required code and name, an
 * optional level that points to ItemCategoryLevel, a category type, an applicable item type, a
 * state and a remark. ItemCategoryConfig maps the entity and every registered property to the
 * ITEM_CATEGORY table, which QualityCategory maps as well.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items.Items;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--物料分类（树形：TreePId 指向上级分类）
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料分类")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class ItemCategory : DataEntity
    {
        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<String> CodeProperty = P<ItemCategory>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            // Reads and writes go through the registered CodeProperty rather than through a
            // backing field. The same pattern holds for every plain property in this class.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<String> NameProperty = P<ItemCategory>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///  分类类型 Property
        /// </summary>
        [Label("分类类型")]
        public static readonly Property<CategoryType> TypeProperty = P<ItemCategory>.Register(e => e.Type);
        /// <summary>
        /// 分类类型
        /// </summary>
        public CategoryType Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }

        /// <summary>
        ///  层级 Property
        /// </summary>
        [Label("层级")]
        public static readonly IRefIdProperty LevelIdProperty = P<ItemCategory>.RegisterRefId(e => e.LevelId);
        /// <summary>
        /// 层级
        /// </summary>
        public static readonly RefEntityProperty<ItemCategoryLevel> LevelProperty = P<ItemCategory>.RegisterRef(e => e.Level, LevelIdProperty);
        /// <summary>
        /// 层级
        /// </summary>
        public Double? LevelId
        {
            // LevelId is nullable, so a category may exist without a level; null here means no
            // level is set.
            get { return GetRefNullableId(LevelIdProperty); }
            set { SetRefNullableId(LevelIdProperty, value); }
        }
        /// <summary>
        /// 层级
        /// </summary>
        public ItemCategoryLevel Level
        {
            // Level is the entity side of the reference whose id LevelId holds. The two were
            // registered as one pair through LevelIdProperty.
            get { return GetRefEntity(LevelProperty); }
            set { SetRefEntity(LevelProperty, value); }
        }

        /// <summary>
        ///  适用物料类型 Property
        /// </summary>
        [Label("适用物料类型")]
        public static readonly Property<ItemType> ItemTypeProperty = P<ItemCategory>.Register(e => e.ItemType);
        /// <summary>
        /// 适用物料类型
        /// </summary>
        public ItemType ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        /// <summary>
        ///  状态 Property
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<ItemCategory>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        ///  备注 Property
        /// </summary>
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<ItemCategory>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    /// <summary>
    /// 物料分类配置
    /// </summary>
    internal class ItemCategoryConfig : EntityConfig<ItemCategory>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property of the class to ITEM_CATEGORY.
            // QualityCategoryConfig names the same table, so both entity types are mapped onto it.
            Meta.MapTable("ITEM_CATEGORY").MapAllProperties();
            // Phantom support is switched on here, as it is in every entity config in this
            // document.
            Meta.EnablePhantoms();
        }
    }
}
