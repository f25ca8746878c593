/*
 * Rejects adding, editing or removing a holiday when plans are already scheduled inside its date
 * range. The check calls PlanTaskController.IsArrangePlan with the holiday's begin and end dates.
 */
namespace CYVIVO.APS.Scheduling.PlanTasks
{
    using System.ComponentModel;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.MetaModel;

    /// <summary>
    /// 已排计划的时间段内不能设置法定假期
    /// </summary>
    [DisplayName("已排计划的时间段内不能设置法定假期")]
    [Description("已排计划的时间段内不能设置法定假期")]
    public class UpdateHolidayByPlanRule
        : EntityRule<CYVIVO.Resources.Holidays.Holiday>
    {
        public UpdateHolidayByPlanRule()
        {
            // Removal is included too, so deleting a holiday that covers scheduled plans is
            // blocked the same way as creating one.
            Scope = EntityStatusScopes.Add | EntityStatusScopes.Modify | EntityStatusScopes.Remove;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            CYVIVO.Resources.Holidays.Holiday holiday = entity as CYVIVO.Resources.Holidays.Holiday;

            if (AppRuntime.Service.Resolve<PlanTaskController>().IsArrangePlan(holiday.BeginDate, holiday.EndDate))
            {
                e.BrokenDescription = "在这段时间内[{0}-{1}]存在已排的计划，不允许设置法定假期".L10nFormat(holiday.BeginDate, holiday.EndDate);
            }
        }
    }
}
