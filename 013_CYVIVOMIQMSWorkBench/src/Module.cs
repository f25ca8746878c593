/*
 * Domain module for the report types; its Initialize does nothing when the app starts it.
 */
using CYVIVO.Modules;

namespace CYVIVO.MI.QMS.WorkBench
{
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
