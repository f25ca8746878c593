using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Prints
{
    /// <summary>
    ///   打印类型。
    /// </summary>
    public enum PrintType
    {
        /// <summary>
        ///   默认。
        /// </summary>
        [Label("默认")] Default = 0,
        /// <summary>
        ///   网页打印。
        /// </summary>
        [Label("网页")] Website = 1,
        /// <summary>
        ///   单据打印。
        /// </summary>
        [Label("单据")] Bill = 2,
        /// <summary>
        ///   标签打印。
        /// </summary>
        [Label("标签")] Label = 3,
        // 调用方使用的值
        SingleTag = 4,
    }
}
