/*
 * Validation rule for DailySchedule that runs only on insert and update and breaks when the
 * quantity or the standard time is not positive.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.Scheduling.DailySchedules
{
    [DisplayName("生产日进度验证规则")]
    [Description("消耗工时、数量和标准工时必须大于零")]
    public class DailyScheduleRules : EntityRule<DailySchedule>
    {
        public DailyScheduleRules()
        {
            // The flags are ORed, so only these two entity states trigger the rule and deletes are
            // not checked.
            this.Scope = EntityStatusScopes.Insert | EntityStatusScopes.Update;
        }

        /// <summary>
        /// Validate
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            DailySchedule dailySchedule = entity as DailySchedule;
            // Both values must be strictly above zero; for example, Qty 5 with Sam 0 fails, as
            // does Qty 0 with Sam 30.
            if (dailySchedule.Qty <= 0 || dailySchedule.Sam <= 0)
                e.BrokenDescription = "数量和标准工时必须大于零".L10N();
        }
    }
}
