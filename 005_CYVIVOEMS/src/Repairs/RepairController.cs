using CYVIVO.Domain;

namespace CYVIVO.EMS.Repairs
{
    public partial class RepairController : DomainController
    {
    }
}
