/*
 * Maps the control chart rule entity to the SPC_CHART_RULE table with all of its properties, turns
 * on phantoms and indexes the Mode column.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图判异规则
    /// </summary>
    class ControlChartRuleConfig : EntityConfig<ControlChartRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SPC_CHART_RULE").MapAllProperties();

            Meta.EnablePhantoms();
            Meta.Property(ControlChartRule.ModeProperty).ColumnMeta.HasIndex();
        }
    }
}
