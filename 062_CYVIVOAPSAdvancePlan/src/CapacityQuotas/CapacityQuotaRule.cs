/*
 * Defines two save-time rules for capacity quotas. The first checks the hour limits and the
 * process tech type. The second rejects a changed quota whose five-part key already belongs to
 * another record. A failing check sets e.BrokenDescription, so if several checks in the first rule
 * fail, the message from the last one assigned is kept.
 */
using CYVIVO.APS.AdvancePlan.CapacityQuotas;
using CYVIVO.APS.Common.ResourceGroups;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.APS.AdvancePlan.CapacityQuotas
{
    /// <summary>
    /// 产能额度规则验证规则
    /// </summary>
    [DisplayName("产能额度规则验证规则")]
    [Description("产能额度规则验证规则")]
    public class CapacityQuotaRule :EntityRule<CapacityQuota >
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CapacityQuota cpeqr = entity as CapacityQuota;
            // At least one of the two hour limits must be given.
            if (cpeqr.LoadDailyLowerHours == null && cpeqr.LoadDailyUpperHours == null)
            {
                e.BrokenDescription = "产能额度规则的[负载日上限（H）]和[产能日下限（H）]不能全为空".L10N();
            }
            // The order is checked only when both limits are present. For example, lower 8 with
            // upper 6 fails, and lower 8 with upper 8 passes.
            if (cpeqr.LoadDailyLowerHours != null && cpeqr.LoadDailyUpperHours != null && cpeqr.LoadDailyUpperHours < cpeqr.LoadDailyLowerHours)
            {
                e.BrokenDescription = "产能额度规则的[负载日上限（H）]必须大于等于[产能日下限（H）]".L10N();
            }
            // This check is skipped when either reference is unset.
            if (cpeqr.ResourceGroup !=null && cpeqr.ProcessTech!=null && cpeqr.ResourceGroup.ProcessTechTypeId !=cpeqr.ProcessTech.ProcessTechTypeId )
            {
                e.BrokenDescription = "产资源组的制程工艺类型和制程工艺的制程工艺类型不一致，不能保存。".L10N();
            }
        }
    }
    /// <summary>
    /// 产能额度规则的工厂、生产资源组、制程、客户、物料的组合不能重复
    /// </summary>
    [DisplayName("工厂、生产资源组、制程、客户、物料的组合不能重复")]
    [Description("工厂、生产资源组、制程、客户、物料的组合不能重复")]
    public class CapacityQuotaNotDuplicate : EntityRule<CapacityQuota>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CapacityQuota cpq = entity as CapacityQuota;
            // This uses the exact-key lookup, so a null field counts as part of the key; a quota
            // with no customer only collides with other quotas that also have no customer.
            CapacityQuota cp = ServiceResolver.Resolve<CapacityQuotaController>().GetCapacityQuota(cpq.FactoryId,cpq.ProcessTechId, cpq.ResourceGroupId, cpq.CustomerId,cpq.ItemId );
            if(cp!=null)
            {
                // If the match is this same record, the key is unchanged, so there is no conflict.
                if( cpq.Id==cp.Id)
                {
                    return;
                }
                // The conflict is reported only when the entity is dirty, so an unmodified record
                // passes.
                if (cpq.IsDirty)
                {
                    e.BrokenDescription = "工厂、生产资源组、制程、客户、物料的组合不能重复".L10N();
                }
            }
        }
    }
}
