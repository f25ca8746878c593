/*
 * Passes a list of ASN numbers straight to the PortalAuditAsn method of a PortalAsnController
 * resolved from AppRuntime.Service.
 */
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Services;
using CYVIVO.ZalreFen.Potral.Download;
using System.Collections.Generic;

namespace CYVIVO.ZalreFen.Portal.Query
{
    public class AuitPortalController : DomainController, IAuitPortal
    {
        public void AuitPortal(List<string> AsnNos)
        {
            AppRuntime.Service.Resolve<PortalAsnController>().PortalAuditAsn(AsnNos);
        }
    }
}
