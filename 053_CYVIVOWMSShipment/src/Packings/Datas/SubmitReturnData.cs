/*
 * Serializable pair of bill id and detail id sent when submitting a return.
 */
using System;

namespace CYVIVO.WMS.Shipment.Packings.Datas
{
    [Serializable]
    public class SubmitReturnData
    {
        public double BillId { get; set; }
        public double DetailId { get; set; }
    }
}
