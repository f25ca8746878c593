using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.ResourceGroups
{
    /// <summary>
    /// The spaced values 0, 5 and 10 leave room for new algorithms.
    /// </summary>
    public enum LoadAlgorithm
    {
        /// <summary>
        /// 标准工时
        /// </summary>
        [Label("标准工时")]
        StandardHours = 0,

        /// <summary>
        /// 负载分摊
        /// </summary>
        [Label("负载分摊")]
        LoadShare = 5,

        /// <summary>
        /// 平均步数
        /// </summary>
        [Label("平均步数")]
        AverageStep = 10
    }
}
