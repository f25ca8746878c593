/*
 * Defines QualityCategory as a subclass of ItemCategory with no members of its own. Its config
 * maps it to the same ITEM_CATEGORY table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--质量分类：分类类型为质量分类的物料分类，与物料分类同表
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("质量分类")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class QualityCategory : ItemCategory
    {
    }

    /// <summary>
    /// 质量分类配置
    /// </summary>
    internal class QualityCategoryConfig : EntityConfig<QualityCategory>
    {
        protected override void ConfigMeta()
        {
            // Sharing ITEM_CATEGORY means quality categories and plain categories are mapped onto
            // one table.
            Meta.MapTable("ITEM_CATEGORY").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
