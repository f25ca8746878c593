/*
 * Maps MsrFmeaRiskSeverity to table FMEA_MSR_RISK_SEV, maps every registered property and switches
 * on phantom support.
 */
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    class MsrFmeaRiskSeverityConfig : EntityConfig<MsrFmeaRiskSeverity>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_RISK_SEV").MapAllProperties();
            Meta.EnablePhantoms(); 
        }
    }
}
