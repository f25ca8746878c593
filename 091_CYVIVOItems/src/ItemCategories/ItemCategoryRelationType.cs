using CYVIVO.Items.Items;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料分类关系的类型取值（ItemCategoryRelation.Type，与 CategoryType 相同）
    /// </summary>
    public static class ItemCategoryRelationType
    {
        /// <summary>
        /// 自建分类
        /// </summary>
        public const CategoryType SelfCreated = CategoryType.SelfCreated;
    }
}
