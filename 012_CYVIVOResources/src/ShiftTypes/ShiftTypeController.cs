/*
 * Reads shifts and their breaks, and converts a time interval into HHmm integers measured against
 * a shift's start. Lookups by an id list remove duplicate ids and go through
 * EntityQueryerExtension.SplitContains. Null or empty id lists return an empty EntityList without
 * a query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;

namespace CYVIVO.Resources.ShiftTypes
{
    /// <summary>
    /// 班制、班次与休息时间的查询
    /// </summary>
    public class ShiftTypeController : DomainController
    {
        /// <summary>
        /// 班制下的班次，按开始时间
        /// </summary>
        public virtual EntityList<Shift> GetShifts(double shiftTypeId)
        {
            return Query<Shift>().Where(p => p.ShiftTypeId == shiftTypeId).OrderBy(p => p.BeginTime).ToList();
        }

        /// <summary>
        /// 按一组Id取班次
        /// </summary>
        public virtual EntityList<Shift> GetShifts(List<double> ids)
        {
            if (ids == null || ids.Count == 0) return new EntityList<Shift>();
            return EntityQueryerExtension.SplitContains<Shift, double>(ids.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<Shift>().Where(p => list.Contains(p.Id)).ToList(); });
        }

        /// <summary>
        /// 按名称取班次
        /// </summary>
        public virtual Shift GetShiftFromName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return Query<Shift>().Where(p => p.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// 一组班次的休息时间
        /// </summary>
        public virtual EntityList<ShiftRest> GetAllShiftRestsByShiftIds(List<double> shiftIds)
        {
            if (shiftIds == null || shiftIds.Count == 0) return new EntityList<ShiftRest>();
            // Rests of all the given shifts come back in one list, ordered by BeginTime inside the
            // query passed to SplitContains. Each ShiftRest keeps its ShiftId, which tells the
            // shifts apart.
            return EntityQueryerExtension.SplitContains<ShiftRest, double>(shiftIds.Distinct().ToList(),
                keys => { var list = keys.ToList(); return Query<ShiftRest>().Where(p => list.Contains(p.ShiftId)).OrderBy(p => p.BeginTime).ToList(); });
        }

        /// <summary>
        /// 把一段时间换算为以班次开始为基准的 HHmm 整数：结束不晚于开始的跨过午夜（结束加 2400）；
        /// 整段在班次开始之前的属于次日（都加 2400）
        /// </summary>
        public virtual void GetTime(DateTime beginTime, DateTime endTime, DateTime shiftBeginTime, out int startTime, out int finishTime)
        {
            // Values are HHmm integers, not minutes: 01:30 becomes 130, so adding 2400 moves a
            // time one day later. Example: a break from 22:00 to 02:00 in a shift starting at
            // 20:00 gives 2200 and 200. Since start > finish, finish becomes 2600. The shift start
            // 2000 is not ≥ 2600, so the result is 2200–2600.
            startTime = int.Parse(beginTime.ToString("HHmm"));
            finishTime = int.Parse(endTime.ToString("HHmm"));
            int shiftBegin = int.Parse(shiftBeginTime.ToString("HHmm"));
            if (startTime > finishTime)
            {
                finishTime += 2400;
            }
            // An interval lying wholly before the shift start is moved to the next day. Example: a
            // break from 01:00 to 01:30 with the shift starting at 20:00 gives 2000 ≥ 130 and 2000
            // > 100, so both values move, to 2500 and 2530. Equal start and finish values are not
            // treated as crossing midnight.
            if (shiftBegin >= finishTime && shiftBegin > startTime)
            {
                startTime += 2400;
                finishTime += 2400;
            }
        }
    }
}
