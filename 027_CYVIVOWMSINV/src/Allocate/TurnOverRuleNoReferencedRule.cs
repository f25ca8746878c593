/*
 * Two deletion-reference rules for strategy records, both checking Requirement rather than
 * InventoryAllocate: one for turnover rules through TurnOverRuleId, and one for assignment rules
 * through AssignRuleId.
 */
using System.ComponentModel;
using CYVIVO.Inventory.Strategy;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 周转规则被引用验证规则
    /// </summary>
    [DisplayName("周转规则删除验证规则")]
    [Description("需求引用周转规则，不能删除")]
    public class TurnOverRuleNoReferencedRule : NoReferencedRule<TurnOverRule>
    {
        public TurnOverRuleNoReferencedRule()
        {
            // Only the requirement's TurnOverRuleId is checked, and the message puts the turnover
            // rule's Code into {0}.
            Properties.Add(Requirement.TurnOverRuleIdProperty);
            MessageBuilder = (o, e) => { var entity = o as TurnOverRule; return "周转规则[{0}]已经被库存调拨需求引用，不能删除!".L10nFormat(entity.Code); };
        }
    }

    /// <summary>
    /// 分配规则被引用验证规则
    /// </summary>
    [DisplayName("分配规则删除验证规则")]
    [Description("需求引用分配规则，不能删除")]
    public class AssignRuleNoReferencedRule : NoReferencedRule<AssignRule>
    {
        public AssignRuleNoReferencedRule()
        {
            // Same shape as the turnover rule, keyed on Requirement.AssignRuleId, with a message
            // naming the assignment rule's Code.
            Properties.Add(Requirement.AssignRuleIdProperty);
            MessageBuilder = (o, e) => { var entity = o as AssignRule; return "分配规则[{0}]已经被库存调拨需求引用，不能删除!".L10nFormat(entity.Code); };
        }
    }
}
