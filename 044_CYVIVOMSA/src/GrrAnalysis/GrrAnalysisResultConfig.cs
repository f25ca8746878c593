/*
 * Maps GRR analysis results onto table MSA_GRR_RESULT, with every property as a column and
 * phantoms enabled.
 */
namespace CYVIVO.MSA.GrrAnalysis
{
    using CYVIVO.MetaModel;

    /// <summary>
    /// GRR分析结果表配置类
    /// </summary>
    internal class GrrAnalysisResultConfig : EntityConfig<GrrAnalysisResult>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MSA_GRR_RESULT").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
