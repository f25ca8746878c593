/*
 * Whatever its class name suggests, this rule checks plan dates: when an end time is set, the
 * start time must be strictly earlier than it.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel;
using CYVIVO.Core;

namespace CYVIVO.MSA.Plans
{
    /// <summary>
    /// 计划开始时间须早于计划结束时间的业务规则
    /// </summary>
    [DisplayName("计划开始日期不能小于计划结束时间")]
    [Description("计划开始日期不能小于计划结束时间")]
    public class SupplierReferenceRule : EntityRule<MsaPlan>
    {
        /// <summary>
        /// 校验方法
        /// </summary>
        /// <param name="entity">MSA计划对象</param>
        /// <param name="e">规则参数</param>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            MsaPlan msaPlan = entity as MsaPlan;
            // DateTime.Compare returns zero or more when start equals or follows end, so equal
            // times fail too. With no end time the rule passes.
            if (msaPlan.PlanEndTime.HasValue && DateTime.Compare(msaPlan.PlanStartTime, msaPlan.PlanEndTime.Value) >= 0)
            {
                e.BrokenDescription = "计划开始日期不能小于计划结束时间";
            }
        }
    }
}
