/*
 * Maps ProcessFmeaElement to table FMEA_PRO_ELEMENT, storing every property except the base
 * class's SelectNodeProperty, and enables phantoms and tree support.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.FmeaElementCore;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    internal class ProcessFmeaElementConfig : EntityConfig<ProcessFmeaElement>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_PRO_ELEMENT").MapAllPropertiesExcept(FmeaElementAnalyseBase.SelectNodeProperty);
            this.Meta.EnablePhantoms();
            Meta.SupportTree();
        }
    }
}
