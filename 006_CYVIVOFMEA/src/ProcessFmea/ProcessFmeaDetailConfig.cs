/*
 * Maps ProcessFmeaDetail to table FMEA_PRO_ELEMENT_DTL with all of its properties, and enables
 * phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    internal class ProcessFmeaDetailConfig : EntityConfig<ProcessFmeaDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_PRO_ELEMENT_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
