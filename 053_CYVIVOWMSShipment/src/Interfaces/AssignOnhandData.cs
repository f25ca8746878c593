/*
 * Serializable holder pairing an on-hand inventory record Id with a flag for whether that
 * inventory stays unchanged.
 */
using CYVIVO.Inventory.Onhands;
using System;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    [Serializable]
    public class AssignOnhandData
    {
        /// <summary>
        /// 库存Id
        /// </summary>
        public double LotLpnOnhandId { get; set; }

        /// <summary>
        /// 是否保持不变
        /// </summary>
        public bool IsSameOnhand { get; set; }
    }
}
