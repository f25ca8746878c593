/*
 * Validation rules for critical events and the entities around them. Each EntityRule overrides
 * Validate and reports a failure only by setting e.BrokenDescription. The two NoReferencedRule
 * subclasses register the property on another entity that points at a critical event, and supply a
 * message builder that names the event by its Code. The duplicate checks either register a
 * property pair with NotDuplicateRule or hand the whole check to CriticalEventController. The
 * process tech check also goes through the controller.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.APS.CriticalEvents
{
    [DisplayName("关键事件偏移时间验证")]
    [Description("关键事件偏移时间必须大于0")]
    public class CriticalEventOffsetTimeRule : EntityRule<CriticalEvent>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CriticalEvent ce = entity as CriticalEvent;
            // Zero and negative offsets both fail.
            if (ce.OffsetTime <= 0)
            {
                e.BrokenDescription = "关键事件偏移时间必须大于0!".L10N();
            }
        }
    }

    [DisplayName("被关键事件进度引用，不可删除")]
    [Description("被关键事件进度引用，不可删除")]
    public class IsReferencedByCriticalEventRule : NoReferencedRule<CriticalEvent>
    {
        public IsReferencedByCriticalEventRule()
        {
            // Registers EventSchedule's CriticalEventId property with the base rule as the
            // reference to look for.
            Properties.Add(EventSchedule.CriticalEventIdProperty);
            // The builder gets the checked entity as o. It casts it back to CriticalEvent so the
            // message can show its Code.
            MessageBuilder = (o, e) =>
            {
                CriticalEvent item = o as CriticalEvent;
                return $"关键事件[{item.Code}]被事件进度引用，不能删除".L10nFormat();
            };
        }
    }

    [DisplayName("被关键事件流程引用，不可删除")]
    [Description("被关键事件流程引用，不可删除")]
    public class IsReferencedByCriticalEventFlow : NoReferencedRule<CriticalEvent>
    {
        public IsReferencedByCriticalEventFlow()
        {
            // Same pattern as the schedule rule above, but the reference is
            // CriticalEventFlowNode's CriticalEventId.
            Properties.Add(CriticalEventFlowNode.CriticalEventIdProperty);
            MessageBuilder = (o, e) =>
            {
                CriticalEvent item = o as CriticalEvent;
                return $"关键事件[{item.Code}]被事件流程引用，不能删除".L10nFormat();
            };

        }
    }

    [DisplayName("关键事件负责人重复验证")]
    [Description("关键事件负责人不能重复")]
    public class CriticalEventOwnerNotDuplicate : NotDuplicateRule<CriticalEventOwner>
    {
        public CriticalEventOwnerNotDuplicate()
        {
            // Both properties are registered with the base rule, so the key is the critical event
            // paired with the user.
            Properties.Add(CriticalEventOwner.CriticalEventIdProperty);
            Properties.Add(CriticalEventOwner.UserIdProperty);
            MessageBuilder = (e) => $"关键事件负责人不能重复!";
        }
    }

    [DisplayName("关键事件规则重复验证")]
    [Description("制程类型、制程工艺编号、物料不能重复")]
    public class CriticalEventRuleNotDuplicate : EntityRule<CriticalEventRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CriticalEventRule rule = entity as CriticalEventRule;
            // The controller decides whether the rule is a duplicate and is given the entity's
            // persistence status along with the rule.
            bool result = AppRuntime.Service.Resolve<CriticalEventController>().IsCriticalEventRuleDuplicate(rule, entity.PersistenceStatus);
            if (result)
            {
                // The message names only the key fields that are set. With ProcessTechId set and
                // ItemId null it becomes 制程类型 + +制程工艺编号 + 不能重复. Each piece is localized on its
                // own, and the joined string goes through L10N again on assignment.
                string description = "制程类型".L10N();
                if (rule.ProcessTechId != null)
                {
                    description += "+制程工艺编号".L10N();
                }
                if (rule.ItemId != null)
                {
                    description += "+物料".L10N();
                }
                description += "不能重复".L10N();
                e.BrokenDescription = description.L10N();
            }
        }
    }

    [DisplayName("关键事件规则制程工艺验证规则")]
    [Description("制程工艺必须属于选定制程类型")]
    public class CriticalEventRuleCheakRule : EntityRule<CriticalEventRule>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CriticalEventRule criticalEventRule = entity as CriticalEventRule;
            // When no ProcessTech is chosen the rule passes without any lookup.
            if (criticalEventRule.ProcessTech != null)
            {
                // Loads the process techs for the selected ProcessTechTypeId; the other two
                // arguments are passed as null.
                EntityList<Resources.ProcessTechs.ProcessTech> ptList = AppRuntime.Service.Resolve<CriticalEventController>().GetProcessTechProcessTechTypeId(criticalEventRule.ProcessTechTypeId, null, null);
                // A null or empty list fails with the same message as a list that has no match.
                if (ptList != null && ptList.Count > 0)
                {
                    // Membership is decided by comparing Code, not Id.
                    if (ptList.Any(p => p.Code == criticalEventRule.ProcessTech.Code))
                        return;
                    e.BrokenDescription = "制程工艺必须属于选定制程类型".L10N();
                    return;
                }
                else
                {
                    e.BrokenDescription = "制程工艺必须属于选定制程类型".L10N();
                    return;
                }
            }
        }
    }
}
