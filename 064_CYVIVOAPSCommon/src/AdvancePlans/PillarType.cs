/*
 * Plain, non-flag codes: None 0, Capacity 1 and Loading 2; PlannedCapacity and LoadingValue alias
 * Capacity and Loading.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.AdvancePlans
{
    public enum PillarType
    {
        None = 0,
        /// <summary>
        /// 产能
        /// </summary>
        Capacity = 1,
        /// <summary>
        /// 负载
        /// </summary>
        Loading = 2,
        LoadingValue = Loading,
        PlannedCapacity = Capacity,
    }
}
