/*
 * A UI module whose Initialize override receives the app and does nothing.
 */
using CYVIVO.Wpf;
using CYVIVO.Modules;
using CYVIVO.Senders.WxWorkSender;

namespace CYVIVO.Wpf.Senders.WxWorkSender
{
    class Module : UIModule
    {
        public override void Initialize(IApp app)
        {

        }

    }
}
