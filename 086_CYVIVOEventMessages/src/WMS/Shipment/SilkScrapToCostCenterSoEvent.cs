/*
 * Serializable message that carries only the id of a scrap outbound record.
 */
using System;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    [Serializable]
    public class SilkScrapToCostCenterSoEvent
    {
        /// <summary>
        /// 锯丝废料出库单Id
        /// </summary>
        public double SilkScrapId { get; set; }
    } 
}
