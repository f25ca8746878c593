/*
 * Maps SubResStrategyDtl to table APS_SUBRES_STRATEGYDTL with every property as a column and
 * enables phantoms, like the parent strategy's configuration.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 副资源策略明细配置类
    /// </summary>
    internal class SubResStrategyDtlConfig : EntityConfig<SubResStrategyDtl>
    {
        /// <summary>
        /// 配置元数据信息
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_SUBRES_STRATEGYDTL").MapAllProperties();

            this.Meta.EnablePhantoms();
        }
    }
}
