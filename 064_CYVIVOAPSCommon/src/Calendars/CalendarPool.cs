/*
 * Holds per-resource working calendars for a scheduling horizon and answers time questions against
 * them: which work intervals a resource has on a day, how many hours it works, and which moment
 * lies a given number of working hours or days away. SimpleLoad (or Load) must run first. It fills
 * the resource-to-scheme map, holidays, shift intervals by shift type and per-resource special
 * times, all fetched through AppRuntime.Service controllers. GetDayCalendar resolves a day from
 * those tables and caches the result, and GetDayDuration caches the day's total; the offset,
 * remaining-hours and actual start/end methods are built on those two. Special times can be added
 * or removed in memory; each change clears the cached day and the next day, and GetChanged,
 * HasChanged and ResetState report and settle the pending edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.ShiftTypes;
using CYVIVO.Resources.CalendarSchemes;
using CYVIVO.Resources.Holidays;
using CYVIVO.Resources.WipResources;
using CYVIVO.Domain;
using CYVIVO.APS.Common.SpecialTimes;

namespace CYVIVO.APS.Common.Calendars
{
	///描述: 日历池
	public class CalendarPool
	{
		/// <summary>
		/// 构造
		/// </summary>
		/// <param name="from">开始日期</param>
		/// <param name="to">结截止日期</param>
		public CalendarPool(DateTime from, DateTime to)
		{
			// Only the scheme map, resource map and the two per-day caches are created here.
			// Holidays, special times and shift intervals stay null until SimpleLoad runs, so
			// calendar queries need a load first.
			this.From = from;
			this.To = to;
			DicAllCalScheme = new Dictionary<double, CalendarScheme>();
			DicResCalendar = new Dictionary<double, double>();
			DicDayDuration = new Dictionary<double, Dictionary<DateTime, double>>();
			DicDayCalendar = new Dictionary<double, Dictionary<DateTime, List<DayCalendar>>>();
		}

		/// <summary>
		/// 开始日期
		/// </summary>
		public DateTime From { get; set; }
		/// <summary>
		/// 截止日期
		/// </summary>
		public DateTime To { get; set; }
		/// <summary>
		/// 资源工作日历
		/// </summary>
		Dictionary<double, CalendarScheme> DicAllCalScheme { get; set; }
		/// <summary>
		/// 假期
		/// </summary>
		List<HolidayInfo> LstHoliday { get; set; }
		/// <summary>
		/// 特别日期
		/// </summary>
		Dictionary<double, Dictionary<DateTime, List<SpecialTime>>> DicSpecialTime { get; set; }
		/// <summary>
		/// 班次日历
		/// </summary>
		Dictionary<double, List<DayCalendar>> DicShiftDayCalendar { get; set; }
		/// <summary>
		/// 资源对应的规则
		/// </summary>
		Dictionary<double, double> DicResCalendar { get; set; }
		/// <summary>
		/// 资源每天的工作时长
		/// </summary>
		Dictionary<double, Dictionary<DateTime, double>> DicDayDuration { get; set; }
		/// <summary>
		/// 资源对应的日历
		/// </summary>
		Dictionary<double, Dictionary<DateTime, List<DayCalendar>>> DicDayCalendar { get; set; }

		public bool HasChanged
		{
			get
			{
				// A date whose list is empty marks a removed special-time setting, and any entry
				// that is not clean marks an added one; either counts as a pending change.
				return DicSpecialTime.Any(p => p.Value.Any(q => q.Value.Count == 0
					|| q.Value.Any(z => z.PersistenceStatus != PersistenceStatus.clean)));
			}
		}
		/// <summary>
		/// 载入
		/// </summary>	
		public void Load()
		{
			SimpleLoad();
		}

		/// <summary>
		/// 按条件载入数据
		/// </summary>
		/// <param name="resIds">资源</param>
		public void SimpleLoad(List<double> resIds = null)
		{

			// Special times are rebuilt from scratch, dropping in-memory edits. The per-day caches
			// DicDayCalendar and DicDayDuration are not cleared here, so days cached before a
			// reload keep their earlier result.
			DicSpecialTime = new Dictionary<double, Dictionary<DateTime, List<SpecialTime>>>();
			var lstResSchemes = AppRuntime.Service.Resolve<WipResourceController>().GetResourceSchemeInfos(resIds); //取相关资源
			this.DicResCalendar = new Dictionary<double, double>();
			// Maps each resource id to its calendar scheme id; a later row for the same resource
			// overwrites an earlier one.
			lstResSchemes.ForEach(x => DicResCalendar[x.ResourceId] = x.SchemeId);

			LstHoliday = AppRuntime.Service.Resolve<HolidayController>().GetHolidayInfos(this.From, this.To);
			List<double> lstAllCalScId = null;
			// When resIds is given, only the schemes those resources use are requested; otherwise
			// null is passed.
			if (resIds != null) lstAllCalScId = DicResCalendar.Values.ToList();
			//取资源日历
			this.DicAllCalScheme = AppRuntime.Service.Resolve<CalendarSchemeController>().GetCurrCalendarScheme(lstAllCalScId).ToDictionary(x => x.Id);
			// Prefers a default scheme among those already loaded before asking the controller for
			// one.
			CalendarScheme dfCirSc = this.DicAllCalScheme.Values.FirstOrDefault(x => x.IsDefault == YesNo.Yes);

			if (dfCirSc == null)
			{
				dfCirSc = AppRuntime.Service.Resolve<CalendarSchemeController>().GetDefaultCalendarScheme();
				// With no default scheme the load goes on, so DicShiftDayCalendar is still built
				// for later day lookups.
				if (dfCirSc != null) this.DicAllCalScheme[dfCirSc.Id] = dfCirSc;
			}
			// Key -1 stands for the default scheme. Other resources with no scheme row get an
			// empty day from GetDayCalendarList and do not fall back to this entry.
			if (dfCirSc != null) DicResCalendar[-1] = dfCirSc.Id;
			//班次时间
			var lstShiftTime = AppRuntime.Service.Resolve<ShiftTypes.ShiftTypeExController>().GetShiftTimeInterval();

			// Each shift type's intervals are sorted by day and start hour, so later filters keep
			// them in time order.
			var lstShift = lstShiftTime.GroupBy(x => x.ShiftTypeId);
			DicShiftDayCalendar = new Dictionary<double, List<DayCalendar>>();
			foreach (var g in lstShift)
			{
				List<DayCalendar> thisShiftDayCalendar = new List<DayCalendar>();
				foreach (var w in g)
				{
					thisShiftDayCalendar.Add(new DayCalendar(w.CreateDate, w.StartHour, w.EndHour, w.IsOT, w.TypeOfTime));
				}
				thisShiftDayCalendar.Sort(DayCalendar.CompareByDayAndStartHour);
				DicShiftDayCalendar[g.Key] = thisShiftDayCalendar;
			}

			//取相关时间
			var lstAllSpecialTime = AppRuntime.Service.Resolve<SpecialTimeController>().GetSpecialTime(this.From, this.To);
			var lstResGroup = lstAllSpecialTime.GroupBy(x => x.WipResourceId);

			foreach (var item in lstResGroup)
			{
				// Special times are indexed by resource, then by SpecialDate, with each day's list
				// ordered by StartHour. GetDayCalendarList and IsSpecialRest only read the first
				// entry's IsReset flag.
				var lstGroup = item.GroupBy(x => x.SpecialDate);
				Dictionary<DateTime, List<SpecialTime>> dSp = new Dictionary<DateTime, List<SpecialTime>>();
				foreach (var x in lstGroup)
				{
					List<SpecialTime> tem = x.OrderBy(q => q.StartHour).ToList();
					dSp[x.Key] = tem;
				}
				DicSpecialTime[item.Key] = dSp;
			}
		}
		/// <summary>
		/// 获取忙闲时段
		/// 如果资源除工作时间外设定了特殊的时间段非工作时间，那么优先采用资源的特殊时间
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		public List<DayCalendar> GetDayCalendar(double resId, DateTime date, bool isFilterSpec = false)
		{
			// The time part is dropped so every moment of a day shares one cache entry.
			date = date.Date;
			List<DayCalendar> res = null;
			// With isFilterSpec the day is recomputed ignoring special times and is never cached.
			// Otherwise the result, special times included, is cached per resource and date.
			if (isFilterSpec)
			{
				res = GetDayCalendarList(resId, date, isFilterSpec);
			}
			else
			{
				//获取缓存的数据
				Dictionary<DateTime, List<DayCalendar>> dicRes = null;
				List<DayCalendar> day = null;
				bool hasRes, hasDay = false;
				hasRes = DicDayCalendar.TryGetValue(resId, out dicRes);
				if (hasRes) hasDay = dicRes.TryGetValue(date, out day);
				else DicDayCalendar[resId] = new Dictionary<DateTime, List<DayCalendar>>();
				if (hasDay)
				{
					res = day;
					// A cached list is returned as the same list object, with each entry's Day
					// stamped again to the requested date.
					res.ForEach(p => p.Day = date);
				}
				else
				{
					DicDayCalendar[resId][date] = GetDayCalendarList(resId, date, isFilterSpec);
					res = DicDayCalendar[resId][date];
				}
			}
			return res;
		}

		private List<DayCalendar> GetDayCalendarList(double resId, DateTime date, bool isFilterSpec = false)
		{
			date = date.Date;
			// A resource with no scheme link, or linked to a scheme that was not loaded, has no
			// working time. Only resource id -1 reaches the default scheme.
			if (!DicResCalendar.ContainsKey(resId) || !DicAllCalScheme.ContainsKey(DicResCalendar[resId]))
				return new List<DayCalendar>();

			if (!isFilterSpec)
			{
				// Special times replace the scheme for that day: a reset first entry makes the
				// whole day off, otherwise exactly the listed intervals apply. An empty list (a
				// removed setting) falls through to the scheme.
				if (DicSpecialTime.ContainsKey(resId) && DicSpecialTime[resId].ContainsKey(date))
				{
					var lstSp = DicSpecialTime[resId][date];

					if (lstSp.Count > 0)
					{
						if (lstSp[0].IsReset) return new List<DayCalendar>(); //有重置特别时段时，返回空
						List<DayCalendar> dayC = new List<DayCalendar>();
						foreach (var item in lstSp)
						{
							dayC.Add(new DayCalendar(date, item.StartHour, item.EndHour, item.IsOT, item.TypeOfTime, item.IsReset, item.Description));
						}
						return dayC;
					}
				}
			}

			var sc = DicAllCalScheme[DicResCalendar[resId]];
			DateTime lastDay = date.AddDays(-1);

			// On a holiday only the tail carried over from yesterday's shift is kept: its LastDay
			// intervals. This applies only when yesterday had a known shift and was neither a
			// holiday nor a reset special day.
			if (IsHoliday(date))
			{
				var fatherSpTypeID = GetShiftTypeId(sc, lastDay);
				if (fatherSpTypeID == -1 ||
					!DicShiftDayCalendar.ContainsKey(fatherSpTypeID) || IsHoliday(lastDay) || IsSpecialRest(resId, lastDay))
					return new List<DayCalendar>();
				else
				{
					var tDay = DicShiftDayCalendar[fatherSpTypeID].Where(p => p.TypeOfTime == TypeOfTime.LastDay).OrderBy(p => p.StartHour).ToList();
					tDay.ForEach(x => x.Day = date);
					return tDay;
				}
			}

			var shiftTypeID = GetShiftTypeId(sc, date);
			if (shiftTypeID == -1)//不用主动处理 前一天的所以转夜班
			{
				// A weekday without a shift follows the same rule as a holiday.
				var fatherSpTypeID = GetShiftTypeId(sc, lastDay);
				if (fatherSpTypeID == -1 ||
					!DicShiftDayCalendar.ContainsKey(fatherSpTypeID) || IsHoliday(lastDay) || IsSpecialRest(resId, lastDay))
					return new List<DayCalendar>();
				else
				{
					var tDay = DicShiftDayCalendar[fatherSpTypeID].Where(p => p.TypeOfTime == TypeOfTime.LastDay).OrderBy(p => p.StartHour).ToList();
					tDay.ForEach(x => x.Day = date);
					return tDay;
				}
			}
			else if (DicShiftDayCalendar.ContainsKey(shiftTypeID))
			{
				// ToList gives a separate list, so the filtering and sort below leave the list in
				// DicShiftDayCalendar untouched.
				var lstShiftD = DicShiftDayCalendar[shiftTypeID].ToList();
				var fatherSpTypeID = GetShiftTypeId(sc, lastDay);     //前一天无班次或有假时，那么转夜班外的其他班次
				if (fatherSpTypeID == -1 || IsHoliday(lastDay) || IsSpecialRest(resId, lastDay))      //IsSpecialRest 只考虑资源重设的特殊时间
				{
					// LastDay intervals belong to a shift that started yesterday, so they are
					// dropped when yesterday had nothing to carry over.
					lstShiftD = lstShiftD.Where(p => p.TypeOfTime != TypeOfTime.LastDay).ToList();
				}
				lstShiftD.ForEach(x => x.Day = date);
				return lstShiftD.OrderBy(p=>p.StartHour).ToList();
			}
			// A shift type id with no intervals in the shift table gives an empty day.
			return new List<DayCalendar>();
		}

		/// <summary>
		/// True only when the date's first special entry is a reset; ordinary special intervals do
		/// not count as rest. The date must match the stored midnight key.
		/// </summary>
		private bool IsSpecialRest(double resId, DateTime date)
		{
			//资源重设特殊时间
			if (DicSpecialTime.ContainsKey(resId) && DicSpecialTime[resId].ContainsKey(date))
			{
				List<SpecialTime> sts = DicSpecialTime[resId][date];
				if (sts.Any() && sts[0].IsReset)
					return true;
			}
			return false;
		}

		private double GetShiftTypeId(CalendarScheme sc, DateTime date)
		{
			// Takes the newest week row whose ActiveDate is on or before date and reads only that
			// row. If that row's flag for the weekday is off, the result is -1 even when an older
			// row covers that weekday. Example: a row active from day 10 for Mon–Fri plus an older
			// row for every day give -1 for a Saturday after day 10. Dates before every ActiveDate
			// also give -1.
			var lstSheme = sc.SchemeWeeks.OrderByDescending(x => x.ActiveDate).ToList();

			double res = -1;
			foreach (var item in lstSheme)
			{
				if (date >= item.ActiveDate)
				{
					switch (date.DayOfWeek)
					{
						case DayOfWeek.Sunday:
							if (item.Sun) res = item.ShiftTypeId;
							break;
						case DayOfWeek.Monday:
							if (item.Mon) res = item.ShiftTypeId;
							break;
						case DayOfWeek.Tuesday:
							if (item.Tue) res = item.ShiftTypeId;
							break;
						case DayOfWeek.Wednesday:
							if (item.Wed) res = item.ShiftTypeId;
							break;
						case DayOfWeek.Thursday:
							if (item.Thu) res = item.ShiftTypeId;
							break;
						case DayOfWeek.Friday:
							if (item.Fri) res = item.ShiftTypeId;
							break;
						case DayOfWeek.Saturday:
							if (item.Sat) res = item.ShiftTypeId;
							break;
					}
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// 获取给定日期上的班次
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		public List<DayCalendar> FindDayCalendar(double resId, DateTime date)
		{
			//资源重设特殊时间
			if (DicSpecialTime.ContainsKey(resId) && DicSpecialTime[resId].ContainsKey(date) && DicSpecialTime[resId][date].Count > 0)
				return DicSpecialTime[resId][date].Select(p => new DayCalendar(date, p.StartHour, p.EndHour, p.IsOT, p.TypeOfTime, p.IsReset, p.Description)).ToList();
			else
			{
				// Special-time days are returned as built from the settings, reset entries
				// included, and the date is matched without stripping its time. Other days walk
				// back one day at a time until a day has intervals. The walk makes at least one
				// attempt and stops once the date reaches ten days before today, so the result can
				// come from an earlier day.
				DateTime txtDate = date;
				List<DayCalendar> List;
				do
				{
					List = GetDayCalendar(resId, txtDate, false);
					txtDate = txtDate.AddDays(-1);
				} while (List.Count == 0 && txtDate > DateTime.Today.AddDays(-10));
				return List;
			}
		}
		/// <summary>
		/// 当天工作时长
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		public double GetDayDuration(double resId, DateTime date, bool isFilterSpec = false)
		{
			// Totals are cached per resource and date only, so the isFilterSpec value of the first
			// call for a day decides the cached number.
			date = date.Date;
			double res = 0;
			try
			{
				bool hasRes, hasDay;
				Dictionary<DateTime, double> dicRes;
				hasRes = DicDayDuration.TryGetValue(resId, out dicRes);
				if (hasRes)
				{
					double day;
					hasDay = dicRes.TryGetValue(date, out day);
					if (hasDay)
					{
						return day;
					}
				}
				var lstCalendar = GetDayCalendar(resId, date, isFilterSpec);
				// An empty day counts as zero hours, and so does a day whose first interval is a
				// rest entry.
				if (lstCalendar.Count == 0 || lstCalendar.First().IsRest)
					res = 0;
				else res = lstCalendar.Sum(x => x.WorkHour);

				if (!DicDayDuration.ContainsKey(resId))
					DicDayDuration[resId] = new Dictionary<DateTime, double>();
				if (!DicDayDuration[resId].ContainsKey(date))
					DicDayDuration[resId][date] = res;
			}
			catch (Exception ex)
			{
				// The message is written to the console and the exception is rethrown unchanged.
				Console.WriteLine(ex.Message);
				throw;
			}
			return res;
		}
		/// <summary>
		/// 清除当天工作时长缓存
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		public void ClearDayDuration(double resId, DateTime date)
		{
			// Drops both the cached total and the cached interval list, so the next query
			// recomputes from the current special times. The date is used as given and must be a
			// midnight value to hit the stored keys.
			Dictionary<DateTime, double> dicRes;
			var x = DicDayDuration.TryGetValue(resId, out dicRes);
			if (x)
			{
				dicRes.Remove(date);
			}
			Dictionary<DateTime, List<DayCalendar>> dayList = null;
			if (DicDayCalendar.TryGetValue(resId, out dayList))
			{
				dayList.Remove(date);
			}
		}

		/// <summary>
		/// 是否是假期
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public bool IsHoliday(DateTime date)
		{
			// Both ends are inclusive, and the comparison uses the full DateTime values.
			return LstHoliday.Any(x => date >= x.BeginDate && date <= x.EndDate);
		}

		public HolidayInfo GetHoliday(DateTime date)
		{
			// Returns the first matching holiday, or null when none covers the date.
			HolidayInfo res = LstHoliday.FirstOrDefault(x => date >= x.BeginDate && date <= x.EndDate);
			return res;
		}

		/// <summary>
		///根据System.DayOfWeek获得dayOfWeek
		/// </summary>
		/// <param name="dayOfWeek"></param>
		/// <returns></returns>
		public static string GetDayOfWeekName(System.DayOfWeek dayOfWeek)
		{
			// Day names go through L10N for display; any value outside the seven weekdays gives an
			// empty string.
			switch (dayOfWeek)
			{
				case System.DayOfWeek.Monday:
					return "星期一".L10N();
				case System.DayOfWeek.Tuesday:
					return "星期二".L10N();
				case System.DayOfWeek.Wednesday:
					return "星期三".L10N();
				case System.DayOfWeek.Thursday:
					return "星期四".L10N();
				case System.DayOfWeek.Friday:
					return "星期五".L10N();
				case System.DayOfWeek.Saturday:
					return "星期六".L10N();
				case System.DayOfWeek.Sunday:
					return "星期天".L10N();
				default:
					return string.Empty;
			}
		}
		/// <summary>
		/// 获取时间段（所占天数）内每天的开工时间
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <returns></returns>
		public Dictionary<DateTime, double> GetDailyDuration(double resId, DateTime from, DateTime to)
		{
			// Keys run from from.Date to to.Date. The first day gets the hours left after from,
			// the last day the hours from midnight to to, and days between get their full total.
			// Example: from day 1 14:00 to day 3 10:00 with shifts 8–12 and 13–17 gives 3, 8 and 2
			// hours. When from.Date is later than to.Date the loop never runs and the result is
			// empty.
			var res = new Dictionary<DateTime, double>();
			for (DateTime s = from; s.Date <= to.Date; s = s.AddDays(1))
			{
				//如果开始时间和结束时间是同一天的情况
				if (from.Date == to.Date)
				{
					// A same-day range needs a single entry, counted between the two exact times.
					res[s.Date] = CalculateWorkHours(resId, from, to);
					break;
				}
				if (s.Date == to.Date)
					res[s.Date] = this.CalculateWorkHours(resId, s.Date, to);
				else if (s.Date == from.Date)
					res[s.Date] = this.CalculateLeftWorkHours(resId, s);
				else res[s.Date] = GetDayDuration(resId, s.Date);
			}
			return res;
		}
		/// <summary>
		/// 计算startDate到endDate之间的工作时长
		/// </summary>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public double CalculateWorkHours(double resId, DateTime startDate, DateTime endDate, bool isFilterSpec = false)
		{
			// MinValue and MaxValue act as unset values and give zero.
			if (startDate <= DateTime.MinValue || startDate >= DateTime.MaxValue)
				return 0;
			if (endDate <= DateTime.MinValue || endDate >= DateTime.MaxValue)
				return 0;
			if (startDate == endDate) return 0;
			// A reversed range gives the negative of the forward count.
			if (endDate < startDate) return -1 * CalculateWorkHours(resId, endDate, startDate);
			if (startDate.Date == endDate.Date)
			{
				// The same-day count is the difference of the hours left at each end. Example:
				// with shifts 8–12 and 13–17, 9:00 leaves 7 and 15:00 leaves 2, so the result is 5
				// hours.
				double d1 = CalculateLeftWorkHours(resId, startDate);
				double d2 = CalculateLeftWorkHours(resId, endDate);
				return d1 - d2;
			}
			else
			{
				DateTime date = startDate.Date;
				DateTime dateTo = endDate.Date;
				double totleHours = 0;
				double tempTime = 0;
				tempTime = CalculateLeftWorkHours(resId, startDate);
				totleHours += tempTime;
				date = date.AddDays(1);
				tempTime = 0;
				// Full days strictly between the two dates add their whole totals. The loop ends
				// because date starts below dateTo and moves one day at a time.
				for (; date != dateTo; date = date.AddDays(1))
				{
					tempTime = GetDayDuration(resId, date);
					totleHours += tempTime;
				}
				// The last day contributes its total minus what is still left after endDate, which
				// is the hours worked before endDate.
				tempTime = GetDayDuration(resId, dateTo) - CalculateLeftWorkHours(resId, endDate);
				totleHours += tempTime;
				return totleHours;
			}
		}
		/// <summary>
		/// 当天剩余工作时长
		/// </summary>
		/// <param name="date"></param>
		/// <returns></returns>
		public double CalculateLeftWorkHours(double resId, DateTime date, bool isFilterSpec = false)
		{
			if (date <= DateTime.MinValue || date >= DateTime.MaxValue)
				return 0;
			double res = 0;
			// Hour is the fraction of the day, so 10:30 gives 10.5.
			var hour = (date - date.Date).TotalHours;
			var dayLong = GetDayDuration(resId, date, isFilterSpec);
			if (dayLong <= 0) return 0;
			// Midnight, and any time before the first start, return the whole day's total, so rest
			// entries and special times are handled as GetDayDuration handles them.
			if (hour <= 0) return dayLong;
			var arr = GetDayCalendar(resId, date, isFilterSpec);
			if (arr.Count == 0 || hour >= arr[arr.Count - 1].EndHour) return 0;
			if (hour <= arr[0].StartHour) return dayLong;

			// Later intervals count whole, and the one containing hour counts only its remaining
			// part. Example: shifts 8–12 and 13–17 with WorkHour 4 each give 1.5 + 4 = 5.5 at
			// 10:30.
			foreach (var item in arr)
			{
				if (hour >= item.EndHour) continue;
				if (hour <= item.StartHour) res += item.WorkHour;
				if (hour > item.StartHour && hour < item.EndHour) res += item.WorkHour - (hour - item.StartHour);
			}
			return res;
		}

		/// <summary>
		/// Reads the first entry's StartHour, so it relies on the day list being in start order. A
		/// result of 0 means either no intervals or a midnight start.
		/// </summary>
		public double GetDayWorkStartHour(double resId, DateTime date)
		{
			var lstData = GetDayCalendar(resId, date.Date);
			if (lstData != null && lstData.Any()) return lstData.First().StartHour;
			return 0;
		}

		/// <summary>
		/// Uses the last entry's EndHour; 0 when the day has no intervals.
		/// </summary>
		public double GetDayWorkEndHour(double resId, DateTime date)
		{
			var lstData = GetDayCalendar(resId, date.Date);
			if (lstData != null && lstData.Any()) return lstData.Last().EndHour;
			return 0;
		}
		/// <summary>
		/// 2个时间点的天数（开工时长大于0即为有效天数）
		/// </summary>
		public int CaculateWorkDays(double resId, DateTime from, DateTime to)
		{
			// Counts each calendar date from from.Date to to.Date inclusive whose total is above
			// zero. Times of day are ignored, and a reversed range gives 0.
			from = from.Date;
			var ix = 0;
			while (from <= to.Date)
			{
				var wk = GetDayDuration(resId, from);
				if (wk > 0) ix++;
				from = from.AddDays(1);
			}
			return ix;
		}
		/// <summary>
		/// 计算偏移的日期
		/// 考虑假期
		/// </summary>
		/// <param name="start"></param>
		/// <param name="offSetDays"></param>
		/// <returns></returns>
		public DateTime CaculateOffsetDate(double resId, DateTime start, double offSetDays)
		{
			// The start date itself counts when it has working hours, so offset 1 returns the
			// first working day on or after start. Example: offset 2 from a working Friday, with
			// Saturday and Sunday off, returns Monday. A fractional offset rounds up, so 1.5 needs
			// two days. The result is midnight, while offset 0 returns start unchanged with its
			// time.
			var startDate = start.Date;
			if (offSetDays == 0) return start;
			var dir = -1;
			if (offSetDays > 0) dir = 1;
			int count = 0;
			while (true)
			{
				// Leaving the years 2001–2099 ends the search with MinValue, so a resource with no
				// working days cannot loop forever.
				if (startDate.Year <= 2000 || startDate.Year >= 2100) return DateTime.MinValue;
				double dayLength = GetDayDuration(resId, startDate);
				if (dayLength > 0)
					count++;
				if (count >= Math.Abs(offSetDays)) break;
				startDate = startDate.AddDays(dir);
			}
			return startDate;
		}

		public DateTime CalculateOffsetDateByWorkShift(double resId, DateTime start, double offsetDays)
		{
			var referenceDate = start.Date;
			if (offsetDays == 0) return start;
			var dir = -1;
			if (offsetDays > 0) dir = 1;
			int count = 0;

			while (true)
			{
				if (referenceDate.Year <= 2000 || referenceDate.Year >= 2100) return DateTime.MinValue;

				var dayCalendar = GetDayCalendar(resId, referenceDate);
				// A day counts when it has a working Today interval, or when the next day has a
				// working LastDay interval carried over from a shift on this day.
				if (dayCalendar.Any(p => !p.IsRest && p.TypeOfTime == TypeOfTime.Today && p.WorkHour > 0) ||
					GetDayCalendar(resId, referenceDate.AddDays(1))
					.Any(p => !p.IsRest && p.TypeOfTime == TypeOfTime.LastDay && p.WorkHour > 0))
					count++;
				if (count >= Math.Abs(offsetDays)) break;
				referenceDate = referenceDate.AddDays(dir);
			}
			return referenceDate;
		}
		/// <summary>
		/// 计算偏移时间
		/// </summary>
		/// <param name="resId">资源ID</param>
		/// <param name="toStart">被偏移的时间</param>
		/// <param name="offSetHrs">偏移的时间</param>
		/// <returns></returns>
		public DateTime CalculateOffsetDateTime(double resId, DateTime toStart, double offSetHrs, bool isCalcuStart = true)
		{
			// Rounding through a nine-decimal string removes floating noise before the equality
			// tests below.
			offSetHrs = Convert.ToDouble(offSetHrs.ToString("F9"));
			if (toStart <= DateTime.MinValue || toStart >= DateTime.MaxValue)
				return DateTime.MinValue;
			// The start keeps no sub-second part.
			toStart = toStart.AddMilliseconds(-toStart.Millisecond);
			// Negative offsets move backward through CalculateLeftOffsetDateTime; zero only snaps
			// to the next working moment.
			if (offSetHrs < 0)
			{
				DateTime time = CalculateLeftOffsetDateTime(resId, toStart, -1 * offSetHrs);
				return time;
			}
			else if (offSetHrs == 0)
			{
				return CalculateActualStartTime(resId, toStart);
			}
			double days = this.CalculateLeftWorkHours(resId, toStart);
			days = Convert.ToDouble(days.ToString("F9"));
			// If today's remaining hours exceed the offset, the target lies today.
			if (days > offSetHrs)
			{
				toStart = CalculateOffsetSameDay(resId, toStart, offSetHrs, isCalcuStart);
			}
			else
			{
				// An offset equal to today's remaining hours within 0.0003 hours (about one
				// second) lands on today's last end. That end moves to the next working start when
				// isCalcuStart is set.
				if (Math.Abs(days - offSetHrs) < 0.0003)
				{
					var wtemp = GetDayCalendar(resId, toStart);
					var tempDate = toStart.Date.AddHours(wtemp[wtemp.Count - 1].EndHour);   //应该是当天的结束时间为偏移时间
					if (isCalcuStart)
					{
						return CalculateActualStartTime(resId, tempDate);
					}
					return tempDate;
				}
				// Otherwise the rest of the offset is carried into the following days.
				toStart = CalculateOffsetOtherDay(resId, toStart, offSetHrs - days, isCalcuStart);
			}
			return toStart;
		}
		/// <summary>
		/// 当天
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="toStart"></param>
		/// <param name="offSetHrs"></param>
		/// <param name="isCalcuStart"></param>
		private DateTime CalculateOffsetSameDay(double resId, DateTime toStart, double offSetHrs, bool isCalcuStart = true)
		{
			double hour = 0;
			// Walks today's intervals in order. The interval containing the start absorbs what it
			// can from hour onward, and later intervals absorb whole WorkHour amounts. Example:
			// shifts 8–12 and 13–17, start 10:00, offset 3: the first interval gives 2, leaving 1,
			// so the result is 14:00.
			hour = (toStart - toStart.Date).TotalHours;  //开始时间
			var calendarList = GetDayCalendar(resId, toStart);
			var off = offSetHrs;
			foreach (var item in calendarList)
			{
				if (item.EndHour < hour) continue;    //舍弃该区间
				if (item.StartHour <= hour)
				{
					// The 0.0003-hour tolerance lets an offset that just fills the interval end
					// there. With isCalcuStart, ending at 12:00 in the example moves to 13:00
					// through CalculateActualStartTime.
					if ((item.EndHour - hour - off) > -0.0003)
					{
						var tempDate = toStart.Date;
						var date = tempDate.AddHours(hour + off);
						if (isCalcuStart)
						{
							date = CalculateActualStartTime(resId, date);
						}
						return date;
					}
					else
						off -= item.EndHour - hour;
				}
				else
				{
					//偏移时间≈ 工作时间，直接将时间偏移至时间段的结束时间
					if (Math.Abs(item.WorkHour - off) <= 0.0003)
					{
						var tempDate = toStart.Date;
						var date = tempDate.AddHours(item.EndHour);
						if (isCalcuStart)
						{
							date = CalculateActualStartTime(resId, date);
						}
						return date;
					}
					if (item.WorkHour < off)
					{
						off -= item.WorkHour;
						continue;
					}
					else
					{
						var tempDate = toStart.Date;
						tempDate = tempDate.AddHours(item.StartHour);
						// Inside a later interval the point is already working time, so no start
						// adjustment is applied.
						return tempDate.AddHours(off);
					}
				}
			}
			// Reached only when today's intervals cannot absorb the offset; the start is returned
			// unchanged.
			return toStart;
		}
		/// <summary>
		/// 非当天
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="toStart"></param>
		/// <param name="offSetHrs"></param>
		/// <param name="isCalcuStart"></param>
		private DateTime CalculateOffsetOtherDay(double resId, DateTime toStart, double offSetHrs, bool isCalcuStart = true)
		{
			var date = toStart.Date.AddDays(1);
			//按天算工时
			double ds = Math.Round(offSetHrs, 9);
			while (ds > 0)
			{
				if (date.Year <= 2000 || date.Year >= 2100) return DateTime.MinValue;
				double dayLength = GetDayDuration(resId, date);
				if (dayLength < ds)
				{
					ds -= dayLength;
					date = date.AddDays(1);
					continue;
				}
				//按工时算时间
				var calendarList = GetDayCalendar(resId, date);
				int listCount = calendarList.Count;
				for (int i = 0; i < listCount; i++)
				{
					var c = calendarList[i];
					if (c.WorkHour < ds)
					{
						ds -= c.WorkHour;
						continue;
					}
					//当天的结束时间
					var tDate = date.Date;
					// An exact fill with isCalcuStart jumps to the next interval's start, or past
					// the last interval to the first working start on a following day. Without
					// isCalcuStart the exact fill gives the interval's start plus its WorkHour.
					if (isCalcuStart && c.WorkHour == ds)
					{
						if (i == listCount - 1)
						{
							tDate = CalculateActualStartTime(resId, tDate.AddDays(1));
						}
						else
						{
							tDate = tDate.AddHours(calendarList[i + 1].StartHour);
						}
					}
					else
					{
						tDate = tDate.AddHours(c.StartHour).AddHours(ds);
					}
					return tDate;
				}
				date = date.AddDays(1);
			}

			return toStart;
		}
		/// <summary>
		///向左偏移
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="toStart"></param>
		/// <param name="offsetWorkHours"></param>
		/// <returns></returns>
		private DateTime CalculateLeftOffsetDateTime(double resId, DateTime toStart, double offsetWorkHours)
		{

			offsetWorkHours = Convert.ToDouble(offsetWorkHours.ToString("F9"));
			if (toStart <= DateTime.MinValue || toStart >= DateTime.MaxValue)
				return DateTime.MinValue;
			if (offsetWorkHours < 0)
				throw new ArgumentException("向左偏移时，偏移值不能少于0");
			if (offsetWorkHours == 0)
				return toStart;

			double days = GetDayDuration(resId, toStart.Date);
			var leftHours = CalculateLeftWorkHours(resId, toStart);
			// This gives the hours already worked today before toStart: the total minus what is
			// left.
			days -= leftHours;
			days = Convert.ToDouble(days.ToString("F9"));
			// If those hours exceed the offset, the target lies earlier today. Intervals are
			// walked from the latest end down, and those starting at or after toStart are dropped.
			// Example: shifts 8–12 and 13–17, toStart 15:00, offset 3: 13–17 gives 2, leaving 1,
			// then 8–12 yields 12 − 1 = 11:00.
			if (days > offsetWorkHours)
			{
				double lt = offsetWorkHours;
				//从大往小取
				var ls = GetDayCalendar(resId, toStart.Date).OrderByDescending(x => x.EndHour).ToList();
				double hour = (toStart - toStart.Date).TotalHours;
				ls.RemoveAll(x => x.StartHour >= hour);
				foreach (var item in ls)
				{
					if (item.EndHour >= hour)
					{
						if (hour - item.StartHour < lt)
							lt -= (hour - item.StartHour);
						else return toStart.Date.AddHours(hour - lt);
					}
					else
					{
						if (item.WorkHour < lt)
						{
							lt -= item.WorkHour;
							continue;
						}
						else if (item.WorkHour >= lt)
						{
							return toStart.Date.AddHours(item.EndHour - lt);
						}
					}
				}
			}
			else
			{
				// An offset equal to the hours already worked goes to today's first start.
				if (Math.Abs(days - offsetWorkHours) < 0.0003)
				{
					var time1 = GetDayCalendar(resId, toStart);
					if (time1 != null && time1.Any())
						return toStart.Date.AddHours(time1.First().StartHour);
					return toStart;
				}
				var date = toStart.Date.AddDays(-1);
				//当天工作时间不足时，前一天的话上班的时间点可能为24
				double ds = Math.Round(offsetWorkHours - days, 5);
				// Earlier days are walked backward, latest interval first. The point is the
				// interval's start plus the part not consumed, so an exact fill lands on the
				// start. Days with no intervals just move the date back.
				while (ds > 0)
				{
					var lt = GetDayCalendar(resId, date).OrderByDescending(x => x.EndHour).ToList();
					foreach (var item in lt)
					{
						if (item.WorkHour < ds)
						{
							ds -= item.WorkHour;
							continue;
						}
						if (item.WorkHour == ds)
						{
							return date.Date.AddHours(item.StartHour);
						}
						return date.Date.AddHours(item.StartHour).AddHours(item.WorkHour - ds);
					}
					date = date.AddDays(-1);
					// The year check comes after stepping back, so the 2001–2099 window also
					// bounds this backward search.
					if (date.Year <= 2000 || date.Year >= 2100) return DateTime.MinValue;
				}
			}
			// Reached when the intervals cannot absorb the offset; midnight of toStart's date is
			// returned.
			return toStart.Date;
		}



		/// <summary>
		/// 排程时 实际的开始日期
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		/// <param name="isStart">正方向找时间</param>
		/// <returns></returns>
		public DateTime CalculateActualStartDate(double resId, DateTime date, bool isStart = true)
		{
			// Moves one day at a time, forward by default or backward when isStart is false, until
			// a day has working hours. Returns that date at midnight, or MinValue outside the year
			// window.
			var step = 1;
			if (!isStart) step = -1;
			var ds = date.Date;
			while (true)
			{
				if (ds.Year <= 2000 || ds.Year >= 2100) return DateTime.MinValue;
				double hour = GetDayDuration(resId, ds);
				if (hour <= 0) ds = ds.AddDays(step); else break;
			}
			return ds;
		}
		/// <summary>
		/// 排程时 实际的开始时间
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		public DateTime CalculateActualStartTime(double resId, DateTime date)
		{
			if (date <= DateTime.MinValue || date >= DateTime.MaxValue)
				return DateTime.MinValue;
			var ds = date.Date; //开始时间的日期
			var fromHour = (date - date.Date).TotalHours;   //开始时间所在日期的小时
			// Forward searches stop once past ten years from now and return that midnight date
			// instead of a working time.
			DateTime DateAddTen = DateTime.Now.AddYears(10);
			var arrFrom = GetDayCalendar(resId, ds).ToList();
			// A day with no intervals, or whose last interval ends at 0, moves to the first start
			// of the next usable day.
			if (arrFrom.Count <= 0 || arrFrom[arrFrom.Count - 1].EndHour <= 0)    //经常出现数组越界
			{
				while (arrFrom.Count <= 0 || arrFrom[arrFrom.Count - 1].EndHour <= 0)
				{
					if (ds > DateAddTen) return ds;
					ds = ds.AddDays(1);
					arrFrom = GetDayCalendar(resId, ds);
				}
				return ds.AddHours(arrFrom[0].StartHour);
			}
			//开始时间点在开工前
			if (fromHour <= arrFrom[0].StartHour)
			{
				return ds.AddHours(arrFrom[0].StartHour);
			}
			//开始时间点在收工后  判断相等的时候推后1天 这样业务才会符合实际
			if (fromHour >= arrFrom[arrFrom.Count - 1].EndHour - .0003)
			{
				// Being at or within 0.0003 hours of the last end counts as after work, so the
				// next day with intervals supplies its first start. This loop only checks that
				// intervals exist, not that EndHour is above zero.
				ds = ds.AddDays(1);
				arrFrom = GetDayCalendar(resId, ds);
				while (!(arrFrom.Count > 0))
				{
					if (ds > DateAddTen) return ds;
					ds = ds.AddDays(1);
					arrFrom = GetDayCalendar(resId, ds);
				}
				return ds.AddHours(arrFrom[0].StartHour);
			}
			//在工作时间段中
			foreach (var item in arrFrom)
			{
				// In a gap between intervals the next interval's start is used. Inside an
				// interval, up to 0.0003 hours before its end, date is returned as is.
				if (fromHour <= item.StartHour)
					return date.Date.AddHours(item.StartHour);
				if (fromHour < item.EndHour - .0003)
					return date;
			}
			return date;
		}
		/// <summary>
		/// 排程时 实际的结束时间
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		public DateTime CalculateActualEndTime(double resId, DateTime date)
		{
			if (date <= DateTime.MinValue || date >= DateTime.MaxValue)
				return DateTime.MinValue;
			var ds = date.Date;
			var fromHour = (date - date.Date).TotalHours;
			// Mirrors CalculateActualStartTime but searches backward, bounded at ten years before
			// now.
			DateTime DateAddTen = DateTime.Now.AddYears(-10);
			var arrFrom = GetDayCalendar(resId, ds);
			if (arrFrom.Count <= 0 || arrFrom.Last().EndHour <= 0)
			{
				while (arrFrom.Count <= 0 || arrFrom.Last().EndHour <= 0)
				{
					if (ds < DateAddTen) return ds;
					ds = ds.AddDays(-1);
					arrFrom = GetDayCalendar(resId, ds);
				}
				return ds.AddHours(arrFrom.Last().EndHour);
			}

			//结束时间在开工前 跳到前一天
			if (fromHour <= arrFrom[0].StartHour)
			{
				// At or before the first start, the previous day with intervals supplies its last
				// end.
				ds = ds.AddDays(-1);
				arrFrom = GetDayCalendar(resId, ds);
				while (!(arrFrom.Count > 0))
				{
					if (ds < DateAddTen) return ds;
					ds = ds.AddDays(-1);
					arrFrom = GetDayCalendar(resId, ds);
				}
				return ds.AddHours(arrFrom.Last().EndHour);
			}
			//结束时间点在收工后 （相等取本身，否则会把相邻时段的最大时间取出来）
			if (fromHour >= arrFrom[arrFrom.Count - 1].EndHour - .0003)
			{
				// At or past the last end, within 0.0003 hours, the time snaps back to that end.
				return ds.AddHours(arrFrom.Last().EndHour);
			}
			var arrFromCount = arrFrom.Count;
			for (int i = 0; i < arrFromCount; i++)
			{
				var item = arrFrom[i];
				// In a gap the previous interval's end is used. Here i is never 0, because the
				// first-start case has already returned.
				if (fromHour <= item.StartHour)
					return date.Date.AddHours(arrFrom[i - 1].EndHour);
				if (fromHour < item.EndHour - .0003)
					return date;
			}
			return date;
		}
		#region 特殊时间设定接口
		/// <summary>
		/// 添加设定特殊时间
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="lstSp"></param>
		public void AddSpecialTime(double resId, IEnumerable<SpecialTime> lstSp)
		{
			// All entries are filed under the first entry's SpecialDate, so a batch must hold one
			// date; the stored list replaces any earlier setting for that date. The next day's
			// cache is cleared too, because its LastDay intervals depend on whether this day is a
			// reset day.
			if (lstSp == null || lstSp.FirstOrDefault() == null) return;
			if (!DicSpecialTime.ContainsKey(resId)) DicSpecialTime[resId] = new Dictionary<DateTime, List<SpecialTime>>();
			var date = lstSp.First().SpecialDate.Date;
			RemoveSpecialTime(resId, date);
			DicSpecialTime[resId][date] = lstSp.ToList();
			ClearDayDuration(resId, date); //当天和第二天的工作时长都会发生变化
			ClearDayDuration(resId, date.AddDays(1));
		}
		/// <summary>
		/// 移除特殊时间设置
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="spDate"></param>
		public void RemoveSpecialTime(double resId, DateTime spDate)
		{
			// Removal leaves an empty list under the date instead of deleting the key, so
			// GetChanged and HasChanged can report the deletion.
			var sp = GetSpecialTime(resId, spDate);
			if (sp == null || sp.Count == 0) return;
			RemoveSpecialTime(resId, sp);
		}
		private void RemoveSpecialTime(double resId, IEnumerable<SpecialTime> lstSp)
		{
			if (lstSp == null || lstSp.FirstOrDefault() == null) return;
			var date = lstSp.First().SpecialDate.Date;
			// Caches are cleared even when no stored entry existed for the date.
			if (DicSpecialTime.ContainsKey(resId) && DicSpecialTime[resId].ContainsKey(date)) DicSpecialTime[resId][date] = new List<SpecialTime>();
			ClearDayDuration(resId, date);//当天和第二天的工作时长都会发生变化
			ClearDayDuration(resId, date.AddDays(1));
		}
		/// <summary>
		/// 获取资源的特别时段
		/// </summary>
		/// <param name="resId"></param>
		/// <param name="date"></param>
		/// <returns></returns>
		public List<SpecialTime> GetSpecialTime(double resId, DateTime date)
		{
			// Returns the stored list itself, so changes to it reach the pool without clearing
			// cached days. The date is matched as given.
			if (DicSpecialTime.ContainsKey(resId) && DicSpecialTime[resId].ContainsKey(date)) return DicSpecialTime[resId][date];
			else return new List<SpecialTime>();
		}
		/// <summary>
		/// 获取有变化的数据
		/// </summary>
		/// <returns></returns>
		public List<SpecialTime> GetChanged(ref Dictionary<double, List<DateTime>> dicToDel)
		{
			// dicToDel gets an entry for every resource and collects dates to remove from storage:
			// dates with an empty list, and dates whose first entry is not clean. The latter also
			// have all their entries returned for saving. Only the first entry's status is read.
			List<SpecialTime> res = new List<SpecialTime>();
			if (dicToDel == null) dicToDel = new Dictionary<double, List<DateTime>>();
			foreach (var p in DicSpecialTime)
			{
				if (!dicToDel.ContainsKey(p.Key)) dicToDel[p.Key] = new List<DateTime>();
				foreach (var s in p.Value)
				{
					if (s.Value.Count == 0)
					{
						dicToDel[p.Key].Add(s.Key);
						continue;
					}
					if (s.Value.FirstOrDefault().PersistenceStatus != PersistenceStatus.clean)
					{
						dicToDel[p.Key].Add(s.Key);
						res.AddRange(s.Value.ToArray());
						continue;
					}
				}
			}
			return res;
		}
		/// <summary>
		/// 清除空特殊时间段 并重置
		/// </summary>
		public void ResetState()
		{
			// Drops empty date lists and any resource left with none, and marks the rest clean.
			// HasChanged then reports false until the next add or remove.
			List<double> lst = new List<double>();
			foreach (var dic in DicSpecialTime)
			{
				var lst1 = dic.Value.Where(p => p.Value.Count == 0).Select(p => p.Key).ToList();
				lst1.ForEach(p => dic.Value.Remove(p));
				if (dic.Value.Count == 0)
				{
					lst.Add(dic.Key);
				}
				else
				{
					dic.Value.ForEach(p => p.Value.ForEach(q => q.PersistenceStatus = PersistenceStatus.clean));
				}
			}
			lst.ForEach(p => DicSpecialTime.Remove(p));
		}
		#endregion

		#region 助手方法

		/// <summary>
		/// 某一时间点是否是工作时间（以最小子段为基本判断）
		/// </summary>
		/// <param name="resId">资源ID</param>
		/// <param name="date">时间点</param>
		/// <returns></returns>
		public bool HasWorking(double resId, DateTime date)
		{
			double hours = (date - date.Date).TotalHours;
			var ls = GetDayCalendar(resId, date.Date);
			// Both interval ends count as working, so 12:00 is working with an interval of 8–12;
			// gaps between intervals are not.
			return ls.Any(p => p.StartHour <= hours && hours <= p.EndHour);
		}

		#endregion


		/// <summary>
		/// 释放
		/// </summary>
		public virtual void ClearMemoryData()
		{
			// Every table is cleared and set to null. SimpleLoad rebuilds the scheme, resource,
			// holiday, shift and special-time tables but not DicDayDuration or DicDayCalendar, so
			// day queries cannot run on this instance afterward.
			if (DicAllCalScheme != null)
			{
				DicAllCalScheme.Clear();
				DicAllCalScheme = null;
			}
			if (LstHoliday != null)
			{
				LstHoliday.Clear();
				LstHoliday = null;
			}
			if (DicSpecialTime != null)
			{
				DicSpecialTime.Clear();
				DicSpecialTime = null;
			}
			if (DicShiftDayCalendar != null)
			{
				DicShiftDayCalendar.Clear();
				DicShiftDayCalendar = null;
			}
			if (DicResCalendar != null)
			{
				DicResCalendar.Clear();
				DicResCalendar = null;
			}
			if (DicDayDuration != null)
			{
				DicDayDuration.Clear();
				DicDayDuration = null;
			}
			if (DicDayCalendar != null)
			{
				DicDayCalendar.Clear();
				DicDayCalendar = null;
			}
		}
	}
}
