/*
 * Maps MsrFmeaFailure to table FMEA_MSR_FAIL with all properties mapped, and enables phantoms for
 * the entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    /// <summary>
    /// FMEA-MSR失效元数据配置
    /// </summary>
    class MsrFmeaFailureConfig : EntityConfig<MsrFmeaFailure>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_FAIL")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
