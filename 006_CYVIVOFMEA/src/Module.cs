/*
 * Domain module whose Initialize override does nothing with the app it receives.
 */
using CYVIVO.Domain;
using CYVIVO.Modules;

namespace CYVIVO.FMEA
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
