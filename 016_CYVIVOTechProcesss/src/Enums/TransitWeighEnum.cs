using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs.Enums
{
    /// <summary>
    /// 转运标签类型
    /// </summary>
    public enum TransitWeighEnum
    {
        /// <summary>
        /// 转运
        /// </summary>
        [Label("转运")]
        Transit,

        /// <summary>
        /// 转运称重
        /// </summary>
        [Label("转运称重")]
        TransitWeigh
    }
}
