/*
 * Declares a domain module in the job namespace whose Initialize does nothing.
 */
using CYVIVO.Common;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.MED.Job
{    
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {            
        }        
    }
}
