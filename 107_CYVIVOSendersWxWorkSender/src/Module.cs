/*
 * Declares a domain module whose Initialize does nothing with the app.
 */
using CYVIVO;

namespace CYVIVO.Senders.WxWorkSender
{
    class Module : CYVIVO.Modules.DomainModule
    {
        public override void Initialize(CYVIVO.IApp app)
        {
        }
    }
}
