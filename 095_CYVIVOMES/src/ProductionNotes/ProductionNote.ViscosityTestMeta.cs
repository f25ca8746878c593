/*
 * Maps ViscosityTest onto table VISCOS_TEST with all its properties, and enables phantoms for it.
 */
using CYVIVO.Core.Processs.Enums;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionNotes
{
    class ViscosityTestConfig : EntityConfig<ViscosityTest>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("VISCOS_TEST").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
