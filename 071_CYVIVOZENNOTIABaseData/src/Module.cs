/*
 * Domain module whose Initialize override does no work of its own.
 */
using CYVIVO.Modules;

namespace CYVIVO.ZENNOTIA.BaseData
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
        }
    }
}
