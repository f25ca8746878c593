using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.MSA.LinearAnalysis
{
    /// <summary>
    /// 线性分析观测值配置
    /// </summary>
    internal class LinearAnalysisBillValueConfig : EntityConfig<LinearAnalysisBillValue>
    {
        protected override void ConfigMeta()
        {
            //// 映射到数据库表名
            this.Meta.MapTable("MSA_LINE_BILL_VAL").MapAllProperties();

        }
    }
}
