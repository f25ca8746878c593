/*
 * Holds the validation rules for capacity utilization rates. Three rules run when a
 * `CapacityUtilizationRate` is saved: one checks rate ranges, one requires the end time to be
 * after the start time, and one rejects a duplicate that the controller finds. A fourth rule runs
 * when a `ResourceGroup` is removed and blocks the removal if the controller reports the group is
 * referenced. Each rule reports a failure by setting `e.BrokenDescription` to a localized message.
 */
using System.ComponentModel;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ProcessTechTypes;

namespace CYVIVO.APS.AdvancePlan.CapacityUtilizationRates
{
    [DisplayName("产能计算规则验证规则")]
    [Description("产能计算规则验证规则")]
    public class CapacityUtilizationRateRule : EntityRule<CapacityUtilizationRate>
    {
        public CapacityUtilizationRateRule()
        {
            // `SaveScopes` makes this rule run when the entity is saved.
            Scope = EntityStatusScopes.SaveScopes;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CapacityUtilizationRate policy = entity as CapacityUtilizationRate;

            // Checks run in order and return at the first failure, so only one message is
            // reported. Utilization has only a lower bound, so 150 passes. Yield and operation
            // rates must lie in (0, 100]: 100 passes, while 0 and 100.5 fail.
            if (policy.UtilizationRate <= 0)
            {
                e.BrokenDescription = "利用率必须大于0%".L10N();
                return;
            }
            if (policy.YieldRate <= 0 || policy.YieldRate > 100)
            {
                e.BrokenDescription = "良品率必须大于0%，小于100%".L10N();
                return;
            }
            if (policy.OperationRate <= 0 || policy.OperationRate > 100)
            {
                e.BrokenDescription = "稼动率必须大于0%，小于100%".L10N();
                return;
            }
        }
    }

    [DisplayName("结束时间必须大于开始时间")]
    [Description("结束时间必须大于开始时间")]
    public class CapacityUtilizationRateTimeRule : EntityRule<CapacityUtilizationRate>
    {
        public CapacityUtilizationRateTimeRule()
        {
            Scope = EntityStatusScopes.SaveScopes;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CapacityUtilizationRate policy = entity as CapacityUtilizationRate;

            // When the cast yields null the rule sets no message.
            if (policy != null)
            {
                // Equal times fail as well, because `<=` treats start equal to end as broken.
                if (policy.EndTime <= policy.StartTime)
                {
                    e.BrokenDescription = "结束时间必须大于开始时间".L10N();
                    return;
                }
            }
        }
    }

    [DisplayName("同个工厂、同个资源组、同个制程类型，时间范围不能重复")]
    [Description("同个工厂、同个资源组、同个制程类型，时间范围不能重复")]
    public class CapacityUtilizationRateNotDuplicate : EntityRule<CapacityUtilizationRate>
    {
        public CapacityUtilizationRateNotDuplicate()
        {
            Scope = EntityStatusScopes.SaveScopes;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var policy = entity as CapacityUtilizationRate;
            // Duplicate detection is left entirely to the controller, which receives the entity
            // being saved; this rule only turns a true result into the message.
            var result = AppRuntime.Service.Resolve<CapacityUtilizationRateController>()
                .ExistsCapacityUtilizationRate(policy);
            if (result)
            {
                e.BrokenDescription = "同个工厂、同个资源组、同个制程类型，时间范围不能重复".L10N();
                return;
            }
        }
    }

    [DisplayName("资源组删除规则")]
    [Description("产能计算规则维护引用了资源组，不允许删除")]
    public class CapacityUtilizationRateDelResGroupRule : EntityRule<ResourceGroup>
    {
        public CapacityUtilizationRateDelResGroupRule()
        {
            // `Remove` scope means this runs when a resource group is deleted, not when it is
            // saved.
            Scope = EntityStatusScopes.Remove;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ResourceGroup resGoup = entity as ResourceGroup;
            // The controller is asked by group id, and the group's name is formatted into the
            // message.
            if (AppRuntime.Service.Resolve<CapacityUtilizationRateController>().ExistsResourceGroup(resGoup.Id))
                e.BrokenDescription = "产能计算规则维护引用了资源组[{0}]，不允许删除".L10nFormat(resGoup.Name);
        }
    }
}
