/*
 * Empty domain module registration whose initialization does no work.
 */
using CYVIVO.Modules;

namespace CYVIVO.Schedule
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {

        }
    }
}
