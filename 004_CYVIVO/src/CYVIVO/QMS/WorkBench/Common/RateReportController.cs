/*
 * Turns pre-aggregated rate, item-offline and cost rows into dashboard figures. Each method
 * filters its rows by report type and by calendar fields relative to DateTime.Now, sums Total and
 * Qty (or Cost), and returns either a small double array or a regrouped list. Percentages are
 * computed as qty * 100 / total and rounded to one decimal, with a zero total leaving the rate at
 * 0. GetMaintRate also reads a KPI goal, grades last month's rate against it and saves the result
 * through RateWriteBack, so calling it writes to the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.WorkBench.Common;
using CYVIVO.WorkBenchCommon;
using CYVIVO.WorkBenchCommon.Workbench.KPI;
using CYVIVO.WorkBenchChartBase.Commons;


namespace CYVIVO.QMS.WorkBench.Common
{
    public class RateReportController : DomainController
    {
        #region Rate

        /// <summary>
        /// Returns the current month's PdcaClosedRate rows as stored, with no grouping or summing.
        /// </summary>
        public virtual IList<PrepareDataForRateReport> GetPdcaClosedRate()
        {
            EntityList<PrepareDataForRateReport> list =
                Query<PrepareDataForRateReport>()
                    .Where(r => r.RateReportType == RateReportType.PdcaClosedRate && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month).ToList();
            return list;
        }

        /// <summary>
        /// Result order is [sum for the current year, sum for the previous month, sum for the
        /// current month]; all three are Total sums of RisCustomerComplaintRate rows over different
        /// windows.
        /// </summary>
        public virtual double[] GetCustomerComplaintRate()
        {
            double targetThisYear = 0;
            double targetLastMonth = 0;
            double actualThisMonth = 0;
            // AddMonths(-1) crosses year boundaries, so in January this is December of the prior
            // year; that is why both Year and Month are taken from dtPrevMonth.
            DateTime dtPrevMonth = DateTime.Now.AddMonths(-1);

            var list = Query<PrepareDataForRateReport>()
                .Where(r => r.RateReportType == RateReportType.RisCustomerComplaintRate && r.Year == DateTime.Now.Year)
                .ToList();
            // Total is read through .Value, so every matched row needs a Total; an empty list sums
            // to 0.
            targetThisYear = list.Sum(r => r.Total.Value);

            list = Query<PrepareDataForRateReport>()
                .Where(r => r.RateReportType == RateReportType.RisCustomerComplaintRate && r.Year == dtPrevMonth.Year && r.Month == dtPrevMonth.Month)
                .ToList();
            targetLastMonth = list.Sum(r => r.Total.Value);

            list = Query<PrepareDataForRateReport>()
                .Where(r => r.RateReportType == RateReportType.RisCustomerComplaintRate && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month)
                .ToList();
            actualThisMonth = list.Sum(r => r.Total.Value);

            return new double[] { targetThisYear, targetLastMonth, actualThisMonth };
        }

        /// <summary>
        /// Result order is [fixed 99.0, previous month rate, current month rate], each as a
        /// percentage.
        /// </summary>
        public virtual double[] GetFpyRate()
        {
            double lastMonthRate = 0;
            double thisMonthRate = 0;
            double total = 0;
            double qty = 0;

            DateTime dtPrevMonth = DateTime.Now.AddMonths(-1);

            var list = Query<PrepareDataForRateReport>()
                .Where(r => r.RateReportType == RateReportType.MesFpyRate && r.Year == dtPrevMonth.Year && r.Month == dtPrevMonth.Month)
                .ToList();
            total = list.Sum(r => r.Total.Value);
            qty = list.Sum(r => r.Qty.Value);
            // With no rows or a zero total the rate stays 0 instead of dividing by zero. Example:
            // qty 495 over total 500 gives 99.0.
            if (total != 0)
            {
                lastMonthRate = Math.Round(qty * 100.0 / total, 1);
            }

            list = Query<PrepareDataForRateReport>()
                .Where(r => r.RateReportType == RateReportType.MesFpyRate && r.Year == DateTime.Now.Year && r.Month == DateTime.Now.Month)
                .ToList();
            total = list.Sum(r => r.Total.Value);
            qty = list.Sum(r => r.Qty.Value);
            if (total != 0)
            {
                thisMonthRate = Math.Round(qty * 100.0 / total, 1);
            }

            // The first element is the constant 99.0 rather than a queried value.
            return new double[] { 99.0, lastMonthRate, thisMonthRate };
        }

        public virtual double[] GetMaintRate()
        {
            // Target percentage used when no matching KPI exists.
            double target = 80;
            double lastMonthRate = 0;
            double total = 0;
            double qty = 0;
            DateTime dtPrevMonth = DateTime.Now.AddMonths(-1);

            var list = Query<PrepareDataForRateReport>()
                .Where(r => r.RateReportType == RateReportType.RisMaintRate && r.Year == dtPrevMonth.Year && r.Month == dtPrevMonth.Month)
                .ToList();
            total = list.Sum(r => r.Total.Value);
            qty = list.Sum(r => r.Qty.Value);
            if (total != 0)
            {
                lastMonthRate = Math.Round(qty * 100.0 / total, 1);
            }

            // All KPIs are loaded and then filtered in memory by QMS category and exact name.
            var kpis = Query<KpiModel>().ToList();
            var kpi = kpis.FirstOrDefault(kpi1 => kpi1.ModuleCategory == ModuleCategory.QMS && kpi1.Name == "产品市场维修率");
            if (kpi != null)
            {
                // Goal is treated as a fraction and scaled to a percentage, so a goal of 0.9
                // becomes a target of 90.
                target = Convert.ToDouble(kpi.Goal) * 100;
            }

            ChartAlertLevel level;
            // Bands are relative to the target. With target 90: below 72 is Red, 72 up to but not
            // including 85.5 is Yellow, and 85.5 or more is Green.
            if (lastMonthRate < (target * 0.8)) level = ChartAlertLevel.Red;
            else if ((lastMonthRate >= (target * 0.8)) && (lastMonthRate < (target * 0.95))) level = ChartAlertLevel.Yellow;
            else level = ChartAlertLevel.Green;

            // The actual value is written back as a fraction (rate / 100), on the same scale as
            // Goal.
            RateWriteBack(ModuleCategory.QMS, "产品市场维修率", lastMonthRate / 100, level);

            return new double[] { target, lastMonthRate };
        }

        /// <summary>
        /// Updates the Actual and grade of the first QMS KPI whose name matches; if none matches,
        /// nothing is saved.
        /// </summary>
        public virtual void RateWriteBack(ModuleCategory cate, string name, double actual, ChartAlertLevel level)
        {
            var kpis = Query<KpiModel>().ToList();
            var kpi = kpis.FirstOrDefault(kpi1 => kpi1.ModuleCategory == ModuleCategory.QMS && kpi1.Name == name);
            if (kpi != null)
            {
                kpi.Actual = Convert.ToDecimal(actual);
                // Maps ChartAlertLevel onto KpiGrade by subtracting one from the underlying value,
                // so it depends on the two enums' numeric values staying aligned.
                kpi.KpiGrade = (KpiGrade)(level - 1);
                CYVIVO.Domain.RepositoryFactory.Save(kpi);
            }

        }

        /// <summary>
        /// Covers the seven days from now minus 7 through yesterday; today is excluded. Example: on
        /// the 10th this queries the 3rd through the 9th. One query is issued per day.
        /// </summary>
        public virtual List<PrepareDataForItemOfflineRateReport> GetItemOfflineRate()
        {
            List<PrepareDataForItemOfflineRateReport> listAll = new List<PrepareDataForItemOfflineRateReport>();

            DateTime dt = DateTime.Now.AddDays(-7);
            for (int i = 0; i < 7; i++)
            {
                listAll.AddRange(Query<PrepareDataForItemOfflineRateReport>()
                    .Where(p => p.Year == dt.Year && p.Month == dt.Month && p.Day == dt.Day).ToList());
                dt = dt.AddDays(1);
            }

            // Rows with no Item are dropped before grouping, so they add nothing to any ItemId
            // total.
            listAll = listAll.Where(d => d.Item != null).ToList();

            // Each output row carries only ItemId, Total and Qty; all other properties keep their
            // defaults.
            return listAll.GroupBy(g => g.ItemId)
                .Select(g => new PrepareDataForItemOfflineRateReport()
                {
                    ItemId = g.Key,
                    Total = g.Sum(item => item.Total),
                    Qty = g.Sum(item => item.Qty)
                })
                .ToList();
        }

        /// <summary>
        /// Uses the same seven-day window as GetItemOfflineRate but groups by SupplierId, keeping
        /// only rows that have a Supplier.
        /// </summary>
        public virtual List<PrepareDataForItemOfflineRateReport> GetSupplierItemOfflineRate()
        {
            List<PrepareDataForItemOfflineRateReport> listAll = new List<PrepareDataForItemOfflineRateReport>();

            DateTime dt = DateTime.Now.AddDays(-7);
            for (int i = 0; i < 7; i++)
            {
                listAll.AddRange(Query<PrepareDataForItemOfflineRateReport>()
                    .Where(p => p.Year == dt.Year && p.Month == dt.Month && p.Day == dt.Day).ToList());
                dt = dt.AddDays(1);
            }

            listAll = listAll.Where(d => d.Supplier != null).ToList();

            return listAll.GroupBy(g => g.SupplierId)
                .Select(g => new PrepareDataForItemOfflineRateReport()
                {
                    SupplierId = g.Key,
                    Total = g.Sum(item => item.Total),
                    Qty = g.Sum(item => item.Qty)
                })
                .ToList();
        }

        /// <summary>
        /// Uses the same seven-day window and returns one row per calendar day with summed Total
        /// and Qty. Unlike the item and supplier variants, no rows are filtered out.
        /// </summary>
        public virtual List<PrepareDataForItemOfflineRateReport> GetItemLastWeekOfflineRate()
        {
            DateTime dt = DateTime.Now.AddDays(-7);
            List<PrepareDataForItemOfflineRateReport> listAll = new List<PrepareDataForItemOfflineRateReport>();

            for (int i = 0; i < 7; i++)
            {
                listAll.AddRange(Query<PrepareDataForItemOfflineRateReport>()
                    .Where(p => p.Year == dt.Year && p.Month == dt.Month && p.Day == dt.Day).ToList());
                dt = dt.AddDays(1);
            }

            List<PrepareDataForItemOfflineRateReport> listRet = listAll.GroupBy(g => new { g.Year, g.Month, g.Day })
                .Select(g => new PrepareDataForItemOfflineRateReport()
                {
                    Year = g.Key.Year,
                    Month = g.Key.Month,
                    Day = g.Key.Day,
                    Total = g.Sum(item => item.Total),
                    Qty = g.Sum(item => item.Qty)
                })
                .ToList();

            return listRet;
        }

        /// <summary>
        /// Only today's rows of the given type are summed. Result order is [total, qty, total -
        /// qty]; for example, 120 and 100 give a remainder of 20.
        /// </summary>
        public virtual double[] GetInspectionRate(RateReportType rateReportType)
        {
            double totalDay = 0;
            double qtyDay = 0;

            var listRate = Query<PrepareDataForRateReport>()
                .Where(r => r.RateReportType == rateReportType && r.Year == DateTime.Now.Year &&
                            r.Month == DateTime.Now.Month && r.Day == DateTime.Now.Day)
                .ToList();
            totalDay = listRate.Sum(r => r.Total.Value);
            qtyDay = listRate.Sum(r => r.Qty.Value);

            return new double[] { totalDay, qtyDay, totalDay - qtyDay };
        }

        /// <summary>
        /// Groups the current year's PdcaClosedRate rows for months 1 through the current month,
        /// one summed row per month that has data.
        /// </summary>
        public virtual IList<PrepareDataForRateReport> GetPdcaMonthsClosedRate()
        {
            EntityList<PrepareDataForRateReport> list = Query<PrepareDataForRateReport>().Where(r =>
                r.RateReportType == RateReportType.PdcaClosedRate && r.Year == DateTime.Now.Year &&
                r.Month <= DateTime.Now.Month).ToList();

            var listRet = list.GroupBy(g => g.Month)
                                .Select(g => new PrepareDataForRateReport()
                                {
                                    Month = g.Key,
                                    Total = g.Sum(r => r.Total),
                                    Qty = g.Sum(r => r.Qty)
                                }).ToList();

            return listRet;
        }

        public virtual List<PrepareDataForRateReport> GetReturnedRate()
        {

            var list = Query<PrepareDataForRateReport>().Where(p =>
            p.RateReportType == RateReportType.RisReturnedRate && p.Year == DateTime.Now.Year &&
                p.Month <= DateTime.Now.Month).ToList();

            // Rows are grouped per month of the current year up to the current month, and Total
            // and Qty are summed.
            var returned = list.GroupBy(g => g.Month)
                                .Select(g => new PrepareDataForRateReport()
                                {
                                    Month = g.Key,
                                    Total = g.Sum(item => item.Total),
                                    Qty = g.Sum(item => item.Qty)
                                })
                                .ToList();

            // Rate is stored as a fraction (Qty / Total), not a percentage. Months whose summed
            // Total is 0 keep their default Rate.
            returned.ForEach(r =>
                {
                    if (r.Total != 0)
                        r.Rate = r.Qty / r.Total;
                }
);
            return returned;
        }

        public virtual List<PrepareDataForCostReport> GetCostType()
        {
            List<PrepareDataForCostReport> listAll = new List<PrepareDataForCostReport>();

            // Runs four queries, one per quarter: i = 0 covers months 1–3 and i = 3 covers months
            // 10–12. Together they span the whole current year.
            for (int i = 0; i < 4; i++)
            {
                listAll.AddRange(Query<PrepareDataForCostReport>()
                    .Where(p => p.Year == DateTime.Now.Year && p.Month >= i * 3 + 1 && p.Month <= i * 3 + 3).ToList());
            }

            // Quarter is computed as (Month - 1) / 3 + 1 using integer division, so month 5 gives
            // 2. The quarter number is stored in the Month field of each output row, which holds
            // one summed Cost per year, quarter and cost type.
            var listTmp = listAll.GroupBy(g => new { g.Year, Quarter = (g.Month - 1) / 3 + 1, g.CostType })
                .Select(g => new PrepareDataForCostReport()
                {
                    Year = g.Key.Year,
                    Month = g.Key.Quarter,
                    CostType = g.Key.CostType,
                    Cost = g.Sum(item => item.Cost)
                })
                .ToList();

            List<PrepareDataForCostReport> listRet = listTmp;

            return listRet;
        }

        #endregion
    }

    /// <summary>
    /// Identifies which metric a PrepareDataForRateReport row holds; the controller filters on
    /// these values.
    /// </summary>
    public enum RateReportType
    {
        [LabelAttribute("客户投诉率")]
        RisCustomerComplaintRate = 1,
        [LabelAttribute("市场品质维修率")]
        RisMaintRate = 2,
        [LabelAttribute("MES过程直通率")]
        MesFpyRate = 3,
        [LabelAttribute("物料下线率")]
        MesItemOfflineRate = 4,
        [LabelAttribute("PDCA关闭率")]
        PdcaClosedRate = 5,
        [LabelAttribute("每日首件确认率")]
        FirstConfirmRate = 6,
        [LabelAttribute("每日成品检验进度")]
        OqcInspectionRate = 7,
        /// <summary>
        /// An alias with the same value (7) as OqcInspectionRate, so both names match the same
        /// rows.
        /// </summary>
        成品检验进度 = OqcInspectionRate,
        [LabelAttribute("每日来料检验进度")]
        IqcInspectionRate = 8,
        [LabelAttribute("客诉批退率")]
        RisReturnedRate = 9,
        [LabelAttribute("每日首检直通率")]
        FirstPassRate = 10,
    }

    /// <summary>
    /// Classifies cost rows; GetCostType groups by this value within each quarter.
    /// </summary>
    public enum CostType
    {
        [LabelAttribute("预防成本")]
        PreventionCosts = 1,
        [LabelAttribute("鉴定成本")]
        IdentificationCosts = 2,
        [LabelAttribute("内部成本损失")]
        InternalFailureCosts = 3,
        [LabelAttribute("外部成本损失")]
        ExternalFailureCost = 4,
        /// <summary>
        /// These members alias the four labelled values, so each alias compares equal to its
        /// counterpart and is stored as the same number.
        /// </summary>
        PreventionCost = PreventionCosts,
        AppraisalCost = IdentificationCosts,
        FailureCharges = InternalFailureCosts,
        DataLossCosts = ExternalFailureCost,
    }
}
