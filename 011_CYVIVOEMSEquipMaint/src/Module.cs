/*
 * Initialize only calls RegisterService, whose body is empty, so initializing the module registers
 * nothing.
 */
using CYVIVO.Modules;

namespace CYVIVO.EMS.EquipMaint
{
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            RegisterService();
        }

        private void RegisterService()
        {
        }
    }
}
