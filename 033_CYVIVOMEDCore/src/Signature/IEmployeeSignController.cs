/*
 * Declares a controller that implements IEmployeeSign with no members of its own; Module registers
 * it as that service.
 */
using CYVIVO;
using CYVIVO.Services;
using CYVIVO.EventMessages;
using CYVIVO.Rbac.Roles;

namespace CYVIVO.MED.Core.Signature
{
    internal class IEmployeeSignController : DomainController, IEmployeeSign
    {
    }
}
