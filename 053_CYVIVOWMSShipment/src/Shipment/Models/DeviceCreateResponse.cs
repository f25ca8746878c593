/*
 * Reply of a device creation call, carrying an id and a deviceNo string.
 */
namespace CYVIVO.WMS.Shipment.Shipment.Models
{
    public class DeviceCreateResponse
    {
        public string id { get; set; }
        public string deviceNo { get; set; }

    }

}
