/*
 * Declares the batch record domain module, whose Initialize override performs no work.
 */
using CYVIVO.Modules;

namespace CYVIVO.BatchRecord
{
    public class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
           
        }
    }
}
