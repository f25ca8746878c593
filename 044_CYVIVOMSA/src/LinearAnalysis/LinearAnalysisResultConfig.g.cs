using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 线性分析结果配置
    /// </summary>
    internal class LinearAnalysisResultConfig : EntityConfig<LinearAnalysisResult>
    {
        protected override void ConfigMeta()
        {
            //// 映射到数据库表名
            this.Meta.MapTable("MSA_LINE_RESULT").MapAllProperties();

            //// 描述图形信息
            this.Meta.Property(LinearAnalysisResult.ChartInfoProperty).ColumnMeta.HasLength("MAX");

            /*** PhantomConfig ***/
            Meta.EnablePhantoms();

        }
    }
}
