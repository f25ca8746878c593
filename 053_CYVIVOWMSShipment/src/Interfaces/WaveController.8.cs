namespace CYVIVO.WMS.Shipment.Interfaces
{
    public partial class WaveController : DomainController
    {
    }
}
