/*
 * Domain module whose Initialize override does nothing with the app.
 */
using CYVIVO.Common;
using CYVIVO.Modules;
using CYVIVO.ZalreFen;

namespace CYVIVO.ZalreFen
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
