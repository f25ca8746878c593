using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using System.ComponentModel;
using System.Linq;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    [DisplayName("FMEA计划删除验证规则")]
    [Description("FMEA存在已启动的聚焦元素时，不可删除")]
    internal class FmeaRangePlanDeleteRule : EntityRule<FmeaRangePlan>
    {
        public FmeaRangePlanDeleteRule()
        {
            // Limits the rule to deletes.
            this.Scope = EntityStatusScopes.Delete;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is FmeaRangePlan plan)
            {
                // Loads the child element list before ElementList is checked.
                plan.GetAllChildData<FmeaRangePlan, FmeaElement>(false);
                if (plan.ElementList.IsNotEmpty() && !plan.ElementList.All(p => p.ElementStatus == FmeaElementStatus.ToDo))
                    e.BrokenDescription = "FMEA存在已启动的聚焦元素时，不可删除。".L10nFormat(plan.Item.Code);
            }
        }
    }
}
