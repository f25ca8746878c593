/*
 * Reads calendar schemes and their weekly rules: a batch fetch by id, the scheme flagged as
 * default, and the single week rule in force for a scheme as of today. The two scheme reads
 * eager-load the SchemeWeeks list, so callers can walk the week rules without further queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Resources.CalendarSchemes
{
    /// <summary>
    /// 日历方案的查询
    /// </summary>
    public class CalendarSchemeController : DomainController
    {
        /// <summary>
        /// 按一组Id取日历方案，连同周规则
        /// </summary>
        public virtual EntityList<CalendarScheme> GetCurrCalendarScheme(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<CalendarScheme>();
            // Ids are deduplicated before SplitContains runs the Contains query through the
            // callback, so [3, 3, 8] is queried as [3, 8].
            return EntityQueryerExtension.SplitContains<CalendarScheme, double>(ids.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<CalendarScheme>().Where(p => list.Contains(p.Id)).ToList(new EagerLoadOptions().LoadWith(CalendarScheme.SchemeWeeksProperty)); });
        }

        /// <summary>
        /// 默认日历方案，连同周规则；没有时为 null
        /// </summary>
        public virtual CalendarScheme GetDefaultCalendarScheme()
        {
            return Query<CalendarScheme>().Where(p => p.IsDefault == YesNo.Yes)
                .FirstOrDefault(new EagerLoadOptions().LoadWith(CalendarScheme.SchemeWeeksProperty));
        }

        /// <summary>
        /// 方案中当前生效的周规则：生效日期不晚于今天的最新一条
        /// </summary>
        public virtual CalendarSchemeWeek GetNewestCalSchWeek(double calendarSchemeId)
        {
            // Adding one day and then using a strict less-than admits any ActiveDate up to the end
            // of today, time of day included. If today is day D, the bound is D+1 at midnight, so
            // a rule active at D 15:00 counts and one at D+1 00:00 does not.
            var today = DateTime.Today.AddDays(1);
            return Query<CalendarSchemeWeek>()
                .Where(p => p.CalendarSchemeId == calendarSchemeId && p.ActiveDate < today)
                .OrderByDescending(p => p.ActiveDate)
                .FirstOrDefault();
        }
    }
}
