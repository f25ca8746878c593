/*
 * Two-valued completeness flag, No = 0 and Yes = 1, each with a display label; NoComplete is
 * another name for No, sharing value 0.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan.ShippingNoticePlans
{
    [Serializable]
    [Label("齐套状态")]
    public enum CompleteState
    {
        /// <summary>
        /// 否
        /// </summary>
        [Label("否")]
        No = 0,

        /// <summary>
        /// 是
        /// </summary>
        [Label("是")]
        Yes = 1,
        NoComplete = No
    }
}
