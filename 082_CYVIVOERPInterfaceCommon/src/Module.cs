/*
 * Registers this module with the app; its initialization step does nothing.
 */
using CYVIVO.Modules;

namespace CYVIVO.ERPInterface.Common
{
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
