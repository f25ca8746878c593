/*
 * Validation rule on the flow definition's category config property. It runs on insert and update,
 * and marks the entity broken when FlowInstanceBaseExtController finds another active definition
 * with the same category, config and language.
 */
using System.ComponentModel;
using CYVIVO.DataTrace.Business.WorkFlowExtensions;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.FlowDefinitions;

namespace CYVIVO.DataTrace.Business.WorkFlowExtensions
{
    [DisplayName("流程定义非重验证")]
    [Description("相同工作流分类+配置+语言不能重复")]
    public class FlowDefinitionNotDuplicateRule : PropertyRule<FlowDefinition>
    {
        public FlowDefinitionNotDuplicateRule()
        {
            Scope = EntityStatusScopes.InsertOrUpdate;
            MessageBuilder = (IEntity e) => $"工作流分类+配置+语言不能重复".L10N();
        }

        protected override IManagedProperty Property => FlowDefinition.CategoryConfigProperty;

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            FlowDefinition item = entity as FlowDefinition;
            var extContoller = AppRuntime.Service.Resolve<FlowInstanceBaseExtController>();
            // The controller skips the entity's own id, so saving an existing definition unchanged
            // does not collide with itself.
            if (extContoller.ValidateFlowDefinitionDuplicate(item))
                e.BrokenDescription = $"工作流分类+配置+语言不能重复".L10N();
        }
    }
}
