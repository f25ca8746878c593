using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Security
{
    /// <summary>
    /// 物料与分类关系的类型（取值与物料分类关系的 CategoryType 一致，按整数比较）
    /// </summary>
    public enum ItemRelationType
    {
        /// <summary>
        /// 质量分类
        /// </summary>
        [Label("质量分类")]
        ItemQualityCategory = 1,
    }
}
