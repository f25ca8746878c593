namespace CYVIVO.WMS.Receipt
{
    public partial class AsnController : DomainController
    {
    }
}
