/*
 * Checks a shift rest period against every stored overtime period of its shift and rejects any
 * overlap. Rest times become HHmm integers shifted onto the next day relative to the shift start.
 * The overtime bounds come from ShiftTypeController.GetTime, called with the shift start. Three
 * tests catch a rest that starts inside, ends inside, or fully covers an overtime period, and the
 * first match stops the loop.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ShiftTypes;

namespace CYVIVO.APS.Common.ShiftTypes
{
	[DisplayName("休息时间段与加班时间段不重合验证规则")]
	[Description("验证班次休息时间段不能跟加班时间段重合")]
    public class ShiftResetTimeAndShiftOverTimeRule : EntityRule<ShiftRest>
	{
		public ShiftResetTimeAndShiftOverTimeRule()
		{
		    this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Modified;
		}

		protected override void Validate(IEntity entity, RuleArgs e)
		{
			ShiftRest shiftReset = entity as ShiftRest;
            if (shiftReset == null)
            {
                return;
            }
		    int beginTime = int.Parse(shiftReset.BeginTime.ToString("HHmm"));
            int endTime = int.Parse(shiftReset.EndTime.ToString("HHmm"));
            int shiftBeginTime = int.Parse(shiftReset.Shift.BeginTime.ToString("HHmm"));
            var shiftTypeController = AppRuntime.Service.Resolve<ShiftTypeController>();
            // A rest such as 2330–0030 wraps midnight, so its end becomes 2430.
            if (beginTime > endTime)
		    {
                endTime += 2400;

            }
            // A rest that falls before the shift start on the clock belongs to the next day. With
            // a shift starting at 2200, rest 0200–0300 becomes 2600–2700.
            if (shiftBeginTime >= endTime && shiftBeginTime > beginTime)
            {
                endTime += 2400;
                beginTime += 2400;
            }
            var shift = shiftReset.Shift;
            List<double> ids = new List<double>() {shift.Id};
            var shiftOverTimeList = AppRuntime.Service.Resolve<ShiftTypeExController>().GetShiftOverTimeList(ids);
            bool isBroken = false;
            foreach (var shiftOverTime in shiftOverTimeList)
            {
                int shiftStartTime = 0,shiftEndTime = 0;

                shiftTypeController.GetTime(shiftOverTime.BeginTime, shiftOverTime.EndTime, shift.BeginTime, out shiftStartTime, out shiftEndTime);
                // The start lies inside [overtime start, overtime end), so a rest that begins
                // exactly when overtime ends is allowed.
                if (beginTime >= shiftStartTime && beginTime < shiftEndTime)
                {
                    isBroken = true;
                    break;
                }
                // Both ends of this test are strict, so a rest that ends exactly at the overtime
                // start does not count as overlap.
                if (endTime > shiftStartTime && endTime < shiftEndTime)
                {
                    isBroken = true;
                    break;
                }
                // This catches a rest that encloses the whole overtime period, which the two edge
                // tests miss.
                if (beginTime <= shiftStartTime && endTime >= shiftEndTime)
                {
                    isBroken = true;
                    break;
                }
            }
            if (isBroken)
            {
                e.BrokenDescription = "休息时间段与已有加班时间段有重叠，请更正".L10N();
            }

        }
	}
}
