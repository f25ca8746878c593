using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Items
{
    /// <summary>
    /// 物料分类关系的类型（同义的名称取相同的值）
    /// </summary>
    public enum CategoryType
    {
        /// <summary>
        /// 物料分类
        /// </summary>
        [Label("物料分类")]
        ItemCategory = 0,
        BaseEntityCategory = 0,
        /// <summary>
        /// 质量分类
        /// </summary>
        [Label("质量分类")]
        Quality = 1,
        QualityCategory = 1, QualityType = 1, 质量类 = 1,
        /// <summary>
        /// 采购质量分类
        /// </summary>
        [Label("采购质量分类")]
        POQuality = 2,
        /// <summary>
        /// 质量分组
        /// </summary>
        [Label("质量分组")]
        QualityGroup = 3,
        /// <summary>
        /// 工作台
        /// </summary>
        [Label("工作台")]
        WorkBench = 4,
        /// <summary>
        /// 半成品分类
        /// </summary>
        [Label("半成品分类")]
        SFGCategory = 5,
        /// <summary>
        /// 智能工位属性
        /// </summary>
        [Label("智能工位属性")]
        ItemSmartStationAttribute = 6,
        /// <summary>
        /// 阅读优先级（来料检验单按它排序）
        /// </summary>
        [Label("阅读优先级")]
        ReadingPriority = 7,
        /// <summary>
        /// 自建分类
        /// </summary>
        [Label("自建分类")]
        SelfCreated = 8,
    }
}
