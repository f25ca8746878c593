/*
 * Maps stability observation rows to table MSA_STA_BILL_VAL, with every registered property
 * mapped.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MSA.StabilityAnalysis
{
    class StabilityAnalysisBillValueConfig : EntityConfig<StabilityAnalysisBillValue>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_STA_BILL_VAL").MapAllProperties();
        }
    }
}
