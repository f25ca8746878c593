/*
 * Declares this assembly's domain module; its Initialize takes the app and does nothing.
 */
using CYVIVO.Modules;

namespace CYVIVO.MI.QMS.Job
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app) { }
    }
}
