/*
 * Maps MsrFmeaFeature to table FMEA_MSR_FEATURE with all properties mapped and phantoms enabled,
 * the same setup as the failure configuration.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// FMEA-MSR特性元数据配置
    /// </summary>
    class MsrFmeaFeatureConfig : EntityConfig<MsrFmeaFeature>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_FEATURE")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
