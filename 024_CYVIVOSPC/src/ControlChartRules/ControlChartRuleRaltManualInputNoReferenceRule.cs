/*
 * Blocks deleting a control chart rule while manual data input records still reference it. It runs
 * only in the delete scope. The controller's HasReferenceToManualInput is looked up by the rule's
 * Id, and a positive count produces a message naming the rule's Code.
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
    [Description("数据手工录入关联的控制图规则不能删除")]
    public class ControlChartRuleRaltManualInputNoReferenceRule : EntityRule<ControlChartRule>
    {
        public ControlChartRuleRaltManualInputNoReferenceRule() : base()
        {
            Scope = EntityStatusScopes.Delete;
            // This is on because the check reads stored references through the controller.
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ControlChartRule ControlChartRule = entity as ControlChartRule;

            int result = AppRuntime.Service.Resolve<ControlChartRuleController>().HasReferenceToManualInput(ControlChartRule.Id);
            // Zero references lets the delete through.
            if (result > 0)//不为0即为已添加引用
                e.BrokenDescription = StringExtension.L10nFormat("控制图规则{0}已被数据手工录入引用，不允许删除", ControlChartRule.Code);
        }
    }
}
