/*
 * Builds Pareto chart data for FMEA risk ratings: severity counts from severity records, plus
 * occurrence, detection, failure-mode and action-priority counts from risk actions. Each series
 * groups items by one property, orders the groups by count from most to least, keeps a running
 * total and turns each group into a ParetoField through GeneralParetoField. GetParetoSeverity
 * creates the model, while GetParetoODAP adds its series to a model the caller supplies, such as
 * the one GetParetoSeverity returns.
 */
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.RiskCore;
using CYVIVO.FMEA.Standards.ApStandards;
using System;
using System.Linq;

namespace CYVIVO.FMEA.RiskAnalysis
{
    public class FmeaRiskAnalysisService : DomainService
    {
       
        /// <summary>
        /// 取得S值柏拉图
        /// </summary>
        /// <param name="severityList"></param>
        public virtual ParetoChartViewModel GetParetoSeverity(EntityList<FmeaRiskSeverityCore> severityList)
        {
            ParetoChartViewModel model = new ParetoChartViewModel();
            //取得S值
            var sChart = severityList.GroupBy(c => c.Severity).Select(g => new { Num = g.Count(), Name = g.Key })
                     .OrderByDescending(c => c.Num)
                     .ToList();

            // The total equals the number of records. With an empty list there are no groups, so
            // GeneralParetoField never runs and no division by zero occurs.
            var total = sChart.Sum(c => c.Num);
            int cumnumber = 0;
            sChart.ForEach(item =>
            {
                // The running sum makes each field cumulative. For example, counts 5, 3 and 2 give
                // 5, 8 and 10, which is 50%, 80% and 100% of a total of 10.
                cumnumber = cumnumber + item.Num;
                ParetoField field = GeneralParetoField(item.Name.ToString(), item.Num, cumnumber, total);
                model.SChartData.Add(field);
            });
            return model;
        }
        public virtual void GetParetoODAP(ParetoChartViewModel model, EntityList<FmeaRiskActionCore> actions)
        {
            //取得O值
            var oChart = actions.GroupBy(c => c.Occurrency).Select(g => new { Num = g.Count(), Name = g.Key })
                     .OrderByDescending(c => c.Num)
                     .ToList();

            var total = oChart.Sum(c => c.Num);
            int cumnumber = 0;
            oChart.ForEach(item =>
            {
                cumnumber = cumnumber + item.Num;
                ParetoField field = GeneralParetoField(item.Name.ToString(), item.Num, cumnumber, total);
                model.OChartData.Add(field);
            });

            //取得D值
            var dChart = actions.GroupBy(c => c.Detection).Select(g => new { Num = g.Count(), Name = g.Key })
                     .OrderByDescending(c => c.Num)
                     .ToList();

            total = dChart.Sum(c => c.Num);
            // The running sum is shared with the O series and must restart here, or the D
            // percentages would begin above 100%.
            cumnumber = 0;
            dChart.ForEach(item =>
            {
                cumnumber = cumnumber + item.Num;
                ParetoField field = GeneralParetoField(item.Name.ToString(), item.Num, cumnumber, total);
                model.DChartData.Add(field);
            });

            //取得失效模式
            var failuremodeChart = actions.GroupBy(c => c.Description).Select(g => new { Num = g.Count(), Name = g.Key })
                     .OrderByDescending(c => c.Num)
                     .ToList();

            total = failuremodeChart.Sum(c => c.Num);
            cumnumber = 0;
            failuremodeChart.ForEach(item =>
            {
                cumnumber = cumnumber + item.Num;
                ParetoField field = GeneralParetoField(item.Name, item.Num, cumnumber, total);
                model.FailureChartData.Add(field);
            });

            //取得AP等级
            var apChart = actions.Where(c => c.ApLevel.HasValue).GroupBy(c => c.ApLevel).Select(g => new { Num = g.Count(), g.Key.Value }).ToList();
            ApGridField apfield = new ApGridField();
            apfield.name = "数量";
            // If no action has this level, the count stays null rather than zero.
            apfield.hnum = apChart.FirstOrDefault(c => c.Value == ApLevel.High)?.Num;
            apfield.mnum = apChart.FirstOrDefault(c => c.Value == ApLevel.Middle)?.Num;
            apfield.lnum = apChart.FirstOrDefault(c => c.Value == ApLevel.Low)?.Num;
            model.ApGridData.Add(apfield);
        }

        private ParetoField GeneralParetoField(string value, int num, int cumnumber, int total)
        {
            ParetoField item = new ParetoField();
            item.name = value;
            item.count = num;
            item.cumnumber = cumnumber;

            // The percentage is rounded to one decimal place, so 2 of 3 gives 66.7. The last field
            // in each series always reaches 100.
            item.rightField = Math.Round(cumnumber * 100d / total, 1);
            item.cumpercent = Math.Round(cumnumber * 100d / total, 1).ToString() + "%";

            return item;
        }

    }
}
