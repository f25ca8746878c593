/*
 * Checks, when a Shift is created or modified, that each overtime period already stored for that
 * shift lies inside the shift's own span. Clock times become HHmm integers (08:30 becomes 830),
 * and 2400 is added to move a time onto the next day, so spans that cross midnight compare as
 * plain numbers. Each failed check overwrites e.BrokenDescription, so when several fail, the last
 * message written is the one reported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.APS.Common.ShiftTypes
{
	[DisplayName("验证班次时间和加班时间")]
	[Description("验证班次时间和加班时间")]
    public class ShiftAndShiftOverTimeRule : EntityRule<Shift>
	{
		public ShiftAndShiftOverTimeRule()
		{
            this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Modified;
		}

		protected override void Validate(IEntity entity, RuleArgs e)
		{
			Shift shift = entity as Shift;
            if (shift == null)
            {
                return;
            }
            List<double> ids = new List<double>() { shift.Id };
            // The overtime list is read by shift Id through the controller's query, so it reflects
            // what is stored, not any unsaved edits on this shift.
            var shiftOverTimeList = AppRuntime.Service.Resolve<ShiftTypeExController>().GetShiftOverTimeList(ids);
            if (shiftOverTimeList == null)
            {
                return;
            }
            foreach (var shiftOverTime in shiftOverTimeList)
            {
                int shiftOverTimeBeginTime = int.Parse(shiftOverTime.BeginTime.ToString("HHmm"));
                int shiftOverTimeEndTime = int.Parse(shiftOverTime.EndTime.ToString("HHmm"));
                int shiftBeginTime = int.Parse(shift.BeginTime.ToString("HHmm"));
                int shiftEndTime = int.Parse(shift.EndTime.ToString("HHmm"));
                // An overnight shift such as 22:00–06:00 becomes 2200..3000 here.
                if (shift.IsOverDay)
                {
                    shiftEndTime += 2400;
                }
                // Overtime that wraps midnight, for example 23:00–01:00, becomes 2300..2500.
                if (shiftOverTimeBeginTime > shiftOverTimeEndTime)
                {
                    shiftOverTimeEndTime += 2400;
                }

                // Overtime lying wholly before the shift start on the clock is taken as next-day
                // time. With a shift starting at 2000, overtime 0100–0300 becomes 2500–2700.
                if (shiftBeginTime >= shiftOverTimeEndTime && shiftBeginTime > shiftOverTimeBeginTime)
                {
                    shiftOverTimeBeginTime += 2400;
                    shiftOverTimeEndTime += 2400;
                }
                // On a same-day shift a start that is not before the end can only mean inverted or
                // zero-length input.
                if (shift.IsOverDay == false && shiftOverTimeBeginTime >= shiftOverTimeEndTime)
                {
                    e.BrokenDescription = "开始时间必须小于结束时间".L10N();
                }
                // After normalisation, any overtime edge outside the shift's begin..end range
                // breaks the rule, even by one minute.
                if (shiftOverTimeBeginTime < shiftBeginTime || shiftOverTimeEndTime > shiftEndTime)
                {
                    e.BrokenDescription = "加班时间段需在班次时间段范围内".L10N();
                }

            }
        }
	}
}
