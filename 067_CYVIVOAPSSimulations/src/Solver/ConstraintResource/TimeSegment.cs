/*
 * Represents a span on one resource in two forms that are kept in step: work-hour offsets From/To
 * counted from sim.DateNow on the resource calendar, and calendar times FromTime/ToTime.
 * InitByTime derives the hours from the times and InitByHrs derives the times from the hours, both
 * through sim.CalPool. IntersectionTimeSegment clips this span against available spaces, and
 * ExcludeTimeSegment cuts occupied spans out of it. Both keep only the pieces that can hold a
 * required duration within the AccuracyValue tolerance, and each piece is a DeepCopy carrying this
 * segment's job and resource fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core;
using CYVIVO.Common;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using CYVIVO.APS.Kitting;
using CYVIVO.Items;
using CYVIVO.EventMessages;
using CYVIVO.APS.Scheduling;
using CYVIVO.Resources;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.BinarySorts;

namespace CYVIVO.APS.Simulations.Solver.ConstraintResource
{
	[Serializable]
	public class TimeSegment
	{
		public double From { get; set; }

		public double To { get; set; }

		/// <summary>
		/// This is a length in work hours from the resource calendar, so it can differ from the
		/// elapsed time between FromTime and ToTime.
		/// </summary>
		public double Duration
		{
			get
			{
				return To - From;
			}
		}

		public DateTime FromTime { get; set; }

		public DateTime ToTime { get; set; }

		public string JobId { get; set; }

		public decimal? PlanAmount { get; set; }

		public double ResourceID { get; set; }

		public double SubResourceBarID { get; set; }

		public double MouldBarID { get; set; }

		public List<double> SubResBarIdList { get; set; }

		/// <summary>
		/// A gap that is shorter than the required duration by less than this value still counts as
		/// fitting.
		/// </summary>
		private double AccuracyValue
		{
			get { return RuleParameter.AccuracyValue; }
		}

		public TimeSegment()
		{
			// After construction SubResBarIdList is never null, so DeepCopy can enumerate it
			// directly.
			this.ResourceID = -1;
			this.SubResourceBarID = 0;
			this.MouldBarID = 0;
			this.SubResBarIdList = new List<double>();
		}

		public TimeSegment(double from, double to)
			: this()
		{
			this.From = from;
			this.To = to;
		}

		public TimeSegment(double from, double to, DateTime fromTime, DateTime toTime)
			: this()
		{
			this.From = from;
			this.To = to;
			this.FromTime = fromTime;
			this.ToTime = toTime;
		}

		public void InitByTime(Simulation sim, double resID)
		{
			// Times at either DateTime extreme are treated as unset and leave From and To
			// unchanged. A ToTime in the final year of DateTime also leaves To unchanged, so an
			// open-ended segment keeps its hour end.
			if (this.FromTime > DateTime.MinValue && this.FromTime < DateTime.MaxValue)
			{
				this.From = sim.CalPool.CalculateWorkHours(resID, sim.DateNow, this.FromTime);
				if (this.ToTime > DateTime.MinValue && this.ToTime.Year < DateTime.MaxValue.Year)
				{
					this.To = this.From + sim.CalPool.CalculateWorkHours(resID, this.FromTime, this.ToTime);
				}
			}
		}

		public void InitByHrs(Simulation sim, double resID)
		{
			// This reverses InitByTime: FromTime is sim.DateNow offset by From work hours, and
			// ToTime is FromTime offset by Duration.
			this.FromTime = sim.CalPool.CalculateOffsetDateTime(resID, sim.DateNow, this.From, true);
			this.ToTime = sim.CalPool.CalculateOffsetDateTime(resID, this.FromTime, this.To - this.From);
		}

		public TimeSegment DeepCopy()
		{
			TimeSegment newTimeSegment = new TimeSegment();
			newTimeSegment.From = From;
			newTimeSegment.To = To;
			newTimeSegment.FromTime = FromTime;
			newTimeSegment.ToTime = ToTime;
			newTimeSegment.JobId = JobId;
			newTimeSegment.PlanAmount = PlanAmount;
			newTimeSegment.ResourceID = ResourceID;
			newTimeSegment.SubResourceBarID = SubResourceBarID;
			newTimeSegment.MouldBarID = MouldBarID;
			// A fresh list is created so that bar id changes on the copy do not reach the
			// original.
			newTimeSegment.SubResBarIdList = new List<double>();
			SubResBarIdList.ForEach(p => newTimeSegment.SubResBarIdList.Add(p));
			return newTimeSegment;
		}

		public TimeSegment DeepCopySetTime(Simulation sim, DateTime newFromTime, DateTime newToTime)
		{
			TimeSegment result = DeepCopy();
			result.FromTime = newFromTime;
			result.ToTime = newToTime;
			// From and To are recomputed from the new times on the copy's resource calendar, and
			// the original is left untouched.
			result.InitByTime(sim, result.ResourceID);
			return result;
		}

		/// <summary>
		/// Neither side is recomputed, so the caller must pass hours and times that agree.
		/// </summary>
		public void SetTime(double from, double to, DateTime fromTime, DateTime toTime)
		{
			this.From = from;
			this.To = to;
			this.FromTime = fromTime;
			this.ToTime = toTime;
		}

		public bool IsIntersection(TimeSegment target)
		{
			// Only calendar times are compared, with strict bounds, so two segments that just
			// touch end to start do not intersect.
			return target.FromTime < ToTime && FromTime < target.ToTime;
		}

		/// <summary>
		/// 取交集
		/// </summary>
		/// <param name="spaceList"></param>
		/// <param name="duration"></param>
		/// <returns></returns>
		public List<TimeSegment> IntersectionTimeSegment(List<TimeSegment> spaceList, double duration)
		{
			TimeSegment v = this;

			List<TimeSegment> tempSpaceList = new List<TimeSegment>();

			// 交集
			foreach (var item in spaceList)
			{
				// 取交集
				if ((item.From < v.To) && (item.To > v.From))
				{
					double fromTemp;
					DateTime fromTimeTemp;
					if (v.From > item.From)
					{
						fromTemp = v.From;
						fromTimeTemp = v.FromTime;
					}
					else
					{
						fromTemp = item.From;
						fromTimeTemp = item.FromTime;
					}
					double toTemp;
					DateTime toTimeTemp;
					if (v.To < item.To)
					{
						toTemp = v.To;
						toTimeTemp = v.ToTime;
					}
					else
					{
						toTemp = item.To;
						toTimeTemp = item.ToTime;
					}

					if (toTemp - fromTemp - duration > -AccuracyValue)
					{
						// 加入時間軸
						TimeSegment timeTemp = v.DeepCopy();
						timeTemp.SetTime(fromTemp, toTemp, fromTimeTemp, toTimeTemp);
						tempSpaceList.Add(timeTemp);
					}
				}
			}

			return tempSpaceList;
		}

		/// <summary>
		/// 取未占用時間
		/// excludeTime為己經排過的工單
		/// </summary>
		public List<TimeSegment> ExcludeTimeSegment(List<TimeSegment> excludeTime, double duration, Simulation sim, int? endIndex = null)
		{
			TimeSegment v = this;

			List<TimeSegment> tempSpaceList = new List<TimeSegment>();
			// With nothing occupied, the segment itself is returned rather than a copy.
			if (excludeTime.Count == 0)
			{
				tempSpaceList.Add(v);
				return tempSpaceList;
			}

			// excludeTime is expected in ascending time order. The scan runs backward from
			// endIndex, which is clamped to the last index.
			if (endIndex == null || endIndex > excludeTime.Count - 1)
			{
				endIndex = excludeTime.Count - 1;
			}

			TimeSegment curInterTsTemp = null;
			bool setToTime = true;
			// Gaps come out latest first: the trailing gap, then gaps between occupied spans, then
			// the leading gap. curInterTsTemp holds the earliest-starting overlap seen so far, and
			// setToTime stays true only until the first overlap.
			for (int i = endIndex.Value; i >= 0; i--)
			{
				TimeSegment interTsTemp = excludeTime[i];

				if (interTsTemp.FromTime < v.ToTime && v.FromTime < interTsTemp.ToTime)
				{
					if (!setToTime && interTsTemp.ToTime < curInterTsTemp.FromTime)
					{
						double hrsTemp = sim.CalPool.CalculateWorkHours(
							v.ResourceID, interTsTemp.ToTime, curInterTsTemp.FromTime);
						// Same tolerance as the end and start gaps, so a gap between two occupied
						// segments that exactly fits duration is kept.
						if (hrsTemp - duration > -AccuracyValue)
						{
							TimeSegment timeTemp = v.DeepCopy();
							timeTemp.FromTime = interTsTemp.ToTime;
							timeTemp.ToTime = curInterTsTemp.FromTime;
							timeTemp.InitByTime(sim, timeTemp.ResourceID);
							tempSpaceList.Add(timeTemp);
						}
					}
					else if (setToTime && interTsTemp.ToTime < v.ToTime)
					{
						double hrsTemp = sim.CalPool.CalculateWorkHours(v.ResourceID, interTsTemp.ToTime, v.ToTime);
						if (hrsTemp - duration > -AccuracyValue)
						{
							TimeSegment timeTemp = v.DeepCopy();
							timeTemp.FromTime = interTsTemp.ToTime;
							timeTemp.ToTime = v.ToTime;
							timeTemp.InitByTime(sim, timeTemp.ResourceID);
							tempSpaceList.Add(timeTemp);
						}
					}
					if (curInterTsTemp == null || curInterTsTemp.FromTime > interTsTemp.FromTime)
						curInterTsTemp = interTsTemp;
					setToTime = false;
				}
				else if (interTsTemp.ToTime < v.FromTime)
				{
					break;
				}
			}
			// Example, assuming every hour is working time: this segment is 08:00-17:00, occupied
			// spans are 09:00-10:00 and 12:00-13:00, and duration is 2. The result is 13:00-17:00
			// then 10:00-12:00; the leading 08:00-09:00 is only 1 hour and is dropped.
			if (curInterTsTemp == null)
			{
				tempSpaceList.Add(v);
			}
			else if (curInterTsTemp.FromTime > v.FromTime && 
				sim.CalPool.CalculateWorkHours(v.ResourceID, v.FromTime, curInterTsTemp.FromTime) - duration > -AccuracyValue)
			{
				TimeSegment timeTemp = v.DeepCopy();
				timeTemp.FromTime = v.FromTime;
				timeTemp.ToTime = curInterTsTemp.FromTime;
				timeTemp.InitByTime(sim, timeTemp.ResourceID);
				tempSpaceList.Add(timeTemp);
			}


			return tempSpaceList;
		}

		public override string ToString()
		{
			// Shows the resource id, the hour bounds and both calendar times.
			return "(" + ResourceID + ")[" + From + "|" + To + "]" + FromTime.ToLongFormat2() + "|" + ToTime.ToLongFormat2();
		}
	}
}
