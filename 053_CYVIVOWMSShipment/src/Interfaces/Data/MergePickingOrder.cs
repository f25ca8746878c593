/*
 * Serializable pairing of a SoId with its No string, without behaviour.
 */
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Shipment.Interfaces.Data
{
    [Serializable]
   public class MergePickingOrder
    {
        public double SoId { get; set; }
        public String No { get; set; }
    }
}
