using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 数据获取方式
    /// </summary>
    public enum GetDataMode
    {
        /// <summary>
        /// 自动获取
        /// </summary>
        [Label("自动获取")]
        Automatic,

        /// <summary>
        /// 手工获取
        /// </summary>
        [Label("手工录入")]
        Manual,
        Auto = Automatic

    }
}
