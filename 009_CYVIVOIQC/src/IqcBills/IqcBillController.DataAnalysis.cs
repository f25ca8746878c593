/*
 * Three analysis API methods for incoming-inspection bills, each computing results for a period
 * given by an InspBillRateDateType. They return a ranking of defects by how often they occur,
 * per-month or per-day pass rates beside the same period of the previous year, and pass and total
 * quantities compared with the previous year and the previous month. Each method checks only the
 * fields its Type needs and throws a ValidationException with a localized message when one is
 * missing. In Month and Day mode a missing Year falls back to the current year. The methods share
 * no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.DataAuth;
using CYVIVO.QMS.ApiInterface;
using CYVIVO.IQC.Common;
using CYVIVO.Domain;
using CYVIVO.QMS.ApiModel.DataAnalysis;
using CYVIVO.Domain.Validation;
using CYVIVO.IQC.Reports;
using CYVIVO.Defects;

namespace CYVIVO.IQC.IqcBills
{
    public partial class IqcBillController : BillController, IInspBillInterface
    {
        /// <summary>
        /// 获取来料检验单主要不良问题
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [Api.ApiService("获取来料检验单主要不良问题")]
        [return: Api.ApiReturn("来料检验单主要不良问题集合. 参数类型: InspBillRateInfo")]
        public virtual InspBillDefectList GetInspBillDefectInfo(InspBillRateDateType date)
        {
            InspBillDefectList result = new InspBillDefectList();

            IEntityQueryer<DefectsInIqcBillDetails> detailInfo = this.Query<DefectsInIqcBillDetails>();
            // Year and Month modes read this fallback; Day mode uses it as well, so a Day request
            // without a Year looks at the current year.
            int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            // If Type matches none of the three branches, nothing is validated and no period
            // condition is added before the query is loaded.
            if (date.Type == AnalysisTimeType.Year)
            {
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());
                detailInfo.Where(p => p.Year == date.Year);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                if (date.Year.HasValue)
                    year = date.Year.Value;
                detailInfo.Where(p => p.Year == year && p.Month == date.Month);
            }
            else if (date.Type == AnalysisTimeType.Day)
            {
                if (!date.Day.HasValue || !date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                // Day mode requires both Month and Day; a missing Year falls back to the current
                // year taken above.
                detailInfo.Where(p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
            }
            EntityList<DefectsInIqcBillDetails> daetilList = detailInfo.ToList();
            // One id is collected per detail row, so repeated ids remain in the list and are
            // counted in the grouping below.
            List<double> strDefects = daetilList.Select(p => p.DefectId).ToList();
            List<InspBillDefect> defetList = new List<InspBillDefect>();
            // With no detail rows, no Defect lookup is made and DefectList ends up as an empty
            // list rather than null.
            if (strDefects.IsNotEmpty())
            {
                // The callback loads the Defect rows whose Id is in the batch of ids it receives;
                // these supply the descriptions for the join.
                EntityList<Defect> data = strDefects.SplitContains(tmpIds =>
                {
                    return this.Query<Defect>().Where(p => tmpIds.Contains(p.Id)).ToList();
                });
                // Rows are counted per DefectId and then inner-joined to the loaded defects, so
                // ids with no matching Defect are dropped. For example, detail ids [5, 5, 7] give
                // {5: 2, 7: 1}, ordered with the most frequent first.
                var list = daetilList.GroupBy(p => p.DefectId).Select(p => new { DefectId = p.Key, failqty = p.Select(g => g.DefectId).Count() })
                    .Join(data, w => w.DefectId, t => t.Id, (w, t) => new { DefectId = w.DefectId, name = t.Description, failqty = w.failqty })
                    .OrderByDescending(p => p.failqty);

                // Each joined group becomes one InspBillDefect, kept in the descending FailQty
                // order.
                foreach (var item in list)
                {
                    InspBillDefect model = new InspBillDefect();
                    model.DefectId = item.DefectId;
                    model.DefectDescription = item.name;
                    model.FailQty = item.failqty;
                    defetList.Add(model);

                }
            }
            result.DefectList = defetList;

            return result;


        }
        /// <summary>
        /// 获取来料检验批次合格率同比数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [Api.ApiService("获取来料检验批次合格率同比数据")]
        [return: Api.ApiReturn("来料检验批次合格率同比数据集合. 参数类型: InspBillRateInfo")]
        public virtual InspBillCompareInfoList GetInspBillRateCompareInfo(InspBillRateDateType date)
        {
            InspBillCompareInfoList result = new InspBillCompareInfoList();

            IEntityQueryer<PrepareDataForIqcBillReport> detailInfo = this.Query<PrepareDataForIqcBillReport>();
            IEntityQueryer<PrepareDataForIqcBillReport> detailLastInfo = this.Query<PrepareDataForIqcBillReport>();
            // The comparison year is always one year before the analysed year, so 2024 is compared
            // with 2023.
            int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
            int lastyear = year - 1;
            if (date.Type == AnalysisTimeType.Year)
            {
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());
                // Year mode requires an explicit Year; the previous-year query uses the same value
                // minus one.
                detailInfo.Where(p => p.Year == date.Year);
                detailLastInfo.Where(p => p.Year == date.Year - 1);
                lastyear = date.Year.Value - 1;
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                detailInfo.Where(p => p.Year == year && p.Month == date.Month);
                detailLastInfo.Where(p => p.Year == lastyear && p.Month == date.Month);
            }
            else if (date.Type == AnalysisTimeType.Day)
            {
                if (!date.Day.HasValue || !date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonthDay.L10N());
                detailInfo.Where(p => p.Year == year && p.Month == date.Month && p.Day == date.Day);
                detailLastInfo.Where(p => p.Year == lastyear && p.Month == date.Month && p.Day == date.Day);
            }

            // Year mode groups the loaded rows by Month and other modes group them by Day. The
            // rate is summed PassQty over summed TotalQty as a double, so 45 passed out of 50
            // gives 0.9. A group whose TotalQty sum is zero gives NaN, or infinity when PassQty is
            // positive.
            var daetilList = date.Type == AnalysisTimeType.Year ? detailInfo.ToList().GroupBy(p => p.Month).Select(p => new { Key = p.Key, passqty = p.Sum(g => g.PassQty), totalqty = p.Sum(g => g.TotalQty), rate = ((double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty)) }) :
                detailInfo.ToList().GroupBy(p => p.Day).Select(p => new { Key = p.Key, passqty = p.Sum(g => g.PassQty), totalqty = p.Sum(g => g.TotalQty), rate = ((double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty)) });
            // The previous-year rows are grouped with the same key so they can be matched to the
            // current period's entries.
            var lastYearlist = date.Type == AnalysisTimeType.Year ? detailLastInfo.ToList().GroupBy(p => p.Month).Select(p => new { Key = p.Key, passqty = p.Sum(g => g.PassQty), totalqty = p.Sum(g => g.TotalQty), rate = ((double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty)) }) :
                detailLastInfo.ToList().GroupBy(p => p.Day).Select(p => new { Key = p.Key, passqty = p.Sum(g => g.PassQty), totalqty = p.Sum(g => g.TotalQty), rate = ((double)p.Sum(g => g.PassQty) / p.Sum(g => g.TotalQty)) });

            List<InspBillCompareInfo> rateList = new List<InspBillCompareInfo>();

            // Only keys present in the current period produce entries, in the order each key first
            // appears in the loaded rows. Months or days that exist only in the previous year are
            // not returned.
            foreach (var item in daetilList)
            {
                InspBillCompareInfo model = new InspBillCompareInfo();
                model.Rate = item.rate;
                // In Year mode the key is a month, so key 4 in 2023 gives 2023-04-01. Otherwise
                // the key is a day within the requested month of the resolved year.
                model.Date = date.Type == AnalysisTimeType.Year ? new DateTime((int)date.Year, item.Key, 1)
                    : new DateTime(year, (int)date.Month, item.Key);
                // When no previous-year group has the same key, LastRate keeps its default value.
                var lastYearItem = lastYearlist.FirstOrDefault(p => p.Key == item.Key);
                if (lastYearItem != null)
                    model.LastRate = lastYearItem.rate;
                rateList.Add(model);
            }
            result.RateComplareList = rateList;
            return result;
        }
        /// <summary>
        /// 获取来料检验批次数同比环比数据
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        [Api.ApiService("获取来料检验批次数同比环比数据")]
        [return: Api.ApiReturn("获取来料检验批次数同比环比数据集合. 参数类型: InspBillRateInfo")]
        public virtual InspBillQtyCompareInfo GetInspBillQtyCompareInfo(InspBillRateDateType date)
        {
            // Both branches below overwrite this value. For any other Type, no query runs and the
            // quantities stay zero.
            int lastyear = DateTime.Now.Year - 1;
            int qty = 0;
            int passqty = 0;
            InspBillQtyCompareInfo result = new InspBillQtyCompareInfo();
            if (date.Type == AnalysisTimeType.Year)
            {
                if (!date.Year.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseYear.L10N());

                // The chosen year's rows are loaded and their TotalQty and PassQty are summed for
                // the main figures.
                var data = QueryForBillReport().Where(p => p.Year == date.Year).ToList();
                lastyear = date.Year.Value - 1;
                qty = data.Sum(p => p.TotalQty);
                passqty = data.Sum(p => p.PassQty);
                var lastYeardata = QueryForBillReport().Where(p => p.Year == lastyear).ToList();                
                result.LastYearQty = lastYeardata.Sum(p => p.TotalQty);
                result.LastYearPassQty = lastYeardata.Sum(p => p.PassQty);
                // The dates returned in Year mode mark the start of each year: January 1 of the
                // analysed year and of the previous year.
                result.date = new DateTime(date.Year.Value, 1, 1);
                result.LastYear = new DateTime(lastyear, 1, 1);
            }
            else if (date.Type == AnalysisTimeType.Month)
            {
                if (!date.Month.HasValue)
                    throw new ValidationException(messageTip_NoChooseAnalyseMonth.L10N());
                // Month mode needs only Month; Year defaults to the current year.
                int year = date.Year.HasValue ? date.Year.Value : DateTime.Now.Year;
                int month = date.Month.Value;
                lastyear = year - 1;
                // Stepping back one month from the first of the month crosses year boundaries
                // correctly, so January 2024 gives December 2023. A Month outside 1–12 makes this
                // DateTime constructor throw.
                DateTime lastmonth = new DateTime(year, month, 1).AddMonths(-1);

                var dataMonth = QueryForBillReport().Where(p => p.Year == year && p.Month == month).ToList();
                 qty = dataMonth.Sum(p => p.TotalQty);
                passqty = dataMonth.Sum(p => p.PassQty);
                 // The year-over-year figures use the same month one year earlier.
                 var lastyeardataMonth= QueryForBillReport().Where(p => p.Year == lastyear && p.Month == date.Month).ToList();
                result.LastYearQty = lastyeardataMonth.Sum(p => p.TotalQty);
                result.LastYearPassQty = lastyeardataMonth.Sum(p => p.PassQty);

                // The month-over-month figures use the month computed above, with its own year, so
                // January compares against the previous December.
                var lastMonthdataMonth = QueryForBillReport().Where(p => p.Year == lastmonth.Year && p.Month == lastmonth.Month).ToList();
                result.LastMonthPassQty = lastMonthdataMonth.Sum(p => p.PassQty);
                result.LastMonthQty = lastMonthdataMonth.Sum(p => p.TotalQty);
                // Each returned date is the first day of the month it describes.
                result.date = new DateTime(year, month, 1);
                result.LastYear = new DateTime(lastyear, month, 1);
                result.LastMonth = new DateTime(lastmonth.Year, lastmonth.Month, 1);

            }
            // In Day mode, or for any unmatched Type, these stay zero and the comparison fields
            // keep their defaults.
            result.Qty = qty;
            result.PassQty = passqty;
            return result;
        }
    }
}
