/*
 * Registers the alert job domain module, whose initialization does nothing.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.Modules;

namespace CYVIVO.Alert.Job
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
