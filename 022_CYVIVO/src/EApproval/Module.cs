/*
 * Registers the e-approval domain module; its initialization does nothing.
 */
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.EApproval
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            
        }
  
    }
}
