using CYVIVO.ObjectModel;

namespace CYVIVO.Common
{
    /// <summary>
    ///   来源类型。
    /// </summary>
    public enum SourceType
    {
        /// <summary>
        /// 自建。
        /// </summary>
        [Label("自建")]
        Internal = 0,
        /// <summary>
        /// 外部。
        /// </summary>
        [Label("外部")]
        External = 1,
        /// <summary>
        /// 录入。
        /// </summary>
        [Label("录入")]
        Input = 2
    }
}
