using CYVIVO.Domain;
using CYVIVO.Common;



namespace CYVIVO.WMS.Receipt
{
    //ASN码盘 视图控制器
    public class AsnDiskController : DomainController
    {
    }
}
