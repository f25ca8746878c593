using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 工厂
    /// </summary>
    public enum FactoryEnum
    {
        /// <summary>
        /// 工业园区
        /// </summary>
        [Label("工业园工厂")]
        Gyy = 1610,

        /// <summary>
        /// 施河工厂
        /// </summary>
        [Label("施河工厂")]
        Sh = 1010,

        /// <summary>
        /// 植物工厂
        /// </summary>
        [Label("植物工厂")]
        ZW = 1050,
    }
}
