/*
 * Maps SubResStrategy to table APS_SUBRES_STRATEGY with every property as a column, widens the
 * Remark column to 4000 and enables phantoms.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;

namespace CYVIVO.APS.SubResStrategys
{
    /// <summary>
    /// 副资源策略配置类
    /// </summary>
    internal class SubResStrategyConfig : EntityConfig<SubResStrategy>
    {
        /// <summary>
        /// 配置元数据信息
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("APS_SUBRES_STRATEGY").MapAllProperties();

            this.Meta.Property(SubResStrategy.RemarkProperty).ColumnMeta.HasLength(4000);
            this.Meta.EnablePhantoms();
        }
    }
}
