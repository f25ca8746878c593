/*
 * Returns the holidays that overlap a date window as HolidayInfo copies, ordered by start date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Resources.Holidays
{
    /// <summary>
    /// 法定假期的查询
    /// </summary>
    public class HolidayController : DomainController
    {
        /// <summary>
        /// 与 from 到 to 有交集的假期，按开始日期
        /// </summary>
        public virtual List<HolidayInfo> GetHolidayInfos(DateTime from, DateTime to)
        {
            // Overlap test with inclusive ends. Example: a holiday from day 3 to day 5 and a
            // window from day 5 to day 9 give 3 <= 9 and 5 >= 5, so the holiday is included.
            return Query<Holiday>().Where(p => p.BeginDate <= to && p.EndDate >= from)
                .OrderBy(p => p.BeginDate).ToList()
                .Select(p => new HolidayInfo { Id = p.Id, Name = p.Name, BeginDate = p.BeginDate, EndDate = p.EndDate, Remark = p.Remark })
                .ToList();
        }
    }
}
