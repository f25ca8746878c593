using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 线性分析单据配置
    /// </summary>
    internal class LinearAnalysisBillConfig : EntityConfig<LinearAnalysisBill>
    {
        protected override void ConfigMeta()
        {
            //// 映射到数据库表名
            this.Meta.MapTable("MSA_LINE_BILL").MapAllProperties();

            //// 作废原因
            this.Meta.Property(LinearAnalysisBill.CancelReasonProperty).ColumnMeta.HasLength(3000);

            /*** PhantomConfig ***/
            Meta.EnablePhantoms();

        }
    }
}
