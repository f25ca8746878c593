/*
 * Supplies ordering and positional lookup for time segments held in a sorted list built on
 * BSortTypeList. TimeSegmentComparer orders by FromTime then ToTime, and SubResTimeSegmentComparer
 * orders by ToTime then FromTime. The Pre/Next comparers compare one DateTime with a segment using
 * a 2.5 second margin, and LocationIndex uses them to find where a time falls. TimeSegmentSortList
 * overrides the insert, remove and intersection hooks, using OperationComparer to find runs of
 * equal entries and JobId to choose which entry to remove. GetOverLapTimeSegment, GetPreData and
 * GetNextData read positions through those same Pre/Next comparers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.APS.Common.BinarySorts;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.Simulations.Solver.ConstraintResource
{
	public static class TimeSegmentExtention
	{
		/// <summary>
		/// 多取2筆
		/// </summary>
		/// <param name="lstTime"></param>
		/// <param name="ts"></param>
		public static IEnumerable<TimeSegment> GetOverLapTimeSegment(this TimeSegmentSortList<TimeSegment> lstTime, TimeSegment ts, out int preIndex, out int nextIndex)
		{
			TimeSegmentPreComparer preComparer = lstTime.PreComparer as TimeSegmentPreComparer;
			TimeSegmentNextComparer nextComparer = lstTime.NextComparer as TimeSegmentNextComparer;
			// preIndex is stepped back one so the entry before the start position is included.
			// Example: preIndex 3 becomes 2 and nextIndex is 5, giving entries 2 to 5; if Count is
			// 5, the take is clamped to 3.
			preIndex = lstTime.LocationIndex(ts.FromTime, preComparer);
			nextIndex = lstTime.LocationIndex(ts.ToTime, nextComparer);

			if (preIndex > 0)
			{
				preIndex = preIndex - 1;
			}

			int takeAmount = nextIndex - preIndex + 1;
			if (preIndex + takeAmount > lstTime.Count)
			{
				takeAmount = lstTime.Count - preIndex;
			}

			// Skip and Take are deferred, so the slice reflects the list as it is when enumerated.
			return lstTime.Skip(preIndex).Take(takeAmount);
		}
	}

	public class TimeSegmentComparer : IComparer<TimeSegment>
	{
		public int Compare(TimeSegment x, TimeSegment y)
		{
			// A null x sorts first; otherwise a null y sorts after x.
			if (x == null)
				return -1;
			else if (y == null)
				return 1;

			//如果FromTime比較早則x，排在y前面
			if (x.FromTime < y.FromTime)
			{
				return -1;
			}
			else if (x.FromTime > y.FromTime)
			{
				//如果FromTime比較晚則x，排在y後面
				return 1;
			}
			else
			{
				//如果 從時間比較相同, 則找 到時業 時間 比較小 的 排前面
				if (x.ToTime < y.ToTime)
				{
					return -1;
				}
				else if (x.ToTime > y.ToTime)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	public class TimeSegmentPreComparer : ICustomComparer<TimeSegment, DateTime>
	{

		public int Compare(TimeSegment x, TimeSegment y)
		{
			return CompareData(x.FromTime, y);
		}

		public int CompareData(DateTime x, TimeSegment y)
		{
			// The +2.5 second shift lets a segment that starts slightly after x still count as not
			// after it. Example: x 10:00:00 against FromTime 10:00:02 becomes 10:00:02.5 and
			// returns 1. Only an exact match after the shift returns 0.
			x = x.AddSeconds(2.5);
			int result = 0;
			//若X時間較大(較晚)返回 1
			if (x > y.FromTime)
				result = 1;
			//1.找到會產生交集的區間
			//若X時間較小(較早)返回-1
			else if (x < y.FromTime)
				result = -1;

			return result;
		}
	}

	public class TimeSegmentNextComparer : ICustomComparer<TimeSegment, DateTime>
	{

		public int Compare(TimeSegment x, TimeSegment y)
		{
			return CompareData(x.ToTime, y);
		}

		public int CompareData(DateTime x, TimeSegment y)
		{
			// The -2.5 second shift works the other way: x 10:00:00 against FromTime 09:59:58
			// becomes 09:59:57.5 and returns -1.
			x = x.AddSeconds(-2.5);
			int result = 0;
			//若X時間較大(較晚)返回 1
			if (x > y.FromTime)
				result = 1;
			//1.找到會產生交集的區間
			//若X時間較小(較早)返回-1
			else if (x < y.FromTime)
				result = -1;

			return result;
		}
	}

	public class SubResTimeSegmentComparer : IComparer<TimeSegment>
	{
		/// <summary>
		/// Ordering is by end time first, and the SubRes Pre/Next comparers below also test against
		/// y.ToTime.
		/// </summary>
		public int Compare(TimeSegment x, TimeSegment y)
		{
			if (x == null)
				return -1;
			else if (y == null)
				return 1;

			// 如果ToTime比較早則x，排在y前面
			if (x.ToTime < y.ToTime)
			{
				return -1;
			}
			else if (x.ToTime > y.ToTime)
			{
				// 如果ToTime比較晚則x，排在y後面
				return 1;
			}
			else
			{
                //如果 到時間比較相同, 則找 從時間 比較小 的 排前面
                if (x.FromTime < y.FromTime)
				{
					return -1;
				}
				else if (x.FromTime > y.FromTime)
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}
	}

	public class SubResTimeSegmentPreComparer : ICustomComparer<TimeSegment, DateTime>
	{

		public int Compare(TimeSegment x, TimeSegment y)
		{
			return CompareData(x.ToTime, y);
		}

		public int CompareData(DateTime x, TimeSegment y)
		{
			// Same margin as TimeSegmentPreComparer, but measured against the segment's end time.
			x = x.AddSeconds(2.5);
			int result = 0;
			//若X時間較大(較晚)返回 1
			if (x > y.ToTime)
				result = 1;
			//1.找到會產生交集的區間
			//若X時間較小(較早)返回-1
			else if (x < y.ToTime)
				result = -1;

			return result;
		}
	}

	public class SubResTimeSegmentNextComparer : ICustomComparer<TimeSegment, DateTime>
	{

		public int Compare(TimeSegment x, TimeSegment y)
		{
			return CompareData(x.ToTime, y);
		}

		public int CompareData(DateTime x, TimeSegment y)
		{
			x = x.AddSeconds(-2.5);
			int result = 0;
			//若X時間較大(較晚)返回 1
			if (x > y.ToTime)
				result = 1;
			//1.找到會產生交集的區間
			//若X時間較小(較早)返回-1
			else if (x < y.ToTime)
				result = -1;

			return result;
		}
	}

	public class TimeSegmentSortList<T> : BSortTypeList<T, DateTime> where T : TimeSegment
	{
		/// <summary>
		/// 通常在相同時間，都是先前先進先出
		/// </summary>
		/// <param name="dataList"></param>
		/// <param name="refIndex"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		protected override int Insert(List<T> dataList, int refIndex, T data)
		{
			int msgIndex = -1;
			//向上找，若時間一樣則可插到此
			for (int i = refIndex - 1; i >= 0; i--)
			{
				if (OperationComparer.Compare(data, dataList[i]) != 0)
				{
					msgIndex = i + 1;
					break;
				}
			}

			if (msgIndex == -1)
				msgIndex = refIndex;

			dataList.Insert(msgIndex, data);

			return msgIndex;
		}

		/// <summary>
		/// 通常在相同時間，都是先前先進先出，不過還是會檢核工單
		/// </summary>
		/// <param name="dataList"></param>
		/// <param name="refIndex"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		protected override int RemoveAt(List<T> dataList, int refIndex, T data)
		{
			//如果正好是第一筆，就不用再找了。或是工單為空
			if (dataList[refIndex].JobId == data.JobId || dataList[refIndex].JobId.IsNullOrEmpty())
			{
				dataList.RemoveAt(refIndex);
				return refIndex;
			}

			int msgIndex = -1;
			//向上找，若時間一樣則可移除此
			for (int i = refIndex - 1; i >= 0; i--)
			{
				if (OperationComparer.Compare(data, dataList[i]) != 0)
				{
					break;
				}

				if (dataList[i].JobId == data.JobId || dataList[i].JobId.IsNullOrEmpty())
				{
					msgIndex = i;
					dataList.RemoveAt(i);
					break;
				}
			}

			if (msgIndex != -1)
				return msgIndex;

			//向下找，若時間一樣則可移除此
			for (int i = refIndex + 1; i < dataList.Count; i++)
			{
				if (OperationComparer.Compare(data, dataList[i]) != 0)
				{
					break;
				}

				if (dataList[i].JobId == data.JobId || dataList[i].JobId.IsNullOrEmpty())
				{
					msgIndex = i;
					dataList.RemoveAt(i);
					break;
				}
			}

			return msgIndex;
		}

		/// <summary>
		/// 是否有交集
		/// </summary>
		/// <param name="dataList"></param>
		/// <param name="refIndex"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		protected override bool CompareIntersectionData(List<T> dataList, int refIndex, T data)
		{
			T curData = dataList[refIndex];

			//1. 檢查前後相同的（有可能兩筆重疊）
			if (curData.IsIntersection(data))
			{
				return true;
			}

			//2. 往前找
			for (int i = refIndex - 1; i >= 0; i--)
			{
				T curData2 = dataList[i];
				//2.1.找到不會與目前資料產生交集的就可以提前結束了
				if (!curData2.IsIntersection(curData))
				{
					break;
				}
				//2.2 檢查是否有交集
				if (curData2.IsIntersection(data))
				{
					return true;
				}
			}

			//3. 往後找
			if ((refIndex + 1) < dataList.Count)
			{
				T curData3 = dataList[refIndex + 1];
				if (curData3.IsIntersection(data))
				{
					return true;
				}
			}

			return false;
		}

		public T GetPreData(DateTime stdTime)
		{
			T retData = default(T);

			ICustomComparer<T, DateTime> preComparer = PreComparer as ICustomComparer<T, DateTime>;
			if (preComparer == null)
				return retData;

			List<T> dataList = this;
			if (dataList.Count == 0)
				return retData;

			// A negative index raises ValidationException. Index 0 means nothing lies before
			// stdTime, so the result is null; otherwise the entry just before the located index is
			// returned.
			int dataIndex = LocationIndex(stdTime, preComparer);

			if (dataIndex < 0)
			{
				throw new ValidationException(_ErrMsg.L10N());
			}
			else if (dataIndex == 0)
			{
				return retData;
			}
			else
			{
				retData = dataList[dataIndex - 1];
			}

			return retData;
		}

		public T GetNextData(DateTime stdTime)
		{
			T retData = default(T);

			ICustomComparer<T, DateTime> nextComparer = NextComparer as ICustomComparer<T, DateTime>;
			if (nextComparer == null)
				return retData;

			List<T> dataList = this;
			if (dataList.Count == 0)
				return retData;

			// An index equal to Count means nothing lies after stdTime, so the result is null;
			// otherwise the entry at the index itself is returned.
			int dataIndex = LocationIndex(stdTime, nextComparer);

			if (dataIndex < 0)
			{
				throw new ValidationException(_ErrMsg.L10N());
			}
			else if (dataIndex == dataList.Count)
			{
				return retData;
			}
			else
			{
				retData = dataList[dataIndex];
			}

			return retData;
		}
	}
}
