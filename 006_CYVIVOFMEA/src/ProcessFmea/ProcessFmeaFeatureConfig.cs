/*
 * Maps ProcessFmeaFeature to table FMEA_PRO_FEATURE with all properties mapped and phantoms
 * enabled.
 */
using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.ProcessFmea
{
    internal class ProcessFmeaFeatureConfig : EntityConfig<ProcessFmeaFeature>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_PRO_FEATURE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
