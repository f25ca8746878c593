/*
 * Declares the workflow base domain module, whose Initialize does no setup.
 */
using CYVIVO.Modules;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.WorkFlow;

namespace CYVIVO.WorkFlow.Base
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
