/*
 * Maps ProcessFmeaFunction to table FMEA_PRO_FUN with all properties mapped and phantoms enabled.
 */
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    internal class ProcessFmeaFunctionConfig : EntityConfig<ProcessFmeaFunction>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_PRO_FUN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
