/*
 * Rebuilds and queries the stored time slices (ShiftTimeInterval) of a shift type. Generation
 * loads the type's shifts with their rests and overtime, and starts each shift as one working
 * slice in hours after midnight. Each rest is then cut out of it, and each overtime period is
 * split off as an IsOT slice. Finally, slices past midnight are split or moved back 24 hours and
 * tagged LastDay. The old slices are marked for deletion and saved together with the new ones in a
 * single transaction. The query methods also serve the validation rules and the paged lists.
 */
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Resources.ShiftTypes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CYVIVO.APS.Common.ShiftTypes
{
    public class ShiftTypeExController : DomainController
    {
        /// <summary>
        /// Called after a shift type is submitted. Every existing slice of the type is replaced,
        /// not merged, so manual edits to slices do not survive a regeneration.
        /// </summary>
        public virtual void GenarateShiftTimeInterval(double shiftTypeId)
        {
            EntityList<ShiftTimeInterval> shiftTimeIntervalListFromOneDay = new EntityList<ShiftTimeInterval>();
            var shiftTypeController = AppRuntime.Service.Resolve<ShiftTypeController>();
            var shiftList = shiftTypeController.GetShifts(shiftTypeId);
            // Duplicate ids are removed before they go into the rest and overtime lookups.
            var shiftsId = shiftList.Select(p => p.Id).Distinct().ToList();
            var shiftRestList = shiftTypeController.GetAllShiftRestsByShiftIds(shiftsId);
            // Shifts with no rests have no key in this dictionary, which is why the loop falls
            // back to an empty list.
            var shiftRestDic = shiftRestList.GroupBy(p => p.ShiftId).ToDictionary(p => p.Key, p => p.ToList());
            var shiftOverTimeList = GetShiftOverTimeList(shiftsId);
            var shiftOverTimeDic = shiftOverTimeList.GroupBy(p => p.ShiftId).ToDictionary(p => p.Key, p => p.ToList());
            var oldShiftTimeIntervalList = GetShiftTimeIntervalList(shiftTypeId,null,null);
            // Marking is done before the new slices are built. Saving this list then deletes these
            // rows.
            oldShiftTimeIntervalList.ForEach(p=>p.PersistenceStatus=PersistenceStatus.Delete);
            foreach (var shift in shiftList)
            {
                List<ShiftRest> shiftResets;
                if (!shiftRestDic.TryGetValue(shift.Id, out shiftResets))
                {
                    shiftResets = new List<ShiftRest>();
                }
                List<ShiftOverTime> shiftOverTimes;
                if (!shiftOverTimeDic.TryGetValue(shift.Id, out shiftOverTimes))
                {
                    shiftOverTimes = new List<ShiftOverTime>();
                }
                shiftTimeIntervalListFromOneDay.AddRange(CaculateShiftTimeInterval(shift, shiftResets, shiftOverTimes));
            }
            // Deletes are saved before inserts. Complete is called only after both saves return,
            // so the swap is committed as one unit.
            using (var txScope = CYVIVO.Data.DbAccesserFactory.TransactionScope(ApsCommonEntityDataProvider.ConnectionStringName, IsolationLevel.Unspecified))
            {
                RepositoryFactory.Save(oldShiftTimeIntervalList);
                RepositoryFactory.Save(shiftTimeIntervalListFromOneDay);
                txScope.Complete();
            }
        }

        /// <summary>
        /// Worked example: a shift 8–20 with rest 12–13 and overtime 18–20 starts as [8,20]. The
        /// rest splits it into [8,12] and [13,20]. The overtime then splits [13,20] into [13,18]
        /// and an OT slice [18,20]. Rests are always applied before overtime, so overtime is cut
        /// from what the rests left.
        /// </summary>
        private EntityList<ShiftTimeInterval> CaculateShiftTimeInterval(Shift shift, List<ShiftRest> shiftRestList, List<ShiftOverTime> shiftOverTimeList)
        {
            List<ShiftTimeInterval> shiftTimeIntervalList = new List<ShiftTimeInterval>();
            // Only hour and minute are used, against today's midnight, so seconds and the stored
            // date parts are dropped. 20 minutes becomes 0.33333 after rounding.
            DateTime baseTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 0, 0, 0);
            DateTime shiftBeginTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, shift.BeginTime.Hour, shift.BeginTime.Minute, 0);
            double shiftStartHour = Math.Round((shiftBeginTime - baseTime).TotalHours, 5 );
            DateTime shiftEndTiem = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, shift.EndTime.Hour, shift.EndTime.Minute, 0);
            double shiftEndHour = Math.Round((shiftEndTiem - baseTime).TotalHours, 5);
            // An overnight shift 20:00–06:00 gets the span 20..30, kept on one continuous scale
            // until DealShiftIsOverDay splits it.
            if (shift.IsOverDay)
            {
                shiftEndHour += 24;
            }
            var wokrshift = new ShiftTimeInterval()
            {
                ShiftTypeId = shift.ShiftTypeId,
                ShiftId = shift.Id,
                StartHour = shiftStartHour,
                EndHour = shiftEndHour,
                IsOT = false,
                TypeOfTime = TypeOfTime.Today
            };
            shiftTimeIntervalList.Add(wokrshift);
            //先处理休息时间
            foreach (var shiftRest in shiftRestList)
            {
                DealShiftRests(baseTime, shiftStartHour, shift, shiftRest, shiftTimeIntervalList);
            }
            //处理加班时间
            foreach (var shiftOverTime in shiftOverTimeList)
            {
                DealShiftOverTimes(baseTime, shiftStartHour, shift, shiftOverTime, shiftTimeIntervalList);
            }
            // Up to this point the hours may exceed 24. The returned list has them folded back
            // into 0..24.
            return DealShiftIsOverDay(shiftTimeIntervalList);
        }

        /// <summary>
        /// Removes the slice that fully contains the rest and adds back whatever remains on each
        /// side of it. A rest that fits inside no slice, or that straddles two, leaves the list
        /// unchanged.
        /// </summary>
        private void DealShiftRests(DateTime baseStartTime, double shiftStartHour,Shift shift, ShiftRest shiftRest, List<ShiftTimeInterval> shiftTimeIntervalList)
        {
            DateTime shiftRestStartTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, shiftRest.BeginTime.Hour, shiftRest.BeginTime.Minute, 0);
            double shiftRestStartHour = Math.Round((shiftRestStartTime - baseStartTime).TotalHours, 5);
            DateTime shiftRestEndTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, shiftRest.EndTime.Hour, shiftRest.EndTime.Minute, 0);
            double shiftRestEndHour = Math.Round((shiftRestEndTime - baseStartTime).TotalHours, 5);
            if (shift.IsOverDay)
            {
                // On an overnight shift, a rest whose clock time is before the shift start is
                // next-day time. With the shift starting at 20, rest 02:00–03:00 becomes 26–27.
                if (shiftRestStartHour < shiftStartHour)
                    shiftRestStartHour += 24;
                if (shiftRestEndHour < shiftStartHour)
                    shiftRestEndHour += 24;
            }
            // The first slice that encloses the rest is taken. Edges may touch, so a rest at the
            // very start or end of a slice still matches.
            var shiftTimeInterval = shiftTimeIntervalList.FirstOrDefault(p => p.StartHour <= shiftRestStartHour && p.EndHour >= shiftRestEndHour);
            if (shiftTimeInterval != null)
            {
                shiftTimeIntervalList.Remove(shiftTimeInterval);
                // The left piece is kept only when it has length. A rest starting exactly at the
                // slice start leaves no empty slice.
                if (shiftTimeInterval.StartHour != shiftRestStartHour)
                {
                    var shiftTimeIntervalAdd = new ShiftTimeInterval()
                    {
                        ShiftTypeId = shift.ShiftTypeId,
                        ShiftId = shift.Id,
                        StartHour = shiftTimeInterval.StartHour,
                        EndHour = shiftRestStartHour,
                        IsOT = false,
                        TypeOfTime =TypeOfTime.Today

                    };
                    shiftTimeIntervalList.Add(shiftTimeIntervalAdd);
                }
                if (shiftTimeInterval.EndHour != shiftRestEndHour)
                {
                    var shiftTimeIntervalAdd = new ShiftTimeInterval()
                    {
                        ShiftTypeId = shift.ShiftTypeId,
                        ShiftId = shift.Id,
                        StartHour = shiftRestEndHour,
                        EndHour = shiftTimeInterval.EndHour,
                        IsOT = false,
                        TypeOfTime = TypeOfTime.Today
                    };
                    shiftTimeIntervalList.Add(shiftTimeIntervalAdd);
                }
            }
        }

        /// <summary>
        /// Works like DealShiftRests, except that the cut-out span is kept as an IsOT slice that
        /// carries the overtime's Description rather than being dropped.
        /// </summary>
        private void DealShiftOverTimes(DateTime baseStartTime, double shiftStartHour,Shift shift, ShiftOverTime shiftOverTime, List<ShiftTimeInterval> shiftTimeIntervalList)
        {
            DateTime shiftOverTimeStartTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, shiftOverTime.BeginTime.Hour, shiftOverTime.BeginTime.Minute, 0);
            double shiftOverStartHour = Math.Round((shiftOverTimeStartTime - baseStartTime).TotalHours, 5);
            DateTime shiftOverTimeEndTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, shiftOverTime.EndTime.Hour, shiftOverTime.EndTime.Minute, 0);
            double shiftOverEndHour = Math.Round((shiftOverTimeEndTime - baseStartTime).TotalHours, 5);
            if (shift.IsOverDay)
            {
                if (shiftOverStartHour < shiftStartHour)
                    shiftOverStartHour += 24;
                if (shiftOverEndHour < shiftStartHour)
                    shiftOverEndHour += 24;
            }
            // Overtime not contained in a single existing slice, for example one crossing a rest
            // gap, is ignored.
            var shiftTimeInterval = shiftTimeIntervalList.FirstOrDefault(p => p.StartHour <= shiftOverStartHour && p.EndHour >= shiftOverEndHour);
            if (shiftTimeInterval != null)
            {
                shiftTimeIntervalList.Remove(shiftTimeInterval);
                if (shiftTimeInterval.StartHour != shiftOverStartHour)
                {
                    var shiftTimeIntervalAdd = new ShiftTimeInterval()
                    {
                        ShiftTypeId = shift.ShiftTypeId,
                        ShiftId = shift.Id,
                        StartHour = shiftTimeInterval.StartHour,
                        EndHour = shiftOverStartHour,
                        IsOT = false,
                        TypeOfTime = TypeOfTime.Today

                    };
                    shiftTimeIntervalList.Add(shiftTimeIntervalAdd);
                }
                var shiftTimeIntervalOverAdd = new ShiftTimeInterval()
                {
                    ShiftTypeId = shift.ShiftTypeId,
                    ShiftId = shift.Id,
                    StartHour = shiftOverStartHour,
                    EndHour = shiftOverEndHour,
                    IsOT = true,
                    TypeOfTime = TypeOfTime.Today,
                    Description = shiftOverTime.Description

                };
                shiftTimeIntervalList.Add(shiftTimeIntervalOverAdd);
                // A right piece is added only when the overtime ends before the enclosing slice
                // does.
                if (shiftTimeInterval.EndHour != shiftOverEndHour)
                {
                    var shiftTimeIntervalAdd = new ShiftTimeInterval()
                    {
                        ShiftTypeId = shift.ShiftTypeId,
                        ShiftId = shift.Id,
                        StartHour = shiftOverEndHour,
                        EndHour = shiftTimeInterval.EndHour,
                        IsOT = false,
                        TypeOfTime = TypeOfTime.Today
                    };
                    shiftTimeIntervalList.Add(shiftTimeIntervalAdd);
                }
            }
        }

        /// <summary>
        /// Folds the continuous 0..48 hour scale back into single days. In the overnight example,
        /// [20,26] becomes [20,24] Today plus [0,2] LastDay, and [27,30] becomes [3,6] LastDay.
        /// </summary>
        private EntityList<ShiftTimeInterval> DealShiftIsOverDay(List<ShiftTimeInterval> shiftTimeIntervalList)
        {
            EntityList<ShiftTimeInterval> shiftTimeIntervalListAfterChange = new EntityList<ShiftTimeInterval>();
            foreach (var shiftTimeInterval in shiftTimeIntervalList)
            {
                // Only slices that truly cross hour 24 are split. A slice ending exactly at 24
                // stays whole as Today.
                if (shiftTimeInterval.StartHour < 24 && shiftTimeInterval.EndHour > 24)
                {
                    var shiftTimeIntervalToday = new ShiftTimeInterval()
                    {
                        ShiftTypeId = shiftTimeInterval.ShiftTypeId,
                        ShiftId = shiftTimeInterval.ShiftId,
                        StartHour = shiftTimeInterval.StartHour,
                        EndHour = 24,
                        IsOT = shiftTimeInterval.IsOT,
                        TypeOfTime = TypeOfTime.Today
                    };
                    shiftTimeIntervalListAfterChange.Add(shiftTimeIntervalToday);
                    // Only the fields set here carry over, so an OT slice crossing midnight loses
                    // its Description in both halves.
                    var shiftTimeIntervalLastDay = new ShiftTimeInterval()
                    {
                        ShiftTypeId = shiftTimeInterval.ShiftTypeId,
                        ShiftId = shiftTimeInterval.ShiftId,
                        StartHour = 0,
                        EndHour = shiftTimeInterval.EndHour - 24,
                        IsOT = shiftTimeIntervalToday.IsOT,
                        TypeOfTime = TypeOfTime.LastDay
                    };
                    shiftTimeIntervalListAfterChange.Add(shiftTimeIntervalLastDay);
                  
                }
                else
                {
                    // A slice entirely at or after 24 is changed in place and moved back a day
                    // rather than copied.
                    if (shiftTimeInterval.StartHour >= 24)
                    {
                        shiftTimeInterval.StartHour = shiftTimeInterval.StartHour - 24;
                        shiftTimeInterval.EndHour = shiftTimeInterval.EndHour - 24;
                        shiftTimeInterval.TypeOfTime = TypeOfTime.LastDay;
                    }
                    shiftTimeIntervalListAfterChange.Add(shiftTimeInterval);
                }
                
             }
            return shiftTimeIntervalListAfterChange;
        }

        /// <summary>
        /// Matching uses a list Contains on ShiftId, so an empty list gives no rows.
        /// </summary>
        public virtual EntityList<ShiftOverTime> GetShiftOverTimeList(List<double> shiftIds)
        {
            return this.Query<ShiftOverTime>().Where(x=> shiftIds.Contains(x.ShiftId)).ToList();
            
        }

        public virtual EntityList<ShiftOverTime> GetShiftOverTimeList(double shiftId, PagingInfo pagInfo, List<OrderInfo> sortInfo)
        {
            return this.Query<ShiftOverTime>().Where(x => x.ShiftId == shiftId).OrderBy(sortInfo).ToList(pagInfo);
        }

        /// <summary>
        /// Loads the slices of one shift type with optional sorting and paging. Generation calls it
        /// with nulls to fetch every old slice.
        /// </summary>
        public virtual EntityList<ShiftTimeInterval> GetShiftTimeIntervalList(double shiftTypeId, PagingInfo pagInfo, List<OrderInfo> sortInfos)
        {
            var query = this.Query<ShiftTimeInterval>().Where(x => x.ShiftTypeId == shiftTypeId);
            if (sortInfos != null && sortInfos.Count > 0)
            {
                foreach (var info in sortInfos)
                {
                    // Sort keys StartHourValue and EndHourValue are renamed to the entity's
                    // StartHour and EndHour. This changes the caller's OrderInfo objects in place.
                    if (info.Property == "StartHourValue")
                    {
                        info.Property = "StartHour";
                    }
                    if (info.Property == "EndHourValue")
                    {
                        info.Property = "EndHour";
                    }
                }
                query.OrderBy(sortInfos);
            }
            var result= query.ToList(pagInfo);
            return result;
        }

        /// <summary>
        /// The Shift reference is eager-loaded, so callers can read slice.Shift without a further
        /// query for each row.
        /// </summary>
        public virtual EntityList<ShiftTimeInterval> GetShiftTimeIntervalList(List<double> shiftIds)
        {
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(ShiftTimeInterval.ShiftProperty);
            return this.Query<ShiftTimeInterval>().Where(x=>shiftIds.Contains(x.ShiftId)).ToList(null, options);
        }

        /// <summary>
        /// Returns the slices of all shift types, with ShiftType and Shift eager-loaded.
        /// </summary>
        public virtual EntityList<ShiftTimeInterval> GetShiftTimeInterval()
        {
            EagerLoadOptions options = new EagerLoadOptions();
            options.LoadWith(ShiftTimeInterval.ShiftTypeProperty);
            options.LoadWith(ShiftTimeInterval.ShiftProperty);
            return this.Query<ShiftTimeInterval>().ToList(null, options);
        }
    }
}
