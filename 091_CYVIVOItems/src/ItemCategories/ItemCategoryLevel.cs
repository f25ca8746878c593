/*
 * Defines the category level entity that ItemCategory.Level points to. It holds a required code
 * and name plus an integer level number, all stored through registered properties.
 * ItemCategoryLevelConfig maps every property to the ITEM_CATEGORY_LEVEL table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Items
{
    /// <summary>
    /// 实体类--物料分类层级（树形：TreePId 指向上一层级）
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料分类层级")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class ItemCategoryLevel : DataEntity
    {
        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<String> CodeProperty = P<ItemCategoryLevel>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<String> NameProperty = P<ItemCategoryLevel>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///  层级序号 Property
        /// </summary>
        [Label("层级序号")]
        public static readonly Property<int> LevelNumberProperty = P<ItemCategoryLevel>.Register(e => e.LevelNumber);
        /// <summary>
        /// 层级序号（1 为最上层）
        /// </summary>
        public int LevelNumber
        {
            // LevelNumber is a non-nullable int, unlike the nullable level reference on
            // ItemCategory, so it always holds a number.
            get { return GetProperty(LevelNumberProperty); }
            set { SetProperty(LevelNumberProperty, value); }
        }
    }

    /// <summary>
    /// 物料分类层级配置
    /// </summary>
    internal class ItemCategoryLevelConfig : EntityConfig<ItemCategoryLevel>
    {
        protected override void ConfigMeta()
        {
            // The table name here differs from the one used for categories, so levels and
            // categories are kept in separate tables.
            Meta.MapTable("ITEM_CATEGORY_LEVEL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
