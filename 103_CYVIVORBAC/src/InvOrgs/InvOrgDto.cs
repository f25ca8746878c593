/*
 * Plain transfer shape for an inventory organization, returned by the controller's API methods.
 */
using CYVIVO.Api;

namespace CYVIVO.Rbac.InvOrgs
{
    public class InvOrgDto
    {
        public double Id { get; set; }

        public int Code { get; set; }

        public string Name { get; set; }

        public string ExternalId { get; set; }
    }
}
