/*
 * Serializable holder for two id lists, SoIds and SoDetailIds, each created empty so callers can
 * add to them straight away.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.Shipment.Models
{

    [Serializable]
    public class PickingToShipData
    {
        public List<double> SoIds { get; set; } = new List<double>();
        public List<double> SoDetailIds { get; set; } = new List<double>();
    }
}
