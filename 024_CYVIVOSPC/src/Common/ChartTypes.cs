/*
 * Lists the variable control chart kinds, each with a display label and a fixed number.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.Common
{
    public enum ChartTypes
    {
        [Label("均值极差控制图")]
        XbarR = 1,

        [Label("均值标准差控制图")]
        XbarS = 2,

        [Label("单值移动极差控制图")]
        IMR = 3,

        [Label("中值极差控制图")]
        MR = 4,
    }
}
