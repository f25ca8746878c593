/*
 * UnReal 0 and Real 10 are the labelled states; D, None, Normal and Start take 11 to 14. Because
 * None is 12, default(RealStatus) is UnReal.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans
{
    public enum RealStatus
    {
        /// <summary>
        /// 非实单
        /// </summary>
        [Label("非实单")]
        UnReal = 0,

        /// <summary>
        /// 实单
        /// </summary>
        [Label("实单")]
        Real = 10,
        D = 11,
        None = 12,
        Normal = 13,
        Start = 14,
    }
}
