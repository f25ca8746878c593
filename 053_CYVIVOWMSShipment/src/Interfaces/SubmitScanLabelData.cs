/*
 * Adds the order detail id to the shared scanned label record.
 */
using CYVIVO.WMS.Interfaces.Datas;

namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class SubmitScanLabelData:ScanLabelData
    {

        public double SoDtlId { get; set; }
    }
}
