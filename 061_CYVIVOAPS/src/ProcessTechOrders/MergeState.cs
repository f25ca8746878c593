using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProcessTechOrders
{
    /// <summary>
    /// 合并状态
    /// </summary>
    public enum MergeState
    {
        /// <summary>
        /// 合并行
        /// </summary>
        [Label("合并行")]
        FromMerge = 0,
        /// <summary>
        /// 已合并
        /// </summary>
        [Category("CriteriaEntity")]
        [Label("已合并")]
        Merged = 1,
    }
}
