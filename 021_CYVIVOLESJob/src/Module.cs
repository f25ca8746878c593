/*
 * Declares a domain module for the job assembly whose initialization hook does nothing.
 */
using CYVIVO;
using CYVIVO.Modules;

namespace CYVIVO.LES.Job
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
