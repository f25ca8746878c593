/*
 * Maps ProcessFmeaFailure to table FMEA_PRO_FAIL with all properties mapped and phantoms enabled.
 */
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    internal class ProcessFmeaFailureConfig : EntityConfig<ProcessFmeaFailure>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_PRO_FAIL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
