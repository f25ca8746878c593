using CYVIVO.ObjectModel;

namespace CYVIVO.Common.NumberRules
{
    /// <summary>
    ///   编码段状态。
    /// </summary>
    public enum StatusType
    {
        /// <summary>
        ///   启用。
        /// </summary>
        [Label("启用")] 启用 = 0,
        /// <summary>
        ///   停用。
        /// </summary>
        [Label("停用")] 停用 = 1,
        /// <summary>
        ///   启用（英文名）。
        /// </summary>
        Enable = 启用,
        /// <summary>
        ///   有效，即启用。
        /// </summary>
        有效 = 启用
    }
}
