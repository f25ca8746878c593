using CYVIVO.LES;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// Count plans start at Executing; there is no created or approval state.
    /// </summary>
    public enum CountPlanState
    {
        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        Executing = 10,

        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finished = 20,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Closed = 30
    }
}
