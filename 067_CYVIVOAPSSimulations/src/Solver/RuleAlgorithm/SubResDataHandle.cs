/*
 * Chooses one sub-resource bar per sub-resource type for a job's time segment on a resource, so
 * that the chosen bars share a window long enough for the job. SubResDataHandle first builds the
 * free windows of each bar from the per-bar handles and the Solution. It then passes them, with a
 * preference for the bars used by the neighbouring job result, to OptimalSubResData.
 * OptimalSubResData runs a backtracking search for the combination whose overlap starts earliest,
 * or ends latest for a reverse job. SetOptimalSubResourceBar writes the winning window and bar ids
 * back into the caller's segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Simulations.Solver.ConstraintResource;

namespace CYVIVO.APS.Simulations.Solver.RuleAlgorithm
{
	public class SubResDataHandle
	{
		public Simulation Sim
		{
			get
			{
				return _Solution.Sim;
			}

		}
		protected JobSolutionPool JobResultPool
		{
			get
			{
				return _Solution.JobResultPool;
			}
		}

		protected Solution _Solution { get; set; }
		/// <summary>
		/// Keyed by sub-resource bar id; a bar with no entry here is treated as free for the whole
		/// requested segment.
		/// </summary>
		protected Dictionary<double, SubResourceHandle> DicSubTimeController { get; set; }
		

		public SubResDataHandle(Dictionary<double, SubResourceHandle> dicSubTimeHandle, Solution solution)
		{
			DicSubTimeController = dicSubTimeHandle;
			_Solution = solution;
		}

		/// <summary>
		/// Returns true when the job needs no sub-resource on this resource or a combination was
		/// found; otherwise returns isIgnoreSubRes.
		/// </summary>
		public virtual bool SetOptimalSubResourceBar(double resId, Job job, TimeSegment ts,bool isIgnoreSubRes=false)
		{
			double SRStrategyId = job.GetSubResStrategyId(resId);
			if (SRStrategyId == 0d)
				return true;

			var result = isIgnoreSubRes;
			var optimalTS = GetOptimalSpaces(resId, job, ts);
			if (optimalTS != null)
			{
				result = true;
				// With isIgnoreSubRes set, only the chosen bar ids are copied and the caller's
				// times are kept.
				if (!isIgnoreSubRes)
				{
					ts.FromTime = optimalTS.FromTime;
					ts.ToTime = optimalTS.ToTime;
					ts.From = optimalTS.From;
					ts.To = optimalTS.To;
				}
				
				ts.SubResBarIdList.Clear();
				ts.SubResBarIdList.AddRange(optimalTS.SubResBarIdList);
			}
			return result;
		}


		public TimeSegment GetOptimalSpaces(double resId, Job job, TimeSegment ts)
		{
			TimeSegment resultTs = null;
			double SRStrategyId = job.GetSubResStrategyId(resId);
			var typeSRBar = job.GetSubResourceBar(resId);
			var barTimeSegment = GetBarTimeSegment(resId, job, ts);
			if (barTimeSegment == null)
				return resultTs;
		
			// The neighbouring results on the same resource are looked up; with the same strategy,
			// their bars are tried first, so consecutive jobs tend to keep the same bars.
			var prevJs = JobResultPool.GetPrevJs(ts.FromTime, resId, new List<string>() { });
			var nextJs = JobResultPool.GetNextJs(ts.ToTime, resId, new List<string>() { });
			List<double> firstSubBarIdList = new List<double>();
			if (!job.IsReverse && prevJs!=null && prevJs.SubResStrategyId == SRStrategyId)
				firstSubBarIdList.AddRange(prevJs.SubResBarIdList);
			if (job.IsReverse && nextJs != null && nextJs.SubResStrategyId == SRStrategyId)
				firstSubBarIdList.AddRange(nextJs.SubResBarIdList);

			var TypeIdList = typeSRBar.Select(p => p.Key).ToList();

			OptimalSubResData optimalSubResData = new OptimalSubResData()
			{
				Sim = Sim,
				TypeIdList = TypeIdList,
				DicTypeSRBar = typeSRBar,
				DicBarTimeSegment = barTimeSegment,
				ValidateTimeSegment=ts,
				CurrJob=job,
				FirstSubBarIdList= firstSubBarIdList
			};
			resultTs = optimalSubResData.OptimalSpaces();
			return resultTs;
		}


		/// <summary>
		/// Returns the free windows per bar id, or an empty dictionary as soon as any type has no
		/// window on any of its bars, since no full combination is then possible.
		/// </summary>
		private Dictionary<double, List<TimeSegment>> GetBarTimeSegment(double resId, Job job, TimeSegment ts)
		{
			// Uses the job's minimum consumption over the whole segment as the needed length when
			// asking each bar handle for space.
			double minConsumption = job.GetResourceLimitConsumption(Sim, resId, ts.FromTime, ts.ToTime, true);

			var typeSRBar = job.GetSubResourceBar(resId);
			var result = new Dictionary<double, List<TimeSegment>>();
			foreach (var kvp in typeSRBar)
			{
				var allBarTSList = new List<TimeSegment>();
				foreach (var subBar in kvp.Value)
				{
					var barTSList = new List<TimeSegment>();
					double barId = subBar.SubResourceBarId;
				
					SubResourceHandle subResCtrl = null;
					if (DicSubTimeController.TryGetValue(barId, out subResCtrl))
					{
						double reserveBefore = subResCtrl.GetFrontReserve(job, ts, job.MouldBarId, new List<double>() { barId }, _Solution);
						double reserveAfter = subResCtrl.GetPostReserve(job, ts, job.MouldBarId, new List<double>() { barId }, _Solution);
						var ava = subResCtrl.GetAvailableSpace(ts, minConsumption, reserveBefore, reserveAfter, _Solution);
						ava.ForEach(p => p.SubResourceBarID = barId);
						// Windows are ordered so the search meets the earliest start first for a
						// forward job, or the latest start first for a reverse one.
						if (job.IsReverse)
						{
							ava = ava.OrderByDescending(x => x.FromTime).ToList();
						}
						else
						{
							ava = ava.OrderBy(x => x.FromTime).ToList();
						}
						barTSList.AddRange(ava);
					}
					else
					{
					
						// Without a handle, the bar gets a copy of the requested segment itself as
						// its only window.
						var temp = ts.DeepCopy();
						temp.SubResourceBarID = barId;
						barTSList.Add(temp);
					}
					
					if (barTSList.Count > 0)
					{
						result[barId] = barTSList;
						allBarTSList.AddRange(barTSList);
					}
				}
				if (allBarTSList.Count == 0)
					return new Dictionary<double, List<TimeSegment>>();
			}
			return result;
		}

		protected class OptimalSubResData
		{
			public Simulation Sim { get; set; }
			public List<double> TypeIdList { get; set; }
			public Dictionary<double, List<JobSubResourceBar>> DicTypeSRBar { get; set; }
			public Dictionary<double, List<TimeSegment>> DicBarTimeSegment { get; set; }

			public TimeSegment ValidateTimeSegment { get; set; }

			public Job CurrJob { get; set; }

			public bool IsReserve
			{
				get
				{
					return CurrJob.IsReverse;
				}
			}

			public List<double> FirstSubBarIdList { get; set; }

			/// <summary>
			/// Works like depth-first search over types in TypeIdList order, with calTimeSegment as
			/// the stack of partial overlaps. Each full match tightens maxTFTime, so later matches
			/// must be strictly better. For example, with a forward segment 08:00–12:00, bar A
			/// window 09:00–11:00 and bar B window 10:00–13:00 give 10:00–11:00, and maxTFTime
			/// becomes 10:00.
			/// </summary>
			public TimeSegment OptimalSpaces()
			{
				SortSubBars();
				DateTime maxTFTime = GetTFTime();
				TimeSegment maxTS = ValidateTimeSegment;
				

				int startIndex = 0;
				int typeIndex = 0;
				int barIndex = 0;
				//起始时间前面的间隙，x,y,z分别为分组Index，Bar ID Index，间隙ID Index，TimeSegment为其间隙，起始状态的初始值
				List<Tuple<int, int, int, TimeSegment>> calTimeSegment = new List<Tuple<int, int, int, TimeSegment>>();
				TimeSegment tempTS = ValidateTimeSegment.DeepCopy();
				tempTS.SubResBarIdList.Clear();
				// The base entry holds the untouched segment with no bars, so popping back to it
				// restarts from the full window.
				calTimeSegment.Add(Tuple.Create(0, 0, 0, tempTS));
				while (typeIndex < TypeIdList.Count)
				{
					bool find = false;
					double resTypeId = TypeIdList[typeIndex];
					var subBarIdList = DicTypeSRBar[resTypeId];
					for (barIndex = startIndex; barIndex < subBarIdList.Count; barIndex++)
					{
						double subBarId = subBarIdList[barIndex].SubResourceBarId;
						List<TimeSegment> barTSList = null;
						if (!DicBarTimeSegment.TryGetValue(subBarId, out barTSList))
							continue;

						find = TimeFragment(barTSList, maxTFTime, ref tempTS, subBarId, typeIndex, barIndex, calTimeSegment);
						if (find)
							break;
					}
					// When no bar of this type fits, the previous type's entry is popped and its
					// next bar is tried. Failing at type 0 ends the search.
					if (!find)
					{
						if (typeIndex == 0)
							break;
						typeIndex--;
						var stuff= calTimeSegment[calTimeSegment.Count - 1];
						startIndex = stuff.Item2 + 1;
						calTimeSegment.RemoveAt(calTimeSegment.Count - 1);
						tempTS = calTimeSegment[calTimeSegment.Count - 1].Item4;
					}
					else
					{
						//循环完所有SubResType的资源，找到最优的时间段
						if (typeIndex == TypeIdList.Count - 1)
						{
							if (CompareTFTime(tempTS, maxTFTime))
							{
								maxTS = tempTS;
								maxTFTime = GetTFCompareTime(tempTS);
								var diff = (GetTFCompareTime(maxTS) - GetTFCompareTime(ValidateTimeSegment)).TotalSeconds;
								// Once the best start lies within 2 seconds of the requested
								// start, no later combination can improve it much, so the search
								// stops.
								if (diff > -2 && diff < 2)
									break;
							}
							// After a full match, the search pops the last type's entry and
							// carries on with its next bar to look for a better one.
							calTimeSegment.RemoveAt(calTimeSegment.Count - 1);
							tempTS = calTimeSegment[calTimeSegment.Count - 1].Item4;
							startIndex = barIndex + 1;
						}
						else
						{
							startIndex = 0;
							typeIndex++;
						}
					}
				}

				// Reference comparison: maxTS only changes when a full combination was accepted,
				// so null means none was found.
				if ((object)maxTS == (object)ValidateTimeSegment)
					return null;
				else
					return maxTS;
			}


			/// <summary>
			/// Takes the first window of the bar that beats maxTFTime and overlaps resultts, and
			/// whose intersection with resultts is long enough. It then pushes that intersection on
			/// the stack and makes it the new resultts.
			/// </summary>
			public bool TimeFragment(List<TimeSegment> tsList, DateTime maxTFTime, ref TimeSegment resultts, double barId, int x, int y, List<Tuple<int, int, int, TimeSegment>> calTimeSegment)
			{
				bool result = false;
				for (int t = 0; t < tsList.Count; t++)
				{
					var ts = tsList[t];
					// Only the raw window is checked against maxTFTime; the intersection is
					// checked again by the caller after the last type.
					if (CompareTFTime(ts, maxTFTime) && ts.FromTime < resultts.ToTime && ts.ToTime > resultts.FromTime)
					{
						var tempTs =ValidateTimeSegment.DeepCopy();

						//起始时间大于之前的起始时间则更新，否则保持之前的起始时间
						if (ts.FromTime > resultts.FromTime)
						{
							tempTs.FromTime = ts.FromTime;
							tempTs.From = ts.From;
						}
						else
						{
							tempTs.FromTime = resultts.FromTime;
							tempTs.From = resultts.From;
						}
							

						//结束时间小于之前的结束时间则更新，否则保持之前的结束时间
						if (ts.ToTime > resultts.ToTime)
						{
							tempTs.ToTime = resultts.ToTime;
							tempTs.To = resultts.To;
						}
						else
						{
							tempTs.ToTime = ts.ToTime;
							tempTs.To = ts.To;
						}
							
						
						bool isEnough = false;
						double minConsumption = GetResourceMinConsumption(tempTs.ResourceID, tempTs.FromTime, tempTs.ToTime);
						// Strictly greater: an intersection exactly equal to the minimum
						// consumption is rejected.
						if (tempTs.Duration > minConsumption)
							isEnough = true;
						if (isEnough)
						{
							result = true;
							tempTs.SubResBarIdList.Clear();
							tempTs.SubResBarIdList.Add(barId);
							// The new bar is put before the bars already chosen, so the final list
							// runs from the last type back to the first.
							tempTs.SubResBarIdList.AddRange(resultts.SubResBarIdList);
							Tuple<int, int, int, TimeSegment> temple = Tuple.Create(x, y, t, tempTs);
							calTimeSegment.Add(temple);

							resultts = tempTs;
							break;
						}
					}
				}
				return result;
			}

			private double GetResourceMinConsumption(double resId, DateTime toStart, DateTime toEnd)
			{
				return CurrJob.GetResourceLimitConsumption(Sim, resId, toStart, toEnd, true);
			}

			/// <summary>
			/// Forward jobs prefer an earlier FromTime and reverse jobs a later ToTime.
			/// </summary>
			public bool CompareTFTime(TimeSegment ts, DateTime tfTime)
			{
				if (IsReserve)
				{
					return ts.ToTime > tfTime;
				}
				else
				{
					return ts.FromTime < tfTime;
				}
			}
			/// <summary>
			/// The starting bound is the far edge of the requested segment, so any window that
			/// reaches into it qualifies at first.
			/// </summary>
			public DateTime GetTFTime()
			{
				if (IsReserve)
				{
					return ValidateTimeSegment.FromTime;
				}
				else
				{
					return ValidateTimeSegment.ToTime;
				}
			}
			public DateTime GetTFCompareTime(TimeSegment ts)
			{
				if (IsReserve)
				{
					return ts.ToTime;
				}
				else
				{
					return ts.FromTime;
				}
			}

			/// <summary>
			/// Orders each type's bars: preferred neighbour bars first, then by Priority, then by
			/// fewest free windows, then by id.
			/// </summary>
			private void SortSubBars()
			{
				var typeIdList= DicTypeSRBar.Select(p => p.Key).ToList();
				for(int t=0;t< typeIdList.Count;t++)
				{
					DicTypeSRBar[typeIdList[t]] = DicTypeSRBar[typeIdList[t]].OrderByDescending(p => FirstSubBarIdList.Contains(p.SubResourceBarId)).ThenBy(p => p.Priority).ThenBy(p =>
					{
						// A bar without windows sorts after bars with windows; the search skips it
						// anyway.
						if (!DicBarTimeSegment.ContainsKey(p.SubResourceBarId))
							return 999;
						return DicBarTimeSegment[p.SubResourceBarId].Count;
					}).ThenBy(p => p.SubResourceBarId).ToList();
				}
			}

		}
	}
}
