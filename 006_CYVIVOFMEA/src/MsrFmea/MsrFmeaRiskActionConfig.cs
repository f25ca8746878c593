/*
 * Maps MsrFmeaRiskAction to table FMEA_MSR_RISK_ACT, maps every registered property and switches
 * on phantom support.
 */
using CYVIVO.FMEA.MsrFmea;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    class MsrFmeaRiskActionConfig : EntityConfig<MsrFmeaRiskAction>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_RISK_ACT").MapAllProperties();
            Meta.EnablePhantoms(); 
        }
    }
}
