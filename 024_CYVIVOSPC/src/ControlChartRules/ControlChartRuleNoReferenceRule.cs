/*
 * Blocks deleting a control chart rule while a control chart definition still references it. On
 * delete, Validate resolves ControlChartRuleController from the runtime service container and asks
 * for the reference count by the rule's Id. Any positive count yields a message naming the rule's
 * Code.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// 控制图规则删除验证规则
    /// </summary>
    [DisplayName("控制图规则删除验证规则")]
    [Description("控制图定义关联的控制图规则不能删除")]
    public class ControlChartRuleNoReferenceRule : EntityRule<ControlChartRule>
    {
        public ControlChartRuleNoReferenceRule() : base()
        {
            Scope = EntityStatusScopes.Delete;
            // ConnectToDataSource is turned on because Validate reads existing references through
            // the controller instead of from the entity itself.
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ControlChartRule ControlChartRule = entity as ControlChartRule;

            int result = AppRuntime.Service.Resolve<ControlChartRuleController>().ControlChartRuleHasReference(ControlChartRule.Id);
            // Zero means no references and the delete passes.
            if (result > 0)//不为0即为已添加引用
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}已被控制图定义引用，不允许删除", ControlChartRule.Code);
        }
    }
}
