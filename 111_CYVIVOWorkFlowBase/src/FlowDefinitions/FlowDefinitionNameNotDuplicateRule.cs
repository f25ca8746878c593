/*
 * Checks that a new or modified workflow definition's name is not used by another non-cancelled
 * definition. It asks the database through FlowDefinitionController.Exist and reports the name in
 * a localized message.
 */
using CYVIVO.Domain;

namespace CYVIVO.WorkFlow.Base.FlowDefinitions
{
    /// <summary>
    /// 流程名称不重复性校验
    /// </summary>
    [System.ComponentModel.DisplayName("流程定义不能重复")]
    [System.ComponentModel.Description("流程定义不能重复")]
    public class FlowDefinitionNameNotDuplicateRule : CYVIVO.Domain.Validation.EntityRule<FlowDefinition>
    {
        public FlowDefinitionNameNotDuplicateRule()
        {
            // Unchanged or deleted entities are not checked.
            base.Scope = MetaModel.EntityStatusScopes.Modified | MetaModel.EntityStatusScopes.New;

            // Needed because the check queries stored data.
            base.ConnectToDataSource = true;
        }

        protected override void Validate(CYVIVO.Domain.IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            if (entity is FlowDefinition)
            {
                var currentEntity = entity as FlowDefinition;

                if (AppRuntime.Service.Resolve<FlowDefinitionController>().Exist(currentEntity.Id, currentEntity.Name))
                {
                    e.BrokenDescription = "[{0}]流程定义已存在。".L10nFormat(currentEntity.Name);
                }
            }
        }
    }
}
