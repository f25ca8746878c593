/*
 * Maps stability analysis results to table MSA_STA_ANY_RST, mapping all properties and enabling
 * phantom records.
 */
using CYVIVO.MetaModel;
using CYVIVO.MSA.Common;

namespace CYVIVO.MSA.StabilityAnalysis
{
    class StabilityAnalysisResultConfig : CYVIVO.MetaModel.EntityConfig<StabilityAnalysisResult>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("MSA_STA_ANY_RST").MapAllProperties();
            Meta.EnablePhantoms();  // 使用Phantom机制
        }
    }
}
