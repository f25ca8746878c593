/*
 * Maps the stability bill to table MSA_STA_BILL with all properties. It sets the cancel reason
 * column length to 3000 and enables phantom records.
 */
using CYVIVO.Common.NumberRules;
using CYVIVO.MetaModel;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.StabilityAnalysis
{
    class StabilityAnalysisBillConfig : CYVIVO.MetaModel.EntityConfig<StabilityAnalysisBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_STA_BILL").MapAllProperties();
            Meta.Property(MsaAnalysisBillBase.CancelReasonProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();  // 使用Phantom机制
        }
    }
}
