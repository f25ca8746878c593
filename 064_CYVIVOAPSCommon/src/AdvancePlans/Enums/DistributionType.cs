/*
 * Distribution modes as int codes 0 to 4; only Balance and Premise carry Labels, and the last
 * three have none.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans.Enums
{
    public enum DistributionType
    {
        /// <summary>
        /// 平衡
        /// </summary>
        [Label("平衡")]
        Balance = 0,

        /// <summary>
        /// 前提
        /// </summary>
        [Label("前提")]
        Premise = 1,
        Equally = 2,
        PushForward = 3,
        STD_LOADING = 4,
    }
}
