/*
 * Blocks saving a definition that reads from a message queue, uses a rule of a continuous chart
 * type and has neither a spec upper nor a spec lower limit in its other config. Setting either
 * limit is enough to pass.
 */
namespace CYVIVO.SPC.ControlChartDefinitions
{
    using Domain;
    using Domain.Validation;
    using MetaModel;
    using System.ComponentModel;
    using CYVIVO.Resources;
    using ControlChart.Common;
    using DataSources;

    /// <summary>
    /// 控制图定义保存验证规则： 数据源=消息  类型=数值.
    /// </summary>
    [DisplayName("控制图定义保存验证规则"), Description("控制图定义中数据源是消息队列时，校验控制图规则中的其他设置是否配置上下限")]
    public class ControlChartDefinitionSourceRules : EntityRule<ControlChartDefinition>
    {
        /// <summary>
        /// Initializes a new instance of the ControlChartDefinitionSourceRules class.
        /// </summary>
        public ControlChartDefinitionSourceRules()
        {
            Scope = EntityStatusScopes.Modified;
        }

        /// <summary>
        /// Validate.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="e">The RuleArgs.</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var ent = entity as ControlChartDefinition;
            // Without a data source or a rule there is nothing to check, so the definition passes.
            if (ent.DataSource == null || ent.Rule == null) return;

            // All three conditions must hold before the message is set.
            if (ent.DataSource.Source == CYVIVO.SPC.DataSources.DataSource.Queue && !ent.OtherConfig.SpecLimitMax.HasValue && !ent.OtherConfig.SpecLimitLow.HasValue && SpcChartType.IsContinuousCharType(ent.Rule.Type))
            {
                e.BrokenDescription = "控制图规则其他设置中必须配置规格上下限".L10N();
            }
        }
    }
}
