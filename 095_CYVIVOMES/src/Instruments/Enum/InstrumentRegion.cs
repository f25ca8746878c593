using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Instruments.Enum
{
    /// <summary>
    /// 仪器区域
    /// </summary>
    public enum InstrumentRegion
    {
        /// <summary>
        /// 生产区域
        /// </summary>
        [Label("生产区域")]
        Production = 0,
        /// <summary>
        /// 公共区域
        /// </summary>
        [Label("公共区域")]
        Public = 1,
        /// <summary>
        /// 辅助区域
        /// </summary>
        [Label("辅助区域")]
        Auxiliary = 2,
    }
}
