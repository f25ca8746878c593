using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionVolumes.Enums
{
    /// <summary>
    /// 卷号合并方式
    /// </summary>
    public enum VolumeSortieMergeType
    {
        /// <summary>
        /// 不合并
        /// </summary>
        [Label("不合并")]
        No = 0,

        /// <summary>
        /// 本单合并
        /// </summary>
        [Label("本单合并")]
        Self = 1,

        /// <summary>
        /// 合并
        /// </summary>
        [Label("合并")]
        Merge = 2,

        /// <summary>
        /// 简单合并
        /// </summary>
        [Label("简单合并")]
        Simple = 3,
    }
}
