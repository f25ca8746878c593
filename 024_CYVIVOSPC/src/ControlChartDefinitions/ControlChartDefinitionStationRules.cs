namespace CYVIVO.SPC.ControlChartDefinitions
{
    using Domain;
    using Domain.Validation;
    using MetaModel;
    using System.ComponentModel;
    using CYVIVO.Resources;

    /// <summary>
    /// 控制图定义保存验证规则： 检验站台有效性.
    /// </summary>
    [DisplayName("控制图定义保存验证规则"), Description("控制图定义中必须配置检验站台关系")]
    public class ControlChartDefinitionStationRules : EntityRule<ControlChartDefinition>
    {
        /// <summary>
        /// Initializes a new instance of the ControlChartDefinitionStationRules class.
        /// </summary>
        public ControlChartDefinitionStationRules()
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
            // Every definition must keep at least one station link; the reload before saving means
            // a count of 0 reflects what is stored.
            if (ent.InspStationList.Count == 0) e.BrokenDescription = "必须配置检验站台关系".L10N();
        }
    }
}
