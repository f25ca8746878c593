/*
 * Serializable pair of display flags, IsShow and IsOnlyShow, both false by default.
 */
using System;

namespace CYVIVO.WMS.Shipment.Models
{
    [Serializable]
    public class SoIsSowData
    {
        public bool IsShow { get; set; } = false;
        public bool IsOnlyShow { get; set; } = false;
    }
}
