/*
 * Serializable message that carries only the id of a scrap inbound record.
 */
using System;

namespace CYVIVO.EventMessages.WMS.Receipt
{
    [Serializable]
    public class SilkScrapToCostCenterAsnEvent
    {
        /// <summary>
        /// 锯丝废料入库单Id
        /// </summary>
        public double SilkScrapId { get; set; }
    } 
}
