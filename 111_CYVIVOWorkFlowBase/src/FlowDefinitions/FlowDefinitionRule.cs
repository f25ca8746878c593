/*
 * Property rule on CategoryName that fails when another non-cancelled definition in the same
 * category has an identical config string, as found by FlowDefinitionController.Duplicate.
 */
using CYVIVO.Domain;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions
{
    /// <summary>
    /// 工作流分类和分类配置重复性校验
    /// </summary>
    [System.ComponentModel.DisplayName("工作流分类和配置不能重复")]
    [System.ComponentModel.Description("工作流分类和配置不能重复")]
    public class FlowDefinitionRule : CYVIVO.Domain.Validation.PropertyRule<FlowDefinition>
    {
        protected override CYVIVO.ManagedProperty.IManagedProperty Property
        {
            get
            {
                // Attached to CategoryName, although the check also depends on CategoryConfig.
                return FlowDefinition.CategoryNameProperty;
            }
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            var currentEntity = entity as FlowDefinition;

            if (AppRuntime.Service.Resolve<FlowDefinitionController>().Duplicate(currentEntity))
            {
                // The message is localized and does not name the clashing definition.
                e.BrokenDescription = "工作流分类和配置不能重复".L10N();
            }

        }
    }
}
