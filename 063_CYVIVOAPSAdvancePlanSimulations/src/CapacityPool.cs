/*
 * Builds and queries daily capacity for facilities, bucketed by process tech type, then factory,
 * then resource group (a missing GroupID is treated as 0), then date. Load must run first: it
 * creates the availability and group-set pools, fills the inherited DicDetails and DicFas, and
 * records which facilities belong to each group in DicGroupFas. Each day's capacity comes from one
 * of two sources: each facility's day calendar, or a group-level capacity set when the group has
 * one. Every detail is then scaled by an availability factor. The query methods then read that
 * nested dictionary to filter per-day details, count or step over working days, and total hours,
 * while CaculateOffsetDateTime hands off to the calendar pool through a representative facility.
 */
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Calendars;
using CYVIVO.APS.Common.Facilitys;
using CYVIVO.Domain.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
namespace CYVIVO.APS.AdvancePlan.Simulations
{
    public class CapacityPool : DataPool
    {
        public CapacityPool(CalendarPool calendarPool) : base(calendarPool)
        {
        }
        /// <summary>
        ///  取得產能可用池
        /// </summary>
        public CapacityAvailabilityPool AvailabilityPool { get; set; }

        public CapacityGroupSetPool CapacityGroupSetPool { get; set; }

        /// <summary>
        /// Resource group key to that group's facilities, filled during Load. If the same group key
        /// appears under more than one tech type or factory, the assignment in Load replaces the
        /// earlier list, so the last grouping seen is kept.
        /// </summary>
        private Dictionary<double, IEnumerable<Facility>> DicGroupFas { get; set; }


        public override void Load(DateTime from, DateTime to, IEnumerable<Facility> fas)
        {
            // Without a calendar pool Load returns before anything is built, so the pools and
            // dictionaries keep whatever values they had before.
            if (CalPool == null) { return; }
            base.Load(from, to, fas);
            DicGroupFas = new Dictionary<double, IEnumerable<Facility>>();
            AvailabilityPool = new CapacityAvailabilityPool();
            AvailabilityPool.Load(from, to);
            CapacityGroupSetPool = new CapacityGroupSetPool();
            // Facilities without a GroupID are passed as 0, matching the GetValueOrDefault key
            // used for the third level below, so ungrouped facilities share group 0.
            CapacityGroupSetPool.Load(from, to, fas.Select(x => !x.GroupID.HasValue ? 0 : x.GroupID.Value).ToList());

            // ToDictionary throws on duplicate facility IDs, so each facility ID must be unique in
            // the input.
            DicFas = fas.ToDictionary(x => x.ID);

            var fasGrouped = fas.GroupBy(x => x.ProcessTechTypeId);
            // 1st level grouping --> ResGroupTech
            DicDetails = new Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, List<PillarItemDetail>>>>>();
            foreach (var f in fasGrouped)
            {
                DicDetails[f.Key] = new Dictionary<double, Dictionary<double, Dictionary<DateTime, List<PillarItemDetail>>>>();
                var subGrouped = f.GroupBy(x => x.FactoryID);
                //2nd level grouping ---> Factory
                foreach (var k in subGrouped)
                {
                    DicDetails[f.Key][k.Key] = new Dictionary<double, Dictionary<DateTime, List<PillarItemDetail>>>();
                    var resGrouped = k.GroupBy(x => x.GroupID.GetValueOrDefault());
                    //3rd level grouping ---> ResourceGroupId
                    foreach (var q in resGrouped)
                    {
                        DicGroupFas[q.Key] = q.ToList();
                        DicDetails[f.Key][k.Key][q.Key] = new Dictionary<DateTime, List<PillarItemDetail>>();
                        // d starts at midnight and the bound is inclusive, so from at 15:00 on day
                        // 1 and to at 00:00 on day 3 yields keys for days 1, 2 and 3.
                        for (var d = from.Date; d <= to; d = d.AddDays(1))
                        {
                            // Every day in range gets a key even if its list stays empty, so a
                            // ContainsKey test on a loaded day succeeds for rest days too; only
                            // the list's contents show whether capacity exists.
                            if (!DicDetails[f.Key][k.Key][q.Key].ContainsKey(d)) { DicDetails[f.Key][k.Key][q.Key][d] = new List<PillarItemDetail>(); }

                            // Groups without a capacity set get per-facility details from
                            // calendars; groups with one get a single detail per day built from
                            // the set, with the first facility standing in for the group.
                            if (!CapacityGroupSetPool.IsGetForCapacityeSet(q.Key))
                            {
                                foreach (var r in q)
                                {
                                    var ap = CreateByDetail(d, r);
                                    DicDetails[f.Key][k.Key][q.Key][d].AddRange(ap);
                                }
                            }
                            else { DicDetails[f.Key][k.Key][q.Key][d].AddRange(CreateBySet(d, q.First())); }


                        }
                    }
                }
            }
        }




        public override List<PillarItemDetail> GetData(DateCycle cycle, double processTechTypeId, double factoryId, double? resGroupId)
        {
            return base.GetData(cycle, processTechTypeId, factoryId, resGroupId);
        }

        /// <summary>
        /// 取出產能池的資料
        /// </summary>
        public List<CapacityDetail> GetData(DateTime from, DateTime to, double processTechTypeId, double factoryId, double? groupId)
        {
            // The cast expects every stored item to be a CapacityDetail, which holds for the items
            // Load creates.
            var d = base.GetData(from, to, processTechTypeId, factoryId, groupId);
            return d.Cast<CapacityDetail>().ToList();
        }

        /// <summary>
        /// 取出產能池的資料，以字典形式返回結果
        /// </summary>
        /// <param name="from">開始日期</param>
        /// <param name="to">結束日期</param>
        /// <param name="processTechTypeId">製程資源</param>
        /// <param name="factoryId">廠區ID</param>
        /// <param name="groupId">資源群組</param>
        /// <param name="inCapacityOutMade">可外製</param>
        /// <param name="inCapacityOT">可加班</param>
        /// <returns>字典類型結果</returns>
        public Dictionary<DateTime, List<CapacityDetail>> GetDicDataByDictionary(DateTime from, DateTime to, double processTechTypeId, double factoryId, double? groupId, bool inCapacityOutMade = true, bool inCapacityOT = true)
        {
            // Open-ended bounds are replaced by a window of one year either side of the current
            // time; with DateTime.MaxValue the day loop below could never end before AddDays
            // overflowed.
            if (to == DateTime.MaxValue)
            {
                to = DateTime.Now.AddYears(1);
            }

            if (from == DateTime.MinValue)
            {
                from = DateTime.Now.AddYears(-1);
            }
            Dictionary<DateTime, List<CapacityDetail>> dic = new Dictionary<DateTime, List<CapacityDetail>>();
            // An unknown tech type, factory or group returns an empty dictionary; a null groupId
            // looks up group 0.
            if (!DicDetails.ContainsKey(processTechTypeId)
                || !DicDetails[processTechTypeId].ContainsKey(factoryId)
                || !DicDetails[processTechTypeId][factoryId].ContainsKey(groupId.GetValueOrDefault()))
            {
                return dic;
            }

            for (var d = from.Date; d <= to; d = d.AddDays(1))
            {

                // Days outside the loaded range are skipped rather than added with empty lists.
                if (!DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(d))
                {
                    continue;
                }

                var detailsOriginal = DicDetails[processTechTypeId][factoryId][groupId.GetValueOrDefault()][d].Cast<CapacityDetail>().ToList();
                // Days with no details at all, such as rest days, are left out of the result,
                // whereas a day whose details are all removed by the flags below is still added
                // with an empty list.
                if (detailsOriginal.IsNullOrEmpty())
                {
                    continue;
                }

                var capacityDetails = new List<CapacityDetail>();
                foreach (var detail in detailsOriginal)
                {
                    if (!inCapacityOutMade && detail.DetailType == PillarItemType.OutCapacity)
                    { continue; }

                    if (!inCapacityOT && detail.DetailType == PillarItemType.OT)
                    { continue; }
                    capacityDetails.Add(detail);
                }
                dic.Add(d, capacityDetails);
            }

            return dic;
        }

        /// <summary>
        /// 取區間的工作天數
        /// </summary>
        public int GetRangeWorkDays(DateTime from, DateTime to, double techTypeId, double factoryId, double? groupId)
        {
            // Items come back only for days that have capacity, and grouping by Date collapses
            // duplicates: one day with normal and OT details from two facilities gives four items
            // but counts as one working day.
            var pill = this.GetData(new DateCycle(from, to, DateCycleType.Day), techTypeId, factoryId, groupId);
            var days = pill.GroupBy(x => x.Date);//用時間分組會找到重複资料
            var count = days.Count();
            return count;
        }


        /// <summary>
        /// 計算基於指定日期，并前進或后退指定的偏移量后得到的工作日日期
        /// </summary>
        /// <param name="from">基础日期</param>
        /// <param name="offset">偏移量</param>
        /// <param name="techTypeId">技术类型ID</param>
        /// <param name="factoryId">工厂ID</param>
        /// <param name="groupId">資源群組ID</param>
        /// <returns>計算后的工作日日期</returns>
        public DateTime CaculateOffsetDate(DateTime from, int offset, double techTypeId, double factoryId, double? groupId)
        {
            var date = from.Date;

            // A zero offset returns from's date without checking whether it is a working day.
            if (offset == 0) return date;

            int offsetSymbol = offset > 0 ? 1 : -1;

            while (true)
            {
                // The step happens before the check, so from's own day never counts: with offset 2
                // and capacity on the next two days, day+1 lowers offset to 1, day+2 lowers it to
                // 0 and day+2 is returned.
                date = date.AddDays(offsetSymbol);
                var pill = this.GetData(new DateCycle(date, date, DateCycleType.Day), techTypeId, factoryId, groupId);
                if (pill.Count != 0)
                {
                    // 当匹配天数够时，退出
                    if ((offset -= offsetSymbol) == 0) { break; }
                }

                // The search stops at the calendar pool's edge and returns that date even if not
                // enough days were found; the edge check ignores direction, so a start at or
                // beyond either edge stops after one step.
                if (date <= CalPool.From || date >= CalPool.To)
                {
                    break;
                }
            }

            return date;
        }

        public DateTime CaculateOffsetDateHour(DateTime from, int offset, double techTypeId, double factoryId, double? groupId)
        {
            var date = from.Date;

            // The zero-offset result is midnight of from, while any other offset keeps from's time
            // of day shifted by the hours.
            if (offset == 0) return date;

            int offsetSymbol = offset > 0 ? 1 : -1;
            // The hours are added to the full from value, not its date. The loop then moves by
            // whole days until a day with capacity is found or the edge of the calendar pool is
            // reached in the direction searched.
            DateTime curDate = from.AddHours(offset);
            while (true)
            {
                // Only the calendar day of curDate is tested, so with from at 10:00 and offset 20,
                // 06:00 the next day is returned if that day has capacity, otherwise 06:00 on the
                // following day is tried.
                var pill = this.GetData(new DateCycle(curDate.Date, curDate.Date, DateCycleType.Day), techTypeId, factoryId, groupId);
                if (pill.Count != 0)
                {
                    break;
                }
                // Unlike CaculateOffsetDate, this edge check only looks at the edge in the
                // direction being searched.
                if ((offsetSymbol > 0 && curDate >= CalPool.To) || (offsetSymbol < 0 && curDate <= CalPool.From))
                {
                    break;
                }
                curDate = curDate.AddDays(offsetSymbol);
            }

            return curDate;
        }

        /// <summary>
        /// 從from日期開始計算天數得出偏移的工作日日期
        /// </summary>
        /// <param name="from">開始日期</param>
        /// <param name="offset">偏移天數</param>
        /// <param name="techTypeId">技術類別</param>
        /// <param name="factoryId">工廠</param>
        /// <param name="groupId">群組</param>
        /// <returns></returns>
        public DateTime CaculateOffsetWorkingDay(DateTime from, int offset, double techTypeId, double factoryId, double? groupId)
        {
            var date = from.Date;

            if (offset == 0) return date;

            int offsetSymbol = offset > 0 ? 1 : -1;
            while (true)
            {
                // This tests only for a dictionary key, not for capacity; since Load adds a key
                // for every day in range, each calendar day inside the loaded range counts, and an
                // unknown group never counts, so the loop runs to the pool edge.
                date = date.AddDays(offsetSymbol);
                // 检查是否存在特定的日期条件
                if (DicDetails.ContainsKey(techTypeId) &&
                    DicDetails[techTypeId].ContainsKey(factoryId) &&
                    DicDetails[techTypeId][factoryId].ContainsKey(groupId.GetValueOrDefault()) &&
                    DicDetails[techTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(date))
                {
                    // 当匹配天数够时，退出
                    if ((offset -= offsetSymbol) == 0) { break; }
                }

                if (date <= CalPool.From || date >= CalPool.To)
                {
                    break;
                }
            }

            return date;
        }
        /// <summary>
        /// 從from日期開始計算時數得出偏移的產能日期
        /// </summary>
        /// <param name="from">開始日期</param>
        /// <param name="offsetHrs">偏移時數</param>
        /// <param name="groupId">群組</param>
        /// <param name="isCalcuStart">是否計算越期，True則是計算越期。False則是延期</param>
        /// <returns></returns>
        public DateTime CaculateOffsetDateTime(DateTime from, double offsetHrs, double groupId, bool isCalcuStart = true)
        {
            // Hours are rounded to one decimal first, for example 2.46 becomes 2.5.
            offsetHrs = Math.Round(offsetHrs, 1);
            // A group that was not loaded throws ValidationException; facilities without a GroupID
            // are found under group 0.
            if (!DicGroupFas.ContainsKey(groupId)) throw new ValidationException($"Not found the group!");
            // The first facility's calendar stands in for the whole group when the pool computes
            // the shifted time.
            var f = DicGroupFas[groupId].First();
            var date = CalPool.CalculateOffsetDateTime(f.ID, from, offsetHrs, isCalcuStart);

            return date;
        }

        /// <summary>
        /// 計算基於指定日期，并前進或后退指定的偏移量后得到的工作日日期
        /// </summary>
        /// <param name="from">基础日期</param>
        /// <param name="offset">偏移量</param>
        /// <param name="techTypeId">技术类型ID</param>
        /// <param name="factoryId">工厂ID</param>
        /// <param name="groupId">資源群組ID</param>
        /// <returns>計算后的工作日日期</returns>
        public DateTime CaculateOffsetWorkingDayToday(DateTime from, int offset, double techTypeId, double factoryId, double? groupId)
        {
            var date = from.Date;

            if (offset == 0) return date;

            // Unlike CaculateOffsetWorkingDay, from's own date is checked before the first step,
            // so it counts: offset 1 returns from's date itself when that day is loaded, and
            // offset 2 returns the next loaded day.
            int offsetSymbol = offset > 0 ? 1 : -1;

            while (true)
            {
                // 检查是否存在特定的日期条件
                if (DicDetails.ContainsKey(techTypeId) &&
                    DicDetails[techTypeId].ContainsKey(factoryId) &&
                    DicDetails[techTypeId][factoryId].ContainsKey(groupId.GetValueOrDefault()) &&
                    DicDetails[techTypeId][factoryId][groupId.GetValueOrDefault()].ContainsKey(date))
                {
                    // 当匹配天数够时，退出
                    if ((offset -= offsetSymbol) == 0) { break; }
                }

                if (date <= CalPool.From || date >= CalPool.To)
                {
                    break;
                }

                date = date.AddDays(offsetSymbol);
            }

            return date;
        }

        private List<CapacityDetail> CreateByDetail(DateTime date, Facility fa)
        {
            var cals = CalPool.GetDayCalendar(fa.ID, date.Date, false);

            // Only the first calendar entry's IsRest is checked; a day with no entries or a rest
            // first entry yields no capacity.
            if (cals.Count <= 0 || cals.First().IsRest) return new List<CapacityDetail>();
            var cds = new List<CapacityDetail>();
            // Entries split into OT and non-OT buckets, giving at most two details per facility
            // per day: 8 normal hours, 2 OT hours and WorkQty 3 give values 24 and 6.
            var otGrouped = cals.GroupBy(x => x.IsOT);

            foreach (var j in otGrouped)
            {
                var cd = new CapacityDetail
                {
                    Date = date,
                    FactoryID = fa.FactoryID,
                    ResourceGroupID = fa.GroupID ?? -1,
                    DetailType = fa.IsOutMade ? PillarItemType.OutCapacity : j.First().IsOT ? PillarItemType.OT : PillarItemType.Normal,
                    Facility = fa,
                    ProcessTechTypeID = fa.ProcessTechTypeId,
                    Value = j.Sum(x => x.WorkHour) * fa.WorkQty
                };

                // Value keeps the raw hours; AvailabilityResult holds the hours scaled by the
                // availability factor, for example 24 × 0.9 = 21.6.
                cd.Availability = AvailabilityPool.GetAvailabilityValue(date, fa.ProcessTechTypeId, fa.FactoryID, fa.GroupID);
                cd.AvailabilityResult = cd.Value * cd.Availability;

                cds.Add(cd);
            }
            return cds;
        }

        /// <summary>
        /// 根据资源集合创建产能详情列表
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="fa">设备信息</param>
        /// <returns>计算后的产能详情列表</returns>
        private List<CapacityDetail> CreateBySet(DateTime date, Facility fa)
        {

            // The set supplies one hours figure per group and day, so each group gets exactly one
            // Normal detail per day with no rest-day check of its own.
            var hours = this.CapacityGroupSetPool.GetGroupDataCapacity(fa.GroupID, date);
            var cds = new List<CapacityDetail>();

            var cd = new CapacityDetail
            {
                Date = date,
                FactoryID = fa.FactoryID,
                ResourceGroupID = fa.GroupID ?? -1,
                DetailType = PillarItemType.Normal,
                Facility = fa,
                ProcessTechTypeID = fa.ProcessTechTypeId,
                Value = hours
            };

            cd.Availability = AvailabilityPool.GetAvailabilityValue(date, fa.ProcessTechTypeId, fa.FactoryID, fa.GroupID);
            cd.AvailabilityResult = cd.Value * cd.Availability;

            cds.Add(cd);

            return cds;
        }

        /// <summary>
        /// Sums raw Value, not AvailabilityResult, across every group. Keys are midnight dates, so
        /// an endTime at midnight includes that day, while a startTime later than midnight excludes
        /// its own day.
        /// </summary>
        public virtual double GetCapacityHours(DateTime startTime, DateTime endTime)
        {
            double result = 0;

            foreach (var processTechTypeByFaId in DicDetails)
            {
                foreach (var allResByFaId in processTechTypeByFaId.Value)
                {
                    foreach (var resByFaId in allResByFaId.Value)
                    {
                        foreach (var data in resByFaId.Value)
                        {
                            if (startTime <= data.Key && data.Key <= endTime)
                            {
                                result += data.Value.Sum(p => p.Value);
                            }
                        }
                    }
                }
            }

            return result;
        }


        #region 用於上下限的產能計算

        /// <summary>
        /// 實體機台產能
        /// </summary>
        /// <returns>map_ProcessTechTypeId_map_FactoryID_map_ResourceGroupID_map_Date_ResourceValue</returns>
        public virtual Dictionary<double, Dictionary<double, Dictionary<double, Dictionary<DateTime, double>>>> GetCapacityHours()
        {
            // Same raw totals kept per key path; a day with an empty list sums to 0.
            return DicDetails.ToDictionary(
                k1 => k1.Key
                , k1 => k1.Value.ToDictionary(
                    k2 => k2.Key
                    , k2 => k2.Value.ToDictionary(
                        k3 => k3.Key
                        , k3 => k3.Value.ToDictionary(
                            k4 => k4.Key
                            , k4 => k4.Value.Sum(k5 => k5.Value)))));
        }

        /// <summary>
        /// Totals per resource group and date, merged across tech types and factories that share a
        /// group key. Every loaded date on or after startDate gets an entry, 0 when the day has no
        /// details.
        /// </summary>
        public Dictionary<double, Dictionary<DateTime, double>> GetResDateCapacity(DateTime startDate)
        {
            var dicTechFac = new Dictionary<double, Dictionary<DateTime, double>>();
            Dictionary<DateTime, double> dicDtEqCat;
            foreach (var item in DicDetails.Values)
            {
                foreach (var item33 in item.Values)
                {
                    foreach (var itm33 in item33)
                    {
                        if (!dicTechFac.TryGetValue(itm33.Key, out dicDtEqCat))
                        {
                            dicDtEqCat = new Dictionary<DateTime, double>();
                            dicTechFac.Add(itm33.Key, dicDtEqCat);
                        }
                        foreach (var lil in itm33.Value)
                        {
                            if (lil.Key < startDate)
                            { continue; }

                            if (!dicDtEqCat.ContainsKey(lil.Key))
                            {
                                dicDtEqCat.Add(lil.Key, 0d);
                            }

                            if (lil.Value.Any())
                            {
                                dicDtEqCat[lil.Key] += lil.Value.Sum(p => p.Value);
                            }

                        }
                    }
                }
            }

            return dicTechFac;
        }
        #endregion
    }
}
