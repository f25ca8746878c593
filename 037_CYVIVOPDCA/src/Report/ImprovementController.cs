/*
 * Runs the improvement-bill workflow. It reports closure statistics and monthly close-rate trends,
 * builds filtered bill lists, moves bills between workflow states, copies permanent measures into
 * an experience library, and creates new bills from inspection report events. Each bill carries a
 * BillState and a set of OperationLog rows. Passing a step appends a log. Each of the three reject
 * paths sends the bill back to ReasonAnalysis and calls ClearLogForReject, which deletes every log
 * except the ToInitiate ones. GetNextState picks the next node from the PresetNodes row for the
 * bill's source. The Closed log written on a submitted effect verification gives the close time
 * that the closure statistics read.
 */
using CYVIVO.Api;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Core.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages.PDCA;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.PDCA.ApiModel;
using CYVIVO.PDCA.Common;
using CYVIVO.PDCA.Experiences;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.QMS.Common;
using CYVIVO.Utils;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using DateRange = CYVIVO.ObjectModel.DateRange;

namespace CYVIVO.PDCA.Report
{
    /// <summary>
    /// 改善清单处理控制器
    /// </summary>
    public class ImprovementController : DomainController, ICreatePdcaReportEvent
    {
        /// <summary>
        /// Group and title keys that GetImprovementTrend passes to
        /// BillBaseController.GetQuotaTargetSetting to find the configured close-rate target.
        /// </summary>
        private const string _groupName = "持续改进";
        private const string _title = "改善关闭率";

        #region 获取取改善关闭率统计数据
        /// <summary>
        /// 获取改善关闭率统计数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [SuppressMessage("GFCop.Rule", "GFCop3000:ComponentNameChgRule", Justification = "<暂挂>")]
		[SuppressMessage("GFCop.Rule", "GFCop3001:SourceSplitRule", Justification = "<暂挂>")]
        [ApiService("获取改善关闭率情况")]
        [return: ApiReturn("改善关闭率情况集合. 参数类型: ImprovementInfoList")]
        public virtual ImprovementInfoList GetImprovementInfos(InspBillRateDateType date)
        {
            // Loads the improvements initiated in the selected year or month. Their operation logs
            // are eager-loaded because each per-source summary reads the SubmitDate of the Closed
            // log. Returns three summaries.
            var improvementInfoList = new ImprovementInfoList();
            //取得 改善对策清单
            var query = this.Query<Improvement>();
            // Month mode builds its range in the year taken from the current clock; only Year mode
            // reads date.Year.
            var nowYear = DateTime.Now.Year;
            List<Improvement> datalist;
            // Any Type other than Year is treated as a month selection.
            if (date.Type == AnalysisTimeType.Year)
            {
                if (!date.Year.HasValue)
                    throw new InvalidOperationException("未选择要分析的年份。".L10N());
                // The range is half-open: it starts at midnight on 1 January of the chosen year
                // and runs up to, but not including, midnight on 1 January of the next year.
                DateTime startTime = new DateTime(date.Year.Value, 1, 1);
                DateTime endTime = startTime.AddYears(1);
                // Bills with a null InitiateDate fail both comparisons and are left out. The outer
                // ToList turns the framework's entity list into the List<Improvement> that the
                // helpers take.
                datalist = query.Where(p => p.InitiateDate >= startTime && p.InitiateDate < endTime).ToList(loadOptions: new EagerLoadOptions().LoadWith(Improvement.OpertionLogsProperty)).ToList();
            }
            else
            {
                if (!date.Month.HasValue)
                {
                    throw new InvalidOperationException("未选择要分析的月份。".L10N());
                }
                // Runs from the 1st of the chosen month to the 1st of the next. AddMonths rolls
                // December into January of the following year, so month 12 still covers the whole
                // month. A month value outside 1 to 12 makes the DateTime constructor throw
                // ArgumentOutOfRangeException.
                DateTime startTime = new DateTime(nowYear, date.Month.Value, 1);
                DateTime endTime = startTime.AddMonths(1);
                datalist = query.Where(p => p.InitiateDate >= startTime && p.InitiateDate < endTime).ToList(loadOptions: new EagerLoadOptions().LoadWith(Improvement.OpertionLogsProperty)).ToList();
            }
            // Each helper filters the same list by its own ProblemSource. Bills from any other
            // source, such as Management, appear in none of the three summaries.
            ImprovementInfo pqcInfo = GetPqcinfolist(datalist);
            ImprovementInfo iqcInfo = GetIqcinfolist(datalist); 
            ImprovementInfo oqcInfo = GetOqcinfolist(datalist);
            // The result order is OQC, IQC, PQC, not the order in which the summaries were
            // computed above.
            List<ImprovementInfo> infoList = new List<ImprovementInfo>() { oqcInfo, iqcInfo, pqcInfo };
            improvementInfoList.ImproveList = infoList;
            return improvementInfoList;
        }

        /// <summary>
        /// 获取过程改善关闭率情况
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [SuppressMessage("GFCop.Rule", "GFCop3000:ComponentNameChgRule", Justification = "<暂挂>")]
		[SuppressMessage("GFCop.Rule", "GFCop3001:SourceSplitRule", Justification = "<暂挂>")]
        private ImprovementInfo GetPqcinfolist(List<Improvement> data)
        {
            // Summarises PQC bills. CloseQty counts the Closed bills. The five ClosePeriod fields
            // give each bucket's share of CloseQty, bucketed by the time from InitiateDate to the
            // first Closed log. ImproveQty and the three Period fields describe bills still open,
            // bucketed by their age today. GetIqcinfolist and GetOqcinfolist repeat this logic for
            // their sources.
            var imrpovementInfo = new ImprovementInfo();
            var pqcimprovement = data.Where(p => p.Source == ProblemSource.PQC).ToList();
            var closeData = pqcimprovement.Where(p => p.State == BillState.Closed).ToList();
            imrpovementInfo.CloseQty = closeData.Count;
            imrpovementInfo.Source = "过程改善关闭情况".L10N();
            int pqcThreeDaysCloseQty = 0;
            int pqcThreeToFiveCloseQty = 0;
            int pqcFiveToSevenCloseQty = 0;
            int pqcSevenToFifteenCloseQty = 0;
            int pqcOverFifteenCloseQty = 0;
            //已完成的3 5 7 15天内的各个数量
            closeData.ForEach(p =>
            {
                // The first Closed log supplies the close time. A Closed bill without such a log
                // is skipped here but still counts in CloseQty, so the five shares can sum to less
                // than 1.
                var submitDate = p.OpertionLogs.FirstOrDefault(k => k.State == BillState.Closed)?.SubmitDate;
                if (submitDate == null)
                    return;
                // A missing InitiateDate falls back to the current time. That is later than any
                // past close time, so such a bill lands in no bucket.
                var startDate = p.InitiateDate ?? DateTime.Now;
                // Each bucket excludes its lower bound and includes its upper bound. Example: with
                // InitiateDate at 08:00 on day 0, a close at 08:00 on day 3 counts as within 3
                // days, while a close at 08:01 on day 3 counts as 3 to 5 days. A close at or
                // before the start time matches no branch.
                if (startDate < submitDate && startDate.AddDays(3) >= submitDate)
                    pqcThreeDaysCloseQty++;
                else if (startDate.AddDays(3) < submitDate && startDate.AddDays(5) >= submitDate)
                    pqcThreeToFiveCloseQty++;
                else if (startDate.AddDays(5) < submitDate && startDate.AddDays(7) >= submitDate)
                    pqcFiveToSevenCloseQty++;
                else if (startDate.AddDays(7) < submitDate && startDate.AddDays(15) >= submitDate)
                    pqcSevenToFifteenCloseQty++;
                else if (startDate.AddDays(15) < submitDate)
                    pqcOverFifteenCloseQty++;
            });
            // Shares are computed only when at least one bill is Closed; otherwise the fields keep
            // their defaults. Example: 10 closed bills with 4 in the first bucket give
            // ThreeDaysClosePeriod = 4 / 10 = 0.4.
            if (imrpovementInfo.CloseQty > 0)
            {
                var closeQty = imrpovementInfo.CloseQty;
                imrpovementInfo.ThreeDaysClosePeriod = (double)pqcThreeDaysCloseQty / closeQty;
                imrpovementInfo.ThreeToFiveClosePeriod = (double)pqcThreeToFiveCloseQty / closeQty;
                imrpovementInfo.FiveToSevenClosePeriod = (double)pqcFiveToSevenCloseQty / closeQty;
                imrpovementInfo.SevenToFifteenClosePeriod = (double)pqcSevenToFifteenCloseQty / closeQty;
                imrpovementInfo.OverFifteenClosePeriod = (double)pqcOverFifteenCloseQty / closeQty;
            }
            //取得未关闭的数据
            var improvementData = pqcimprovement.Where(p => (p.State == BillState.ReasonAnalysis || p.State == BillState.CounterSignature ||
              p.State == BillState.ProcessConfirmation || p.State == BillState.EfeectVerfication)).ToList();
            // Open means one of the four in-progress states: ReasonAnalysis, CounterSignature,
            // ProcessConfirmation or EfeectVerfication. ToInitiate and cancelled bills are counted
            // in neither group.
            var improveQty = improvementData.Count;
            imrpovementInfo.ImproveQty = improveQty;
            int pqcThreeToSevenQty = 0;
            int pqcSevenToFifteenQty = 0;
            int pqcOverFifteenQty = 0;
            improvementData.ForEach(p =>
            {
                // Age is measured against the clock at evaluation time, so the same data gives
                // different shares on different days. A bill open for 3 days or less lands in no
                // bucket, and so does one with no InitiateDate, whose start is taken as now.
                // Example: a bill started 10 days ago counts as SevenToFifteen.
                var now = DateTime.Now;
                var startDate = p.InitiateDate ?? now;
                if (startDate.AddDays(3) < now && startDate.AddDays(7) >= now)
                    pqcThreeToSevenQty++;
                else if (startDate.AddDays(7) < now && startDate.AddDays(15) >= now)
                    pqcSevenToFifteenQty++;
                else if (startDate.AddDays(15) < now)
                    pqcOverFifteenQty++;
            });
            // The same zero guard as for closed bills. Example: 5 open bills with 1 older than 15
            // days give OverFifteenPeriod 0.2.
            if (improveQty > 0)
            {
                imrpovementInfo.ThreeToSevenPeriod = (double)pqcThreeToSevenQty / improveQty;
                imrpovementInfo.SevenToFifteenPeriod = (double)pqcSevenToFifteenQty / improveQty;
                imrpovementInfo.OverFifteenPeriod = (double)pqcOverFifteenQty / improveQty;
            }
            return imrpovementInfo;
        }

        [SuppressMessage("GFCop.Rule", "GFCop3000:ComponentNameChgRule", Justification = "<暂挂>")]
		[SuppressMessage("GFCop.Rule", "GFCop3001:SourceSplitRule", Justification = "<暂挂>")]
        private ImprovementInfo GetIqcinfolist(List<Improvement> data)
        {
            // The same computation as GetPqcinfolist, restricted to ProblemSource.IQC bills; only
            // the source filter and the Source label differ.
            var imrpovementInfo = new ImprovementInfo();
            var iqcimprovement = data.Where(p => p.Source == ProblemSource.IQC).ToList();
            var closeData = iqcimprovement.Where(p => p.State == BillState.Closed).ToList();
            imrpovementInfo.CloseQty = closeData.Count;
            imrpovementInfo.Source = "物料改善关闭情况".L10N();
            int iqcThreeDaysCloseQty = 0;
            int iqcThreeToFiveCloseQty = 0;
            int iqcFiveToSevenCloseQty = 0;
            int iqcSevenToFifteenCloseQty = 0;
            int iqcOverFifteenCloseQty = 0;
            //已完成的3 5 7 15天内的各个数量
            closeData.ForEach(p =>
            {
                var submitDate = p.OpertionLogs.FirstOrDefault(k => k.State == BillState.Closed)?.SubmitDate;
                if (submitDate == null)
                    return;
                var startDate = p.InitiateDate ?? DateTime.Now;
                if (startDate < submitDate && startDate.AddDays(3) >= submitDate)
                    iqcThreeDaysCloseQty++;
                else if (startDate.AddDays(3) < submitDate && startDate.AddDays(5) >= submitDate)
                    iqcThreeToFiveCloseQty++;
                else if (startDate.AddDays(5) < submitDate && startDate.AddDays(7) >= submitDate)
                    iqcFiveToSevenCloseQty++;
                else if (startDate.AddDays(7) < submitDate && startDate.AddDays(15) >= submitDate)
                    iqcSevenToFifteenCloseQty++;
                else if (startDate.AddDays(15) < submitDate)
                    iqcOverFifteenCloseQty++;
            });
            if (imrpovementInfo.CloseQty > 0)
            {
                var closeQty = imrpovementInfo.CloseQty;
                imrpovementInfo.ThreeDaysClosePeriod = (double)iqcThreeDaysCloseQty / closeQty;
                imrpovementInfo.ThreeToFiveClosePeriod = (double)iqcThreeToFiveCloseQty / closeQty;
                imrpovementInfo.FiveToSevenClosePeriod = (double)iqcFiveToSevenCloseQty / closeQty;
                imrpovementInfo.SevenToFifteenClosePeriod = (double)iqcSevenToFifteenCloseQty / closeQty;
                imrpovementInfo.OverFifteenClosePeriod = (double)iqcOverFifteenCloseQty / closeQty;
            }
            //取得未关闭的数据
            var improvementData = iqcimprovement.Where(p => (p.State == BillState.ReasonAnalysis || p.State == BillState.CounterSignature ||
              p.State == BillState.ProcessConfirmation || p.State == BillState.EfeectVerfication)).ToList();
            var improveQty = improvementData.Count;
            imrpovementInfo.ImproveQty = improveQty;
            int iqcThreeToSevenQty = 0;
            int iqcSevenToFifteenQty = 0;
            int iqcOverFifteenQty = 0;
            improvementData.ForEach(p =>
            {
                var now = DateTime.Now;
                var startDate = p.InitiateDate ?? now;
                if (startDate.AddDays(3) < now && startDate.AddDays(7) >= now)
                    iqcThreeToSevenQty++;
                else if (startDate.AddDays(7) < now && startDate.AddDays(15) >= now)
                    iqcSevenToFifteenQty++;
                else if (startDate.AddDays(15) < now)
                    iqcOverFifteenQty++;
            });
            if (improveQty > 0)
            {
                imrpovementInfo.ThreeToSevenPeriod = (double)iqcThreeToSevenQty / improveQty;
                imrpovementInfo.SevenToFifteenPeriod = (double)iqcSevenToFifteenQty / improveQty;
                imrpovementInfo.OverFifteenPeriod = (double)iqcOverFifteenQty / improveQty;
            }
            return imrpovementInfo;
        }

        [SuppressMessage("GFCop.Rule", "GFCop3000:ComponentNameChgRule", Justification = "<暂挂>")]
		[SuppressMessage("GFCop.Rule", "GFCop3001:SourceSplitRule", Justification = "<暂挂>")]
        private ImprovementInfo GetOqcinfolist(List<Improvement> data)
        {
            // The same computation as GetPqcinfolist, restricted to ProblemSource.OQC bills; only
            // the source filter and the Source label differ.
            var imrpovementInfo = new ImprovementInfo();
            var oqcimprovement = data.Where(p => p.Source == ProblemSource.OQC).ToList();
            var closeData = oqcimprovement.Where(p => p.State == BillState.Closed).ToList();
            imrpovementInfo.CloseQty = closeData.Count;
            imrpovementInfo.Source = "成品改善关闭情况".L10N();
            int oqcThreeDaysCloseQty = 0;
            int oqcThreeToFiveCloseQty = 0;
            int oqcFiveToSevenCloseQty = 0;
            int oqcSevenToFifteenCloseQty = 0;
            int oqcOverFifteenCloseQty = 0;
            //已完成的3 5 7 15天内的各个数量
            closeData.ForEach(p =>
            {
                var submitDate = p.OpertionLogs.FirstOrDefault(k => k.State == BillState.Closed)?.SubmitDate;
                if (submitDate == null)
                    return;
                var startDate = p.InitiateDate ?? DateTime.Now;
                if (startDate < submitDate && startDate.AddDays(3) >= submitDate)
                    oqcThreeDaysCloseQty++;
                else if (startDate.AddDays(3) < submitDate && startDate.AddDays(5) >= submitDate)
                    oqcThreeToFiveCloseQty++;
                else if (startDate.AddDays(5) < submitDate && startDate.AddDays(7) >= submitDate)
                    oqcFiveToSevenCloseQty++;
                else if (startDate.AddDays(7) < submitDate && startDate.AddDays(15) >= submitDate)
                    oqcSevenToFifteenCloseQty++;
                else if (startDate.AddDays(15) < submitDate)
                    oqcOverFifteenCloseQty++;
            });
            if (imrpovementInfo.CloseQty > 0)
            {
                var closeQty = imrpovementInfo.CloseQty;
                imrpovementInfo.ThreeDaysClosePeriod = (double)oqcThreeDaysCloseQty / closeQty;
                imrpovementInfo.ThreeToFiveClosePeriod = (double)oqcThreeToFiveCloseQty / closeQty;
                imrpovementInfo.FiveToSevenClosePeriod = (double)oqcFiveToSevenCloseQty / closeQty;
                imrpovementInfo.SevenToFifteenClosePeriod = (double)oqcSevenToFifteenCloseQty / closeQty;
                imrpovementInfo.OverFifteenClosePeriod = (double)oqcOverFifteenCloseQty / closeQty;
            }
            //取得未关闭的数据
            var improvementData = oqcimprovement.Where(p => (p.State == BillState.ReasonAnalysis || p.State == BillState.CounterSignature ||
              p.State == BillState.ProcessConfirmation || p.State == BillState.EfeectVerfication)).ToList();
            var improveQty = improvementData.Count;
            imrpovementInfo.ImproveQty = improveQty;
            int oqcThreeToSevenQty = 0;
            int oqcSevenToFifteenQty = 0;
            int oqcOverFifteenQty = 0;
            improvementData.ForEach(p =>
            {
                var now = DateTime.Now;
                var startDate = p.InitiateDate ?? now;
                if (startDate.AddDays(3) < now && startDate.AddDays(7) >= now)
                    oqcThreeToSevenQty++;
                else if (startDate.AddDays(7) < now && startDate.AddDays(15) >= now)
                    oqcSevenToFifteenQty++;
                else if (startDate.AddDays(15) < now)
                    oqcOverFifteenQty++;
            });
            if (improveQty > 0)
            {
                imrpovementInfo.ThreeToSevenPeriod = (double)oqcThreeToSevenQty / improveQty;
                imrpovementInfo.SevenToFifteenPeriod = (double)oqcSevenToFifteenQty / improveQty;
                imrpovementInfo.OverFifteenPeriod = (double)oqcOverFifteenQty / improveQty;
            }
            return imrpovementInfo;
        }
        #endregion

        #region 获取取改善单关闭率趋势
        /// <summary>
        /// 获取取改善单关闭率趋势
        /// </summary>
        /// <param name="date">年份</param>
        [ApiService("获取改善关闭率情况趋势")]
        [return: ApiReturn("改善关闭率情况趋势. 参数类型: ImprovementInfoList")]
        public virtual InspBillRateInfoList GetImprovementTrend(InspBillRateDateType date)
        {
            // Accepts only a Year-type selection that carries a year; anything else throws before
            // any lookup.
            if (!date.Year.HasValue || date.Type != AnalysisTimeType.Year)
                throw new InvalidOperationException("未选择要分析的年份。".L10N());
            var billRateInfoList = new InspBillRateInfoList();
            // The close-rate target comes from BillBaseController's quota settings, looked up by
            // the group and title constants and the selected period.
            var quotaTargetService = AppRuntime.Service.Resolve<BillBaseController>();
            var quotaTargetInfo = quotaTargetService.GetQuotaTargetSetting(_groupName, _title, date);
            var query = this.Query<Improvement>();
            DateTime startTime = new DateTime(date.Year.Value, 1, 1);
            DateTime endTime = startTime.AddYears(1);
            // Bills are selected by InitiateDate within the year, while the grouping below uses
            // CreateDate.Month.
            var improvementDatas = query.Where(p => p.InitiateDate >= startTime && p.InitiateDate < endTime).ToList();
            // Only months with at least one bill get a point. Months appear in the order they
            // first occur in the query result, not sorted.
            List<int> month = improvementDatas.Select(p => p.CreateDate.Month).Distinct().ToList();
            List<InspBillRateInfo> inspBillRateInfos = new List<InspBillRateInfo>();
            foreach (int i in month)
            {
                var monthImprovementDatas = improvementDatas.Where(p => p.CreateDate.Month == i).ToList();
                var closeImprovementDatas = monthImprovementDatas.Where(p => p.State == BillState.Closed);
                int closeCount = closeImprovementDatas.Count();
                // The denominator counts every state except ToInitiate and CancelImprovement, plus
                // the Closed bills counted separately.
                var otherImprovementDatas = monthImprovementDatas.Where(p => p.State != BillState.Closed && p.State != BillState.ToInitiate && p.State != BillState.CancelImprovement);
                int otherCount = otherImprovementDatas.Count();
                // Example: a month with 3 Closed bills, 1 ReasonAnalysis bill and 2 ToInitiate
                // bills gives 3 / (1 + 3) = 0.75.
                double rate = (double)closeCount / (otherCount + closeCount);
                InspBillRateInfo inspBillRateInfo = new InspBillRateInfo();
                // Each point is dated the first day of its month in the selected year.
                inspBillRateInfo.AdmittedDate = new DateTime((int)date.Year, i, 1);
                inspBillRateInfo.Rate = rate;
                inspBillRateInfos.Add(inspBillRateInfo);
            }
            billRateInfoList.RateInfoList = inspBillRateInfos;
            //取得目标值
            if (quotaTargetInfo != null)
            {
                // Without a configured quota setting, Target keeps its default value.
                billRateInfoList.Target = (double)quotaTargetInfo.Target;
            }
            return billRateInfoList;
        } 
        #endregion

        /// <summary>
        /// 获取改善对策清单
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual EntityList<Improvement> GetImprovementList(ImprovementCriteria criteria = null, PagingInfo info = null)
        {
            // Builds the filtered query, then loads the page given by criteria.PagingInfo and
            // eager-loads the entity's view properties.
            var query = GetImprovementQuery(criteria, info);
            return query.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }

        /// <summary>
        /// 获取改善对策清单
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public virtual IEntityQueryer<Improvement> GetImprovementQuery(ImprovementCriteria criteria = null, PagingInfo info = null)
        {
            // Starts from all improvements; with null criteria the query is returned unfiltered.
            // Each filter below calls Where on the same queryer without reassigning it, so every
            // criterion that is set adds one more condition to query.
            var query = this.Query<Improvement>();
            if (criteria != null)
            {
                // Text criteria use Contains, so they match substrings. Empty values are skipped
                // through IsNotEmpty.
                if (criteria.CorrectionNo.IsNotEmpty()) query.Where(p => p.CorrectionNo.Contains(criteria.CorrectionNo));
                if (criteria.InspectionNo.IsNotEmpty()) query.Where(p => p.InspectionNo.Contains(criteria.InspectionNo));
                // The product filter needs both the Product reference and a positive ProductId.
                // The quality-category filter below follows the same rule.
                if (criteria.Product != null && criteria.ProductId > 0) query.Where(p => p.ProductId == criteria.ProductId);
                if (criteria.ProductName.IsNotEmpty()) query.Where(p => p.Product.Name.Contains(criteria.ProductName));
                if (criteria.QualityCategory != null && criteria.QualityCategoryId > 0) query.Where(p => p.QualityCategoryId == criteria.QualityCategoryId);
                if (criteria.QualityCategoryName.IsNotEmpty()) query.Where(p => p.QualityCategory.Name.Contains(criteria.QualityCategoryName));
                if (criteria.DefectDescription.IsNotEmpty()) query.Where(p => p.DefectDescription.Contains(criteria.DefectDescription));
                // DefectDescription matches the bill's own text, while DefectDescription1 matches
                // the description of the linked Defect.
                if (criteria.DefectDescription1.IsNotEmpty()) query.Where(p => p.Defect.Description.Contains(criteria.DefectDescription1));
                if (criteria.DefectLevel.IsNotEmpty()) query.Where(p => p.DefectLevel.Contains(criteria.DefectLevel));
                if (criteria.State != null) query.Where(p => p.State == criteria.State);
                if (criteria.Source != null) query.Where(p => p.Source == criteria.Source);
                if (criteria.InitiatorName.IsNotEmpty()) query.Where(p => p.Initiator.Name.Contains(criteria.InitiatorName));
                if (criteria.MeasureVerifiers.IsNotEmpty()) query.Where(p => p.MeasureVerifiers.Contains(criteria.MeasureVerifiers));
                if (criteria.EffectVerifierName.IsNotEmpty()) query.Where(p => p.EffectVerifier.Name.Contains(criteria.EffectVerifierName));
                // Each MakingDate bound is optional and inclusive, so a range with only BeginValue
                // keeps everything from that moment on.
                if (criteria.MakingDate != null && (criteria.MakingDate.BeginValue != null)) query.Where(p => p.MakingDate >= criteria.MakingDate.BeginValue);
                if (criteria.MakingDate != null && (criteria.MakingDate.EndValue != null)) query.Where(p => p.MakingDate <= criteria.MakingDate.EndValue);
            }
            return query;
        }

        /// <summary>
        /// 获取驳回信息集合
        /// </summary>
        /// <param name="improvement_id"></param>
        /// <returns></returns>
        public virtual List<RejectReason> GetRejectReasons(double improvement_id)
        {
            // Returns every reject reason of one improvement, oldest first. Sorting happens in
            // memory after the load with view properties.
            var query = this.Query<RejectReason>().Where(r => r.ImprovementId == improvement_id);
            return query.ToList(null, new EagerLoadOptions().LoadWithViewProperty()).OrderBy(r => r.RejectDate).ToList();
        }

        /// <summary>
        /// 取消改善
        /// </summary>
        /// <param name="improvement"></param>
        public virtual void Cancel(Improvement improvement)
        {
            //获取文件
            var cont = this.GetById<Improvement>(improvement.Id);
            //必须为待发起的文件才能取消，需要限制取消的状态
            if (improvement.CancelReason.IsNullOrWhiteSpace())
                throw new ValidationException("请填写取消改善原因。".L10N());
            // The state check reads the stored bill, not the caller's copy, so a stale client copy
            // cannot get past it. The reason check before it runs first and throws even when the
            // state is wrong.
            if (cont.State != BillState.ToInitiate)
                throw new ValidationException("只有状态为“待发起”的单据才能取消,请刷新列表数据。".L10N());
            // Only the reason and the state are taken from the argument, and no operation log is
            // written for a cancellation.
            cont.CancelReason = improvement.CancelReason;
            cont.State = BillState.CancelImprovement;
            //取消改善保存
            RepositoryFactory.Save(cont);
        }

        #region 过程确认驳回
        /// <summary>
        /// 过程确认驳回
        /// </summary>
        /// <param name="measures"></param>
        /// <param name="rejectreason"></param>
        public virtual void RejectFromConfirmation(List<ImproveMeasures> measures, RejectReason rejectreason)
        {
            // Fills the reject record (operator, Confirmation node, database time) before the
            // reason is validated. A blank reason therefore throws after these fields are set but
            // before anything is written.
            var repository = rejectreason.GetRepository() as EntityRepository;
            rejectreason.OperatorId = AppRuntime.IdentityId;
            rejectreason.RejectNode = RejectNode.Confirmation;
            rejectreason.RejectDate = repository.GetDbTime();
            double improvement_id = rejectreason.ImprovementId;
            if (rejectreason.Reason.IsNullOrWhiteSpace())
                throw new ValidationException("请填写驳回原因。".L10N());
            // The state change, the measure resets, the reject record and the log clean-up run in
            // one transaction scope that is completed only at the end.
            using (var scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {

                Improvement cont = this.GetById<Improvement>(improvement_id);
                // The bill goes back to ReasonAnalysis whatever the configured preset nodes are.
                cont.State = BillState.ReasonAnalysis;
                RepositoryFactory.Save(cont);
                measures.ForEach(m =>
                {
                    // Only the Ids of the passed measures are used. Each measure is reloaded,
                    // marked not executed, and given a fresh verify time from the database clock.
                    ImproveMeasures measure = this.GetById<ImproveMeasures>(m.Id);
                    measure.IsExcuted = YesNo.No;
                    measure.VerifyDate = repository.GetDbTime();
                    RepositoryFactory.Save(measure);
                });
                RepositoryFactory.Save(rejectreason);
                // After this, the bill's log trail holds only its ToInitiate entries, so later
                // passes start a fresh trail.
                ClearLogForReject(improvement_id);
                scope.Complete();
            }
        } 
        #endregion

        #region 过程确认通过
        /// <summary>
        /// 过程确认通过
        /// </summary>
        /// <param name="improvement"></param>
        /// <param name="measures"></param>
        /// <returns></returns>
        public virtual ImproveMeasuresInfo AcceptFromConfirmationBs(Improvement improvement, List<ImproveMeasures> measures)
        {
            using (var scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                // Each measure the caller confirms is reloaded by Id, marked executed, and stamped
                // with the database time before the bill's measures are read below.
                var repository = improvement.GetRepository() as EntityRepository;
                measures.ForEach(m =>
                {
                    ImproveMeasures measure = this.GetById<ImproveMeasures>(m.Id);
                    measure.IsExcuted = YesNo.Yes;
                    measure.VerifyDate = repository.GetDbTime();
                    RepositoryFactory.Save(measure);
                });

                //当前改善概要的id
                var improvementId = improvement.Id;

                //改善概要的实施计划集合
                List<double> problemList = this.Query<Problem>().Where(p => p.ImprovementId == improvementId).ToList().Select(p => p.Id).ToList();
                //获取改善概要下的所有对策
                var queryMeasure = this.Query<ImproveMeasures>();
                // With no problems no measures are loaded.
                if (problemList.Count > 0)
                    queryMeasure.Where(problemList.CreateContainsExpression<ImproveMeasures>("x", "ImproveProblemListId"));
                // The measures are read after the confirmations above were saved in this same
                // scope, so the check below sees them.
                var measureData = problemList.Count > 0 ? queryMeasure.ToList().ToList() : new List<ImproveMeasures>();
                //是否不存在确认人为当前登录人且没有执行的永久对策
                bool isAllConfirmSelf = !measureData.ToList().Exists(m => ((m.MeasureType == MeasureType.Permanent || m.MeasureType == 0) && m.IsExcuted == null && m.VerifierId == AppRuntime.IdentityId));
                //获取未确认的永久对策
                bool isConfirm = measureData.ToList().Exists(m => ((m.MeasureType == MeasureType.Permanent || m.MeasureType == 0) && (m.IsExcuted == YesNo.No || m.IsExcuted == null)));
                // isAllConfirmSelf is true when the current user has no permanent measure
                // (MeasureType Permanent or 0) still waiting with IsExcuted null. The bill
                // advances only when isConfirm finds no permanent measure with IsExcuted No or
                // null. Example: two permanent measures, one Yes and one null, leave the state
                // unchanged, but the pass log below is still written.
                if (!isConfirm)
                {
                    //改变其他种类的措施状态
                    measureData.ToList().Where(m => m.MeasureType == MeasureType.Preventive).ToList().ForEach(m =>
                    {
                        //给措施附加结果
                        m.IsExcuted = YesNo.Yes;
                        // Once every permanent measure is confirmed, the preventive measures are
                        // marked executed automatically, using the same database clock.
                        m.VerifyDate = repository.GetDbTime();
                        RepositoryFactory.Save(m);
                    });
                    //更改状态
                    Improvement objimprovement = GetById<Improvement>(improvement.Id);
                    // Both the caller's object and the stored copy receive the next state, so the
                    // returned Improvement shows it. GetNextState starts from the caller's State,
                    // not the stored one.
                    improvement.State = objimprovement.State = GetNextState(improvement.State, improvement.Source);
                    RepositoryFactory.Save(objimprovement);
                }

                //新增日志对象
                OperationLog operationLog = new OperationLog();
                // A ProcessConfirmation pass log is written on every call, whether or not the bill
                // advanced.
                operationLog.GenerateId();
                operationLog.State = BillState.ProcessConfirmation;
                operationLog.OperatorId = AppRuntime.IdentityId;
                operationLog.ImprovementId = improvement.Id;
                operationLog.Result = ResultType.Passed;
                // The log is also added to the caller's OpertionLogs, so the returned bill carries
                // it.
                improvement.OpertionLogs.Add(operationLog);
                operationLog.SubmitDate = repository.GetDbTime();
                RepositoryFactory.Save(operationLog);
                scope.Complete();
                // The response echoes the measures the caller sent, not the reloaded entities.
                // isAllConfirmSelf tells the client whether anything still waits on this user.
                var measuresList = new EntityList<ImproveMeasures>();
                //循环添加暂挂的改善措施
                measuresList.AddRange(measures);
                return new ImproveMeasuresInfo { Improvement = improvement, ImproveMeasuresList = measuresList, IsAllConfirmSelf = isAllConfirmSelf };
            }
        } 
        #endregion

        #region 会签通过
        /// <summary>
        /// 会签通过
        /// </summary>
        public virtual BillState AcceptFromSignature(double improvementId)
        {
            // 获取会签信息对象
            var signatureInfo = new SignatureInfo();
            // Builds a passing signature for the current user before the transaction starts. The
            // repository taken from it supplies the database time for the signature and for the
            // log.
            var repository = signatureInfo.GetRepository() as EntityRepository;
            //设置会签结论为通过
            signatureInfo.Conclusion = SignatureConclusion.Pass;
            signatureInfo.GenerateId();
            signatureInfo.SignatureDate = repository.GetDbTime();
            signatureInfo.SignerId = AppRuntime.IdentityId;
            signatureInfo.ImprovementId = improvementId;
            using (var scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                //改善概要ID
                double improvementid = signatureInfo.ImprovementId;
                //根据改善概要ID获取改善概要
                Improvement improvement = this.GetById<Improvement>(improvementid);
                // The signature is saved before the count below, so the current signer is already
                // included.
                RepositoryFactory.Save(signatureInfo);
                //获取实施计划集合
                var problemdata = Query<Problem>().Where(p => p.ImprovementId == improvementid).ToList().Select(p => p.Id).ToList();
                //获取改善概要下的所有对策
                var measuredata = Query<ImproveMeasures>();
                // With no problems no measures are read, so there are no principals.
                if (problemdata.Count > 0)
                    measuredata.Where(problemdata.CreateContainsExpression<ImproveMeasures>("x", "ImproveProblemListId"));
                var measuresList = problemdata.Count > 0 ? measuredata.ToList().ToList() : new List<ImproveMeasures>();
                //获取所有对策负责人
                List<double> measurePrincipal = measuresList.Where(p => p.PrincipalId != null).Select(m => m.PrincipalId.Value).Distinct().ToList();
                // The bill advances only when each distinct measure principal has at least one
                // passing signature. Example: with principals A, B and C and passes from A and B,
                // 3 > 2 and nothing changes; once C passes, 3 = 3 and GetNextState runs. Signers
                // who are not principals are ignored. With no principals, the bill advances at
                // once.
                var signatureData = Query<SignatureInfo>().Where(s => s.ImprovementId == improvementid && s.Conclusion == SignatureConclusion.Pass);
                //将想妥办过的人放在一张表里
                var signatureId = signatureData.Where(measurePrincipal.CreateContainsExpression<SignatureInfo>("x", "SignerId")).ToList().Select(s => s.SignerId).Distinct().ToList();
                //对比集合长度，当对策负责人数大于会签表中人数时不改变该条单据的状态
                if (!(measurePrincipal.Count > signatureId.Count))
                {
                    //改变问题点对应的状态
                    improvement.State = GetNextState(improvement.State, improvement.Source);
                    RepositoryFactory.Save(improvement);
                }
                //新增日志对象
                OperationLog operationLog = new OperationLog();
                operationLog.GenerateId();
                // A CounterSignature pass log is written on every call, even while other
                // principals still have to sign.
                operationLog.State = BillState.CounterSignature;
                operationLog.OperatorId = AppRuntime.IdentityId;
                operationLog.ImprovementId = improvement.Id;
                operationLog.Result = ResultType.Passed;
                improvement.OpertionLogs.Add(operationLog);
                operationLog.SubmitDate = repository.GetDbTime();
                RepositoryFactory.Save(operationLog);
                scope.Complete();
                // Returns the state after this call, which stays the same until all principals
                // have signed.
                return improvement.State;
            }
        } 
        #endregion

        #region 会签驳回
        /// <summary>
        /// 会签驳回
        /// </summary>
        /// <param name="rejectreason"></param>
        public virtual BillState RejectFromSignature(RejectReason rejectreason)
        {
            var repository = rejectreason.GetRepository() as EntityRepository;
            // The reason is validated before any field is filled in, unlike in
            // RejectFromConfirmation.
            if (rejectreason.Reason.IsNullOrWhiteSpace())
                throw new ValidationException("请填写驳回原因。".L10N());
            rejectreason.GenerateId();
            rejectreason.OperatorId = AppRuntime.IdentityId;
            rejectreason.RejectNode = RejectNode.Signature;
            rejectreason.RejectDate = repository.GetDbTime();
            // A signature with a Reject conclusion is stored next to the reject reason. Both are
            // stamped with the current user and the database time.
            var signatureInfo = new SignatureInfo();
            signatureInfo.Conclusion = SignatureConclusion.Reject;
            signatureInfo.GenerateId();
            signatureInfo.SignatureDate = repository.GetDbTime();
            signatureInfo.SignerId = AppRuntime.IdentityId;
            signatureInfo.ImprovementId = rejectreason.ImprovementId;
            using (var scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                //获取改善概要ID
                double improvementid = signatureInfo.ImprovementId;
                //获取改善概要
                Improvement improvement = this.GetById<Improvement>(improvementid);
                RepositoryFactory.Save(signatureInfo);
                RepositoryFactory.Save(rejectreason);
                // The state returns to ReasonAnalysis however far the bill had advanced, and the
                // logs are cleared in the same transaction.
                improvement.State = BillState.ReasonAnalysis;
                RepositoryFactory.Save(improvement);
                ClearLogForReject(improvement.Id);

                scope.Complete();
                return improvement.State;
            }
        } 
        #endregion

        /// <summary>
        /// 效果验证驳回
        /// </summary>
        /// <param name="rejectreason"></param>
        public virtual BillState RejectFromEffectVerification(RejectReason rejectreason)
        {
            // Follows the same pattern as the signature reject, but records the Verification node
            // and stores no signature.
            var repository = rejectreason.GetRepository() as EntityRepository;
            if (rejectreason.Reason.IsNullOrWhiteSpace())
                throw new ValidationException("请填写驳回原因。".L10N());
            rejectreason.GenerateId();
            rejectreason.OperatorId = AppRuntime.IdentityId;
            rejectreason.RejectNode = RejectNode.Verification;
            rejectreason.RejectDate = repository.GetDbTime();
            using (var scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                //获取改善概要ID
                double improvementid = rejectreason.ImprovementId;
                //获取改善概要
                Improvement improvement = this.GetById<Improvement>(improvementid);
                RepositoryFactory.Save(rejectreason);
                // The bill always returns to ReasonAnalysis, and its logs after initiation are
                // cleared within the scope.
                improvement.State = BillState.ReasonAnalysis;
                RepositoryFactory.Save(improvement);
                ClearLogForReject(improvement.Id);
                scope.Complete();
                return improvement.State;
            }
        }

        #region 效果验证通过
        /// <summary>
        /// 效果验证通过
        /// </summary>
        /// <param name="improvement"></param>
        /// <param name="submit"></param>
        public virtual BillState SaveFromEffectVerification(Improvement improvement, bool submit)
        {
            using (var scope =
                DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                var repository = improvement.GetRepository() as EntityRepository;
                // Only the verification fields are copied onto the stored bill; the rest of the
                // caller's object is ignored. With submit false this is a draft save, and the
                // state stays as stored.
                Improvement storedImprovement = this.GetById<Improvement>(improvement.Id);
                storedImprovement.VerifyDate = improvement.VerifyDate;
                storedImprovement.VerifyNo = improvement.VerifyNo;
                storedImprovement.Batch = improvement.Batch;
                storedImprovement.Conclusion = improvement.Conclusion;
                storedImprovement.EffectVerifierId = improvement.EffectVerifierId;
                storedImprovement.Summarize = improvement.Summarize;
                if (submit)
                {
                    // Submitting closes the bill directly rather than through GetNextState. It
                    // writes an EfeectVerfication pass log and then a Closed log; the SubmitDate
                    // of the Closed log is the close time that the closure statistics read.
                    storedImprovement.State = BillState.Closed;
                    OperationLog operationLog = new OperationLog();
                    operationLog.GenerateId();
                    operationLog.State = BillState.EfeectVerfication;
                    operationLog.OperatorId = AppRuntime.IdentityId;
                    operationLog.ImprovementId = improvement.Id;
                    operationLog.Result = ResultType.Passed;
                    improvement.OpertionLogs.Add(operationLog);
                    operationLog.SubmitDate = repository.GetDbTime();
                    RepositoryFactory.Save(operationLog);
                    operationLog = new OperationLog();
                    operationLog.GenerateId();
                    operationLog.State = BillState.Closed;
                    operationLog.OperatorId = AppRuntime.IdentityId;
                    operationLog.ImprovementId = improvement.Id;
                    operationLog.Result = ResultType.Passed;
                    improvement.OpertionLogs.Add(operationLog);
                    operationLog.SubmitDate = repository.GetDbTime();
                    RepositoryFactory.Save(operationLog);
                    // 回写经验数据到经验库
                    WirteBackExperience(improvement.Id);
                }
                // The experience write-back runs before the stored bill is saved, in the same
                // scope. WirteBackExperience reloads the bill by Id, so it works from the stored
                // problems and measures.
                RepositoryFactory.Save(storedImprovement);
                scope.Complete();
                return storedImprovement.State;
            }
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// Marks every operation log of the bill as deleted, except those with state ToInitiate,
        /// and saves them in one call. Each caller runs it inside its own transaction scope, so the
        /// deletion commits together with the state change.
        /// </summary>
        private void ClearLogForReject(double improvement_id)
        {
            //驳回单据之后，需要将该单据驳回节点及之后节点的操作日志以及会签信息删除掉
            var logs = this.Query<OperationLog>().Where(log => (log.ImprovementId == improvement_id && log.State != BillState.ToInitiate)).ToList();
            logs.ForEach(log => log.PersistenceStatus = PersistenceStatus.Deleted);
            RepositoryFactory.Save(logs);
        } 
        #endregion

        #region 获取并 构造鱼骨图数据
        /// <summary>
        /// 先根据缺陷ID查询改善概要列表，
        /// 根据改善概要ID，然后查询出对应的实施计划列表，
        /// 再根据实施计划ID查询出原因分析列表，
        /// 这时如果原因分析列表的TreePId为空则直接构建预览数据，如果不为空则根据原因分析
        /// 列表的的ID进行查找制作具体到第五层原因的预览数据。
        /// </summary>
        /// <param name="categoryId"></param>
        /// <param name="defect_id"></param>
        /// <param name="last_update_date"></param>
        /// <returns></returns>
        [SuppressMessage("GFCop.Rule", "GFCop3000:ComponentNameChgRule", Justification = "<暂挂>")]
		[SuppressMessage("GFCop.Rule", "GFCop3001:SourceSplitRule", Justification = "<暂挂>")]
        public virtual List<Improvement> GetFishboneDiagramData(double? categoryId, double defect_id, DateRange last_update_date)
        {
            // Reasons for the fishbone view come only from Closed bills for one defect. Optional
            // filters limit them by last update date (inclusive bounds) and by product category.
            var improvements = new List<Improvement>();
            var query = Query<Improvement>();
            if (last_update_date.BeginValue.HasValue)
                query.Where(p => p.UpdateDate >= last_update_date.BeginValue.Value);
            if (last_update_date.EndValue.HasValue)
                query.Where(p => p.UpdateDate <= last_update_date.EndValue.Value);
            query.Where(p => p.State == BillState.Closed);
            // The joins run from bill to item-category relation, to problem, to reason analysis.
            // Left joins add the parent reason and the defect, so a root reason still appears,
            // with a null ParentReason.
            query.Join<ItemCategoryRelation>((a, i) => a.ProductId == i.ItemId);
            query.Join<Problem>((a, b) => a.Id == b.ImprovementId);
            query.Join<Problem, ReasonAnalysis>("c", (b, c) => b.Id == c.ProblemId);
            query.LeftJoin<ReasonAnalysis, ReasonAnalysis>("re", (c, re) => c.TreePId == re.Id);
            query.LeftJoin<Problem, Defect>("d", (b, d) => b.DefectId == d.Id);
            // Projects one row per joined reason. These member names are the ones read back
            // through FishboneDiagramInfo below.
            query.Select<Problem, ReasonAnalysis, ReasonAnalysis, Defect>((a, b, c, re, d) => new
            {
                ReasonId = c.Id,
                Reason = c.Reason,
                ParentReason = re.Reason,
                ReasonCategory = c.Category,
                ReasonTreePId = c.TreePId,
                ProblemDefectId = b.DefectId,
                ProblemDefectDescription = d.Description
            });
            if (categoryId.HasValue)
                query.Where<ItemCategoryRelation>((a, i) => i.ItemCategoryId == categoryId);
            query.Where<Problem, Defect>((a, b, d) => b.DefectId == defect_id && b.DefectId == d.Id);
            // Reasons with null text are left out.
            query.Where<ReasonAnalysis>((a, c) => c.Reason != null);
            // A reason can repeat through the joins, for example when a product sits in two
            // categories, so rows are de-duplicated by ReasonId.
            var result = CYVIVO.Common.IEnumerableExtension.DistinctBy(query.ToList<FishboneDiagramInfo>(null), p => p.ReasonId).ToList();

            using (DbAccesserFactory.TransactionScope(PdcaEntityDataProvider.ConnectionStringName, System.Data.IsolationLevel.Unspecified))
            {
                Improvement improvement;
                foreach (var item in result)
                {
                    // Improvement serves only as a carrier here: Id holds the reason Id,
                    // CorrectionNo the reason text, VerifyNo the parent reason, Summarize the
                    // reason category, TreePId the parent reason Id, and DefectId the problem's
                    // defect. None of these objects is saved.
                    improvement = new Improvement { Id = item.ReasonId, CorrectionNo = item.Reason,  
                        VerifyNo = item.ParentReason, Summarize = item.ReasonCategory, TreePId = item.ReasonTreePId,
                        DefectId = item.ProblemDefectId};
                    // The defect description is loaded into DefectCodeDescriptionProperty, because
                    // there is no carrier field for it.
                    improvement.LoadProperty(Improvement.DefectCodeDescriptionProperty, item.ProblemDefectDescription);
                    improvements.Add(improvement);
                }
            }
            return improvements;
        } 
        #endregion

        /// <summary>
        /// 获取下一个节点
        /// </summary>
        /// <param name="current_state">当前节点</param>
        /// <param name="source">单据来源</param>
        /// <returns></returns>
        public virtual BillState GetNextState(BillState current_state, ProblemSource source)
        {
            // The base state is current_state, raised to ReasonAnalysis if it is earlier. The
            // no-preset path increments it, and it is returned unchanged when no preset branch
            // applies, for example for a bill that is already Closed.
            BillState state = current_state >= BillState.ReasonAnalysis ? current_state : BillState.ReasonAnalysis;

            // Only the first PresetNodes row for the source is used.
            var nodes = this.Query<PresetNodes>().Where(preset => preset.Source == source).FirstOrDefault();
            // Without a preset, the bill moves to the next BillState value, so every node is
            // visited in enum order.
            if (nodes == null)
                state = state + 1;
            else
            {
                // With a preset, the first enabled node after current_state wins, checked in the
                // order CounterSignature, ProcessConfirmation, EfeectVerfication, then Closed.
                // Example: from ReasonAnalysis, with counter-signature off and process
                // confirmation on, the result is ProcessConfirmation; with all three nodes off it
                // is Closed.
                if (current_state < BillState.CounterSignature && nodes.IsCounterSignature == true)
                    state = BillState.CounterSignature;
                else if (current_state < BillState.ProcessConfirmation && nodes.IsProcessConfirmation == true)
                    state = BillState.ProcessConfirmation;
                else if (current_state < BillState.EfeectVerfication && nodes.IsEffectVerification == true)
                    state = BillState.EfeectVerfication;
                else if (current_state < BillState.Closed)
                    state = BillState.Closed;
            }
            return state;
        }

        #region 回写经验
        /// <summary>
        /// 回写经验
        /// </summary>
        /// <param name="improvement_id"></param>
        public virtual void WirteBackExperience(double improvement_id)
        {
            // For each problem of the stored bill, only permanent measures tied to a reason
            // analysis are written back; measures without a ReasonAnalysisId are skipped.
            var improvement = this.GetById<Improvement>(improvement_id);
            var problems = improvement.ProblemList;
            problems.ForEach(problem =>
            {
                var measureList = problem.MeasureList.Where(m => m.MeasureType == MeasureType.Permanent && m.ReasonAnalysisId != null).ToList();
                var reasonAnalysisList = problem.ReasonAnalysisList;
                WirteBackExperienceHandleMeasure(measureList, reasonAnalysisList, problem, improvement);
            });
        }

        /// <summary>
        /// Turns each measure into an experience entry keyed by defect and reason chain, then
        /// attaches the measure and its descendants to that entry as experience measures.
        /// </summary>
        private void WirteBackExperienceHandleMeasure(List<ImproveMeasures> measureList, EntityList<ReasonAnalysis> reasonAnalysisList, Problem problem, Improvement improvement)
        {
            measureList.ForEach(measure =>
            {
                Experience experience = new Experience();
                // A measure whose reason is not in the problem's list, or whose reason has no
                // Category, produces nothing.
                var reasonanalysis = reasonAnalysisList.FirstOrDefault(reasonAnalysis => reasonAnalysis.Id == measure.ReasonAnalysisId.Value);
                if (reasonanalysis != null && reasonanalysis.Category != null)
                {
                    var level_reasonAnalysis = reasonanalysis;
                    List<ReasonAnalysis> levelList = new List<ReasonAnalysis>();
                    // Walks up from the measure's reason through TreePId, inserting at the front
                    // so that levelList[0] is the root. Example: root R0, child R1 and grandchild
                    // R2, with the measure on R2, give [R0, R1, R2], so MainReason is R0,
                    // FirstReason R1 and SecondReason R2. The walk stops at a reason with no
                    // parent, or one whose parent is not in the list.
                    while (level_reasonAnalysis != null)
                    {
                        levelList.Insert(0, level_reasonAnalysis);
                        if (level_reasonAnalysis.TreePId != null)
                        {
                            level_reasonAnalysis = reasonAnalysisList.FirstOrDefault(reasonAnalysis => reasonAnalysis.Id == level_reasonAnalysis.TreePId);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Up to six levels are stored. Deeper levels are not recorded, and unused
                    // level fields stay null.
                    if (levelList.Count > 0)
                        experience.MainReason = levelList[0].Reason;
                    if (levelList.Count > 1)
                        experience.FirstReason = levelList[1].Reason;
                    if (levelList.Count > 2)
                        experience.SecondReason = levelList[2].Reason;
                    if (levelList.Count > 3)
                        experience.ThirdReason = levelList[3].Reason;
                    if (levelList.Count > 4)
                        experience.FourthReason = levelList[4].Reason;
                    if (levelList.Count > 5)
                        experience.FifthReason = levelList[5].Reason;

                    experience.QualityType = problem.QualityType;
                    // DefectId is read through .Value, so the problem must have a defect, or this
                    // throws InvalidOperationException.
                    experience.DefectId = problem.DefectId.Value;
                    experience.IsWriteBack = true;
                    experience.ReasonCategory = reasonanalysis.Category.Value;
                    experience.QualityCategory = improvement.QualityCategory?.Code;
                    // An existing experience with the same defect and the same six reason levels
                    // is reused instead of creating another. Quality type, quality category and
                    // reason category are not part of this match.
                    var isExist = Query<Experience>().Where(e =>
                    e.DefectId == experience.DefectId &&
                    e.MainReason == experience.MainReason &&
                    e.FirstReason == experience.FirstReason &&
                    e.SecondReason == experience.SecondReason &&
                    e.ThirdReason == experience.ThirdReason &&
                    e.FourthReason == experience.FourthReason &&
                    e.FifthReason == experience.FifthReason).FirstOrDefault();
                    if (isExist == null)
                    {
                        experience.GenerateId();
                        RepositoryFactory.Save(experience);
                    }
                    else
                        experience = isExist;
                    // Collects the measure and all its descendants breadth-first through TreePId
                    // in the problem's MeasureList. The list grows while it is scanned, and
                    // descendants of any measure type are included.
                    var totalMeasures = problem.MeasureList;
                    List<ImproveMeasures> pushMeasure = new List<ImproveMeasures>();
                    pushMeasure.Add(measure);
                    int intIndex = 0;
                    while (intIndex < pushMeasure.Count)
                    {
                        var childMeasures = totalMeasures.Where(m => m.TreePId == pushMeasure[intIndex].Id).ToList();
                        pushMeasure.AddRange(childMeasures);
                        intIndex++;
                    }
                    // Measure texts are compared after lower-casing and trimming. Each new entry
                    // is also added to existsMeasures, so duplicates within this batch are skipped
                    // too.
                    var existsMeasures = Query<Measures>().Where(m => m.ExperienceId == experience.Id).ToList();
                    var newMeasures = new EntityList<Measures>();
                    pushMeasure.ForEach(pm =>
                    {
                        var isExistMeasures = existsMeasures.Exists(m => m.Measure.ToLower().Trim() == pm.ImproveMeasure.ToLower().Trim());
                        if (!isExistMeasures)
                        {
                            Measures m = new Measures();
                            m.GenerateId();
                            m.Measure = pm.ImproveMeasure;
                            m.ExperienceId = experience.Id;
                            m.IsWriteBack = true;
                            newMeasures.Add(m);
                            existsMeasures.Add(m);
                        }
                    });
                    // New measures are saved together, and only when there are any.
                    if (newMeasures.Count > 0)
                        RepositoryFactory.Save(newMeasures);
                }
            });
        } 
        #endregion

        #region 创造单号
        /// <summary>
        /// 产生流水码
        /// </summary>
        /// <returns></returns>
        public virtual string CreateBillNo()
        {
            // The numbering rule comes from the number configuration registered for Improvement;
            // without a rule, this throws ValidationException.
            NoConfigValue configValue = ConfigService.GetConfig(new NoConfig(), typeof(Improvement));
            if (configValue == null || configValue.BacodeRule == null)
                throw new ValidationException("未找到改善清单单号生成规则,请检查规则配置".L10N());
            var numberRuleController = AppRuntime.Service.Resolve<NumberRuleController>();
            // Requests one segment from that rule through NumberRuleController and returns the
            // first, or null if none comes back.
            return numberRuleController.GenerateSegment(configValue.BacodeRule.Id, 1).FirstOrDefault();
        } 
        #endregion

        public virtual EntityList<Measures> GetMeasures(double id)
        {
            // Returns the measures stored under one experience Id.
            var query = this.Query<Measures>();
            query.Where(p => p.ExperienceId == id);
            return query.ToList<Measures>();
        }
        #region 创建PDCA报告
        /// <summary>
        /// 创建PDCA报告 
        /// </summary>
        /// <param name="reportEvent">报告事件</param>
        public void GeneratePdcaReport(CreatePdcaReportEvent reportEvent)
        {
            // Creates a new bill in ToInitiate from an inspection report event. The bill is
            // numbered by CreateBillNo and stamped with the database time as MakingDate.
            var cont = new Improvement();
            var repository = cont.GetRepository() as EntityRepository;
            cont.CorrectionNo = CreateBillNo();
            cont.SourceBillId = reportEvent.BillId;
            cont.InspectionNo = reportEvent.BillNo;
            // No inspection type means a Management bill. Materials, incoming and inspec checks
            // map to IQC; WQ auto, process and repair checks map to PQC; WP FQC and OQC map to
            // OQC. Any other type leaves Source at its default, though SourceBillType is still
            // recorded.
            if (reportEvent.InspectionType == null)
                cont.Source = ProblemSource.Management;
            else
            {
                cont.SourceBillType = reportEvent.InspectionType;
                if (reportEvent.InspectionType == InspectionType.MaterialsCheck || reportEvent.InspectionType == InspectionType.IncomingCheck || reportEvent.InspectionType == InspectionType.InspecCheck) cont.Source = ProblemSource.IQC;
                else if (reportEvent.InspectionType == InspectionType.WQ_AutoCheck || reportEvent.InspectionType == InspectionType.WQ_ProcessCheck || reportEvent.InspectionType == InspectionType.WQ_RepairCheck) cont.Source = ProblemSource.PQC;
                else if (reportEvent.InspectionType == InspectionType.WP_FQC || reportEvent.InspectionType == InspectionType.WP_OQC) cont.Source = ProblemSource.OQC;
            }
            cont.BatchNo = reportEvent.BatchNo;
            cont.BatchQty = reportEvent.BatchQty;
            cont.ProductId = reportEvent.ItemId;
            cont.QualityCategoryId = reportEvent.QualityCategoryId;
            cont.DefectId = reportEvent.DefectId;
            cont.DefectLevel = reportEvent.DefectLevel;
            cont.DefectDescription = reportEvent.DefectDescription;
            cont.IsManuallyBuild = false;
            cont.SupplierId = reportEvent.SupplierId;
            cont.CustomerId = reportEvent.CustomerId;
            cont.WorkShopId = reportEvent.WorkShopId;
            cont.LineId = reportEvent.LineId;
            cont.WorkGroupId = reportEvent.WorkGroupId;
            cont.MakingDate = repository.GetDbTime();
            cont.IsSubmit = false;
            cont.State = BillState.ToInitiate;
            cont.WarehouseId = reportEvent.WarehouseId;
            cont.FactoryId = reportEvent.FactoryId;
            // The Id is generated before the problems are built, because each problem stores it as
            // ImprovementId.
            cont.GenerateId();
            // Builds one problem per defect in the event, marked rectified and not manually built.
            // DefectInfoList must not be null, or the foreach throws.
            foreach (DefectInfo defectInfo in reportEvent.DefectInfoList)
            {
                var problem = new Problem();
                problem.IsRectifyed = YesNo.Yes;
                problem.IsManuallyBuild = false;
                problem.DefectId = defectInfo.DefectId;
                problem.DefectLevel = defectInfo.DefectLevel;
                // QualityType arrives as a label and is converted to the enum through
                // EnumViewModel.LabelToEnum.
                problem.QualityType = (QualityType)EnumViewModel.LabelToEnum(defectInfo.QualityType, typeof(QualityType));
                problem.GenerateId();
                problem.ImprovementId = cont.Id;
                // An empty description falls back to the linked Defect's description, or to null
                // when the problem has no Defect.
                problem.DefectDescritption = defectInfo.DefectDescription.IsNotEmpty() ? defectInfo.DefectDescription : problem.Defect?.Description;
                cont.ProblemList.Add(problem);
            }
            // The problems hang on cont.ProblemList, and no separate save is made for them.
            RepositoryFactory.Save(cont);
        }
        #endregion

        #region 取得周数
        /// <summary>
        /// 取得周数
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual int GetWeekOfYear(DateTime dt)
        {
            // Weeks start on Monday, and week 1 is the week containing 1 January, even if it is
            // only one day long. Example: if 1 January is a Sunday, it forms week 1 alone, and the
            // Monday after it starts week 2.
            GregorianCalendar gc = new GregorianCalendar();
            int weekOfYear = gc.GetWeekOfYear(dt, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
            return weekOfYear;
        } 
        #endregion

        #region 获取改善单
        /// <summary>
        /// 根据词条ID获取改善单
        /// </summary>
        /// <param name="id">词条ID</param>
        /// <returns></returns>
        public virtual Improvement GetImprovement(double id)
        {
            return GetById<Improvement>(id);
        } 
        #endregion

        #region 处理永久对策
        /// <summary>
        /// 处理永久对策
        /// </summary>
        /// <param name="improvement"></param>
        public virtual void DealPermanentMeasures(Improvement improvement)
        {
            // Before saving, the measures of removed problems are adjusted. Root measures with a
            // negative Id are set to Unchanged, and permanent measures lose their parent link.
            foreach (var entity in improvement.ProblemList.DeletedList)
            {
                var item = entity as Problem;
                item.MeasureList.Where(p => p.TreePId == null && p.Id < 0).ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Unchanged;
                });
                item.MeasureList.Where(p => p.TreePId != null && p.MeasureType == MeasureType.Permanent).ForEach(m => m.TreePId = null);
            }

            // The same two rules apply to each remaining problem, covering both its deleted and
            // its current measures. Permanent child measures have TreePId cleared, which turns
            // them into roots.
            foreach (var measure_list in improvement.ProblemList)
            {
                foreach (var entity in measure_list.MeasureList.DeletedList)
                {
                    var item = entity as ImproveMeasures;
                    if (item.TreePId == null && item.Id < 0) { item.PersistenceStatus = PersistenceStatus.Unchanged; }
                }
                measure_list.MeasureList.Where(p => p.TreePId == null && p.Id < 0).ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Unchanged;
                });
                measure_list.MeasureList.Where(p => p.TreePId != null && p.MeasureType == MeasureType.Permanent).ForEach(m => m.TreePId = null);
            }
            RepositoryFactory.Save(improvement);
        }
        #endregion

        #region web端更新永久对策
        /// <summary>
        /// web端更新永久对策
        /// </summary>
        /// <param name="improvement"></param>
        public virtual void DealWebPermanentMeasures(Improvement improvement)
        {
            // Handles removed problems the same way as DealPermanentMeasures.
            foreach (var entity in improvement.ProblemList.DeletedList)
            {
                var item = entity as Problem;
                item.MeasureList.Where(p => p.TreePId == null && p.Id < 0).ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Unchanged;
                });
                item.MeasureList.Where(p => p.TreePId != null && p.MeasureType == MeasureType.Permanent).ForEach(m => m.TreePId = null);
            }

            foreach (var measure_list in improvement.ProblemList)
            {
                foreach (var entity in measure_list.MeasureList.DeletedList)
                {
                    var item = entity as ImproveMeasures;
                    if (item.TreePId == null && item.Id < 0) { item.PersistenceStatus = PersistenceStatus.Unchanged; }
                    // A deleted measure for which RF.GetById returns null is set to Unchanged, so
                    // the save does not process it as a deletion.
                    ImproveMeasures measure = RF.GetById<ImproveMeasures>(item.Id);
                    if (measure == null)
                        item.PersistenceStatus = PersistenceStatus.Unchanged;
                }
                measure_list.MeasureList.Where(p => p.TreePId == null && p.Id < 0).ForEach(p =>
                {
                    p.PersistenceStatus = PersistenceStatus.Unchanged;
                });
                // Permanent measures with a positive Id and a negative TreePId have their Ids
                // looked up. Each one loses its parent link, and any Id missing from the lookup
                // result is marked Added. The step after that clears TreePId on the remaining
                // permanent child measures, and marks Added any for which RF.GetById returns null.
                var parentIds = measure_list.MeasureList.Where(p => p.TreePId < 0 && p.Id > 0 && p.MeasureType == MeasureType.Permanent).Select(p => p.Id).ToList();
                var query = Query<ImproveMeasures>();
                if (parentIds.Count > 0)
                    query.Where(parentIds.CreateContainsExpression<ImproveMeasures>("x", "Id"));
                var measureData = query.ToList();
                measure_list.MeasureList.Where(p => p.TreePId < 0 && p.Id > 0 && p.MeasureType == MeasureType.Permanent).ForEach(m =>
                {
                    m.TreePId = null; if (!measureData.Select(p => p.Id).ToList().Contains(m.Id)) {
                        m.PersistenceStatus = PersistenceStatus.Added;
                    } });
                //更新保留永久对策
                measure_list.MeasureList.Where(p =>p.TreePId != null && p.MeasureType == MeasureType.Permanent).ForEach(m => {m.TreePId = null; ImproveMeasures measure = RF.GetById<ImproveMeasures>(m.Id); if (measure==null) m.PersistenceStatus = PersistenceStatus.Added; });
            }
            // One save of the whole bill writes all the adjusted statuses together.
            RepositoryFactory.Save(improvement);
        } 
        #endregion

        #region 加载子孙单数据
        /// <summary>
        /// 加载子孙单数据
        /// </summary>
        /// <param name="improvement">改善单对象</param>
        /// <param name="srcBill">数据库里改善单对象</param>
        /// <returns></returns>
        private Improvement GetAllImprovementInfoProblem(Improvement improvement, Improvement srcBill)
        {
            // For each problem the caller sent, stored reason analyses and measures that the
            // caller neither holds nor deleted are added back and flagged IsSubmit, so a partial
            // client copy is completed from the stored bill.
            foreach (var problem in improvement.ProblemList)
            {
                // Restores the back-reference to the bill when the caller's problem lacks it.
                if (problem.Improvement == null)
                    problem.Improvement = improvement;
                var srcProblem = srcBill.ProblemList.FirstOrDefault(p => p.Id == problem.Id);
                // A problem with no stored counterpart is left as sent.
                if (srcProblem != null)
                {
                    foreach (var srcReasonAnalysis in srcProblem.ReasonAnalysisList)
                    {
                        // A stored child with Id 0 throws ArgumentNullException; the same check is
                        // applied to measures below.
                        if (srcReasonAnalysis.Id == 0)
                            throw new ArgumentNullException("{0}数据参数不能为空".FormatArgs(nameof(srcReasonAnalysis)));
                        // Deleted children are matched through GetId converted to double, so an
                        // item the client removed is not added back.
                        if (!problem.ReasonAnalysisList.Any(p => p.Id == srcReasonAnalysis.Id) &&
                        !problem.ReasonAnalysisList.DeletedList.Any(p => Convert.ToDouble(p.GetId()) == srcReasonAnalysis.Id))
                        {
                            srcReasonAnalysis.IsSubmit = true;
                            problem.ReasonAnalysisList.Add(srcReasonAnalysis);
                        }
                    }
                    foreach (var srcMeasure in srcProblem.MeasureList)
                    {
                        if (srcMeasure.Id == 0)
                            throw new ArgumentNullException("{0}数据参数不能为空".FormatArgs(nameof(srcMeasure)));
                        if (!problem.MeasureList.Any(p => p.Id == srcMeasure.Id) &&
                        !problem.MeasureList.DeletedList.Any(p => Convert.ToDouble(p.GetId()) == srcMeasure.Id))
                        {
                            srcMeasure.IsSubmit = true;
                            problem.MeasureList.Add(srcMeasure);
                        }
                    }
                }

            }
            return improvement;
        }
        /// <summary>
        /// 加载子孙单所有数据
        /// </summary>
        /// <param name="improvement">改善单对象</param>
        /// <returns></returns>
        public virtual Improvement GetAllImprovementInfo(Improvement improvement)
        {
            Improvement srcBill;
            // The stored bill is fetched with RF.GetById, with ProblemList eager-loaded.
            srcBill = RF.GetById<Improvement>(improvement.Id,
            new EagerLoadOptions().LoadWith(Improvement.ProblemListProperty)
            );
            // When RF.GetById returns null, the caller's object is returned unchanged.
            if (srcBill == null)
                return improvement;
            // Only bills at ReasonAnalysis or earlier can be completed; later states throw
            // ValidationException naming the state's label.
            if (srcBill.State > BillState.ReasonAnalysis)
                throw new ValidationException("单据状态已经是{0}，不允许再提交".L10nFormat(srcBill.State.ToLabel()));
            // Children of the problems the caller sent are merged first, and then stored problems
            // missing from the caller's list are added whole with IsSubmit set.
            improvement = GetAllImprovementInfoProblem(improvement, srcBill);


            foreach (var srcProblem in srcBill.ProblemList)
            {
                if (!improvement.ProblemList.Any(p => p.Id == srcProblem.Id) &&
                    !improvement.ProblemList.DeletedList.Any(p => Convert.ToDouble(p.GetId()) == srcProblem.Id))
                {
                    srcProblem.IsSubmit = true;
                    improvement.ProblemList.Add(srcProblem);
                }
            }
            // Signatures and operation logs are merged by the same rule, but without setting
            // IsSubmit.
            foreach (var srcSignature in srcBill.SignatureList)
            {
                if (!improvement.SignatureList.Any(p => p.Id == srcSignature.Id) &&
                    !improvement.SignatureList.DeletedList.Any(p => Convert.ToDouble(p.GetId()) == srcSignature.Id))
                {
                    improvement.SignatureList.Add(srcSignature);
                }
            }
            foreach (var srcOpertionLog in srcBill.OpertionLogs)
            {
                if (!improvement.OpertionLogs.Any(p => p.Id == srcOpertionLog.Id) &&
                    !improvement.OpertionLogs.DeletedList.Any(p => Convert.ToDouble(p.GetId()) == srcOpertionLog.Id))
                {
                    improvement.OpertionLogs.Add(srcOpertionLog);
                }
            }

            return improvement;
        } 
        #endregion

        #region 删除图片
        /// <summary>
        /// 删除图片
        /// </summary>
        /// <param name="idsList"></param>
        public virtual void DeleteDefectPictures(List<double> idsList)
        {
            // An empty list returns early, so the DB.Delete call below never receives an empty Id
            // list.
            if (idsList.Count == 0)
                return;
            DB.Delete<DefectPicture>().Where(idsList.CreateContainsExpression<DefectPicture>("x", "Id")).Execute();
        } 
        #endregion

        #region 报告修改状态
        /// <summary>
        /// 报告修改状态
        /// </summary>
        /// <param name="improvementId"></param>
        /// <param name="state"></param>
        public virtual void UpdatePdcaReportState(double improvementId, BillState state)
        {
            // Sets State through DB.Update alone: GetNextState is not consulted, and no operation
            // log is written.
            DB.Update<Improvement>().Set(p => p.State, state).Where(p => p.Id == improvementId).Execute();
        } 
        #endregion

        #region 完成PDCA报告
        /// <summary>
        /// 完成PDCA报告
        /// </summary>
        /// <param name="improvementId"></param>
        public virtual void FinishPdcaReport(double improvementId)
        {
            // Sets State to Closed without writing a Closed operation log. The closure statistics
            // therefore count such a bill in CloseQty but place it in no close-time bucket.
            DB.Update<Improvement>().Set(p => p.State, BillState.Closed).Where(p => p.Id == improvementId).Execute();
        } 
        #endregion
    }
}
