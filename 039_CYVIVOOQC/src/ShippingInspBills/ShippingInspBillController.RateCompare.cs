/*
 * Serves year-over-year and month-over-month statistics for finished-product shipping inspections,
 * built from the shipping bill report data and from audited OQC failure-handling records. Each
 * endpoint reads the requested analysis type, then the year, month or day from the date argument,
 * and rejects a missing month or year with a localized validation error. It then aggregates the
 * matching rows in memory into pass rates, quantity totals or handling-mode shares. When the year
 * is not supplied, the current year is used as the default.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.Common;

namespace CYVIVO.OQC.ShippingInspBills
{
	public partial class ShippingInspBillController : CYVIVO.QMS.Common.BillBaseController, CYVIVO.QMS.ApiInterface.IInspBillInterface
	{
		/// <summary>
		/// Returns the pass rate for each period of the chosen year or month, paired with the rate
		/// for the same period one year earlier. A Year request groups rows by month, and a Month
		/// request groups them by day.
		/// </summary>
		[ApiService("获取成品检验批次合格率同比数据")]
		[return: ApiReturn("成品检验批次合格率同比数据集合. 参数类型: InspBillCompareInfoList")]
		public virtual CYVIVO.QMS.ApiModel.DataAnalysis.InspBillCompareInfoList GetInspBillRateCompareInfo(CYVIVO.QMS.ApiModel.DataAnalysis.InspBillRateDateType date)
		{
			CYVIVO.QMS.ApiModel.DataAnalysis.InspBillCompareInfoList result = new CYVIVO.QMS.ApiModel.DataAnalysis.InspBillCompareInfoList();
			var qurey = this.Query<CYVIVO.OQC.Reports.PrepareDataForShipBillReport>();
			var lastquery = this.Query<CYVIVO.OQC.Reports.PrepareDataForShipBillReport>();
			// The year falls back to the current year, so a Month request without a year compares
			// the current year with the one before it.
			int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
			int lastyear = year - 1;
			if (date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Year)
			{
				if (!date.Year.HasValue)
					throw new CYVIVO.Domain.Validation.ValidationException(messageTip_NoChooseAnalyseYear.L10N());
				qurey.Where(p => p.Year == date.Year);
				lastquery.Where(p => p.Year == date.Year - 1);
				lastyear = date.Year.Value - 1;
			}
			else if (date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Month)
			{
				if (!date.Month.HasValue)
					throw new CYVIVO.Domain.Validation.ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
				qurey.Where(p => p.Year == year && p.Month == date.Month);
				lastquery.Where(p => p.Year == lastyear && p.Month == date.Month);
			}
			// The pass sum is cast to double before dividing, so 45 passed of 50 gives 0.9 rather
			// than integer 0.
			var list = date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Year
					   ? qurey.ToList().GroupBy(p => p.Month).Select(p => new { Key = p.Key, PassQty = p.Sum(g => g.PassQty), TotalQty = p.Sum(g => g.TotalQty), rate = (double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty) })
					   : qurey.ToList().GroupBy(p => p.Day).Select(p => new { Key = p.Key, PassQty = p.Sum(g => g.PassQty), TotalQty = p.Sum(g => g.TotalQty), rate = (double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty) });

			var lastList = date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Year
					   ? lastquery.ToList().GroupBy(p => p.Month).Select(p => new { Key = p.Key, PassQty = p.Sum(g => g.PassQty), TotalQty = p.Sum(g => g.TotalQty), rate = (double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty) })
					   : lastquery.ToList().GroupBy(p => p.Day).Select(p => new { Key = p.Key, PassQty = p.Sum(g => g.PassQty), TotalQty = p.Sum(g => g.TotalQty), rate = (double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty) });

			var resultList = new List<CYVIVO.QMS.ApiModel.DataAnalysis.InspBillCompareInfo>();
			foreach (var item in list)
			{
				var resultItem = new CYVIVO.QMS.ApiModel.DataAnalysis.InspBillCompareInfo();
				resultItem.Rate = item.rate;
				// In Year mode the key is a month number, giving the first of that month. In Month
				// mode the key is a day number within the chosen month of the resolved year.
				resultItem.Date = date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Year ? new DateTime(date.Year.Value, item.Key, 1) : new DateTime(year, date.Month.Value, item.Key);
				// The match is by key alone, so month 3 of this year pairs with month 3 of last
				// year. If there is no counterpart, LastRate keeps its default value.
				var lastone = lastList.FirstOrDefault(p => p.Key == item.Key);
				if (lastone != null) resultItem.LastRate = lastone.rate;
				resultList.Add(resultItem);
			}
			result.RateComplareList = resultList;
			return result;
		}

		/// <summary>
		/// Totals the inspected and passed quantities for the chosen period, alongside the same
		/// period a year earlier. In Month mode it also adds the previous calendar month.
		/// </summary>
		[ApiService("获取成品检验批次数同比环比数据")]
		[return: ApiReturn("获取成品检验批次数同比环比数据集合. 参数类型: InspBillQtyCompareInfo")]
		public virtual CYVIVO.QMS.ApiModel.DataAnalysis.InspBillQtyCompareInfo GetInspBillQtyCompareInfo(CYVIVO.QMS.ApiModel.DataAnalysis.InspBillRateDateType date)
		{
			// This starting value is replaced in both the Year and Month branches. For any other
			// type, the result carries zero quantities and unset dates.
			int lastyear = DateTime.Now.Year - 1; //去年的年份
			int Qty = 0; //数量
			int PassQty = 0; //合格数量
			var result = new CYVIVO.QMS.ApiModel.DataAnalysis.InspBillQtyCompareInfo();
			if (date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Year)
			{
				if (!date.Year.HasValue)
					throw new CYVIVO.Domain.Validation.ValidationException(messageTip_NoChooseAnalyseYear.L10N());
				var list = QueryForBillReport().Where(p => p.Year == date.Year).ToList();
				lastyear = date.Year.Value - 1;
				Qty = list.Sum(p => p.TotalQty);
				PassQty = list.Sum(p => p.PassQty);
				var Lastlist = QueryForBillReport().Where(p => p.Year == lastyear).ToList();
				result.LastYearQty = Lastlist.Sum(p => p.TotalQty);
				result.LastYearPassQty = Lastlist.Sum(p => p.PassQty);
				result.date = new DateTime(date.Year.Value, 1, 1);
				result.LastYear = new DateTime(lastyear, 1, 1);
			}
			else if (date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Month)
			{
				if (!date.Month.HasValue)
					throw new CYVIVO.Domain.Validation.ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
				int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
				int month = date.Month.Value;
				lastyear = year - 1;
				// Stepping back from the first of the month handles the year boundary: month 1 of
				// year Y gives month 12 of Y-1.
				var lastmonth = new DateTime(year, month, 1).AddMonths(-1);
				var list = QueryForBillReport().Where(p => p.Year == year && p.Month == month).ToList();
				Qty = list.Sum(p => p.TotalQty);
				PassQty = list.Sum(p => p.PassQty);
				var Lastlist = QueryForBillReport().Where(p => p.Year == lastyear && p.Month == date.Month).ToList();
				result.LastYearQty = Lastlist.Sum(p => p.TotalQty);
				result.LastYearPassQty = Lastlist.Sum(p => p.PassQty);
				var lastMonthList = QueryForBillReport().Where(p => p.Year == lastmonth.Year && p.Month == lastmonth.Month).ToList();
				result.LastMonthPassQty = lastMonthList.Sum(p => p.PassQty);
				result.LastMonthQty = lastMonthList.Sum(p => p.TotalQty);
				result.date = new DateTime(year, month, 1);
				// The returned dates are always the first day of each compared month, or the first
				// of January in Year mode.
				result.LastYear = new DateTime(lastyear, month, 1);
				result.LastMonth = new DateTime(lastmonth.Year, lastmonth.Month, 1);
			}
			result.Qty = Qty;
			result.PassQty = PassQty;
			return result;
		}

		/// <summary>
		/// Reports how audited OQC failure records split across handling modes for a year, a month
		/// or a single day, each mode's share taken from the record count.
		/// </summary>
		[ApiService("获取不合格处理情况数据")]
		[return: ApiReturn("获取不合格处理情况数据集合. 参数类型: InspBillRateInfo")]
		public virtual CYVIVO.QMS.ApiModel.DataAnalysis.FailModeInfoList GetInspBillFailModeInfo(CYVIVO.QMS.ApiModel.DataAnalysis.InspBillRateDateType date)
		{
			var result = new QMS.ApiModel.DataAnalysis.FailModeInfoList();
			// Every audited OQC record is loaded first, and the date filtering below then runs in
			// memory on DecisionDate.
			var allList = this.Query<CYVIVO.QMS.AuditFailedList.FailedListAudit>().Where(p => p.InspectionType == InspectionType.OQC && p.AudittingState == AudittingState.Auditted).ToList();
			int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
			IEnumerable<CYVIVO.QMS.AuditFailedList.FailedListAudit> list = null;
			if (date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Year)
			{
				if (!date.Year.HasValue)
					throw new CYVIVO.Domain.Validation.ValidationException(messageTip_NoChooseAnalyseYear.L10N());
				if (date.Year.HasValue)
					year = date.Year.Value;
				list = allList.Where(p => p.DecisionDate.Value.Year == year);
			}
			else if (date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Month)
			{
				if (!date.Month.HasValue)
					throw new CYVIVO.Domain.Validation.ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
				if (date.Year.HasValue)
					year = date.Year.Value;
				list = allList.Where(p => p.DecisionDate.Value.Year == year && p.DecisionDate.Value.Month == date.Month);
			}
			else if (date.Type == QMS.ApiModel.DataAnalysis.AnalysisTimeType.Day)
			{
				if (!date.Day.HasValue || !date.Month.HasValue)
					throw new CYVIVO.Domain.Validation.ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
				// Day mode needs both a month and a day. It uses the supplied year, or the current
				// year when none is given.
				list = allList.Where(p => p.DecisionDate.Value.Year == year && p.DecisionDate.Value.Month == date.Month && p.DecisionDate.Value.Day == date.Day);
			}
			// The total is the record count for the selected period, and it is the denominator for
			// every mode's share. For example, 3 records of one mode out of 12 gives a rate of
			// 0.25.
			int total = list.Count();
			var items = list.GroupBy(p => p.ProcessMode).Select(p => new { processmode = p.Key, Qty = p.Count(), rate = (double)p.Count() / total });
			var result_itams = new List<QMS.ApiModel.DataAnalysis.FailModeInfo>();
			foreach (var item in items)
			{
				var resultitem = new CYVIVO.QMS.ApiModel.DataAnalysis.FailModeInfo();
				resultitem.Rate = item.rate;
				// Only the rate and the mode's label reach the result.
				resultitem.ProcessMode = item.processmode.ToLabel();
				result_itams.Add(resultitem);
			}
			result.FailModeList = result_itams;
			return result;
		}
	}
}
