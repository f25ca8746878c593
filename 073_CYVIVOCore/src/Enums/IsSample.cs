using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 是否
    /// </summary>
    public enum IsSample
    {

        /// <summary>
        /// 否
        /// </summary>
        [Label("否")]

        No,

        /// <summary>
        /// 是
        /// </summary>
        [Label("是")]

        Yes,
        // 调用方使用的值
        IsSample = Yes,
        True = Yes,
    }
    
}
