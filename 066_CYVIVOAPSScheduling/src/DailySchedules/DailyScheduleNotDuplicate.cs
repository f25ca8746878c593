/*
 * Configures a uniqueness rule for DailySchedule with four key properties: plan task, process-tech
 * order, production date and shift. Its message builder names the shift of the clashing record.
 */
using System.ComponentModel;
using CYVIVO.Domain.Validation;
using CYVIVO.APS.Scheduling.DailySchedules;
using CYVIVO.Domain;

namespace CYVIVO.APS.Scheduling.DailySchedules
{
    [DisplayName("生产日进度验证规则")]
    [Description("生产日进度不能重复")]
    public class DailyScheduleNotDuplicate : NotDuplicateRule<DailySchedule>
    {
        public DailyScheduleNotDuplicate()
        {
            this.Properties.Add(DailySchedule.PlanTaskIdProperty);
            this.Properties.Add(DailySchedule.ProcessTechOrderIdProperty);
            this.Properties.Add(DailySchedule.ProductionDateProperty);
            this.Properties.Add(DailySchedule.ShiftIdProperty);
            this.MessageBuilder = p =>
            {
                var e = p as DailySchedule;
                // Shift?.Name keeps a missing shift from throwing and passes null into the
                // placeholder instead.
                return "当前生产日进度列表中已存在同一日期相同班次【{0}】！".L10nFormat(e.Shift?.Name);
            };
        }
    }
}
