/*
 * Builds chart data from optimization records and works out the next version number for an
 * experience-library element. GetPareto groups records by severity, occurrence, detection and
 * failure reason into cumulative Pareto series, and counts records per AP level into one grid row.
 * CreateMatrixChartViewModel folds records into a list the caller supplies. Each cell of that list
 * is keyed by two of S, O and D, and keeps the highest AP seen. The list is changed in place and
 * also returned. GetExperienceVeson joins the version settings with the highest stored version,
 * which it reads through the injected DAO, the only state the service holds.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.FMEA.Common.Configs;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.FMEA.Experiences;
using CYVIVO.FMEA.RiskAnalysis;
using CYVIVO.FMEA.Standards.ApStandards;
using CYVIVO.Items;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.FMEA.Optimizations
{
    /// <summary>
    /// 优化计划元素服务
    /// </summary>
    public class OptimizationElementService : DomainService
    {
        /// <summary>
        /// 优化经验库元素
        /// </summary>
        protected readonly FmeaExpElementDao _fmeaExpElementDao;

        /// <summary>
        /// The DAO is used only by GetExperienceVeson to look up the highest existing version.
        /// </summary>
        public OptimizationElementService(FmeaExpElementDao fmeaExpElementDao)
        {
            this._fmeaExpElementDao = fmeaExpElementDao;
        }

        /// <summary>
        /// 获取Pareto chart
        /// </summary>
        /// <param name="optimizationList"></param>
        /// <returns></returns>
        public virtual ParetoChartViewModel GetPareto(EntityList<OptimizationCore> optimizationList)
        {
            ParetoChartViewModel result = new ParetoChartViewModel();
            // Records with no severity form their own group. Groups are sorted by count, largest
            // first, so the cumulative percentage climbs from the tallest bar. Groups with equal
            // counts keep the order in which they first appeared.
            var sData = optimizationList.GroupBy(c => c.Severity).Select(c => new { Num = c.Count(), Name = c.Key }).OrderByDescending(c => c.Num).ToList();

            // The total equals the number of records. An empty list gives no groups, so the loop
            // never runs and GeneralParetoField is never called with a zero total.
            int total = sData.Sum(c => c.Num);
            int cumnumber = 0;

            sData.ForEach(item =>
            {

                // The count is added before the field is built, so each field's cumulative number
                // includes its own group. For counts 5, 3 and 2 the cumulative numbers are 5, 8
                // and 10, giving 50%, 80% and 100%.
                cumnumber += item.Num;
                ParetoField pareto = GeneralParetoField(item.Name.ToString(), item.Num, cumnumber, total);
                result.SChartData.Add(pareto);
            });

            // This is the same Pareto pass for occurrence; the total and the running count are
            // reset first so the series do not mix.
            var oData = optimizationList.GroupBy(c => c.Occurance).Select(g => new { Num = g.Count(), Name = g.Key }).OrderByDescending(c => c.Num).ToList();
            total = oData.Sum(c => c.Num);
            cumnumber = 0;
            oData.ForEach(item =>
            {

                cumnumber += item.Num;
                ParetoField pareto = GeneralParetoField(item.Name.ToString(), item.Num, cumnumber, total);
                result.OChartData.Add(pareto);
            });

            // This is the same pass again for detection, with its own reset total.
            var DData = optimizationList.GroupBy(c => c.Detection).Select(g => new { Num = g.Count(), Name = g.Key }).OrderByDescending(c => c.Num).ToList();
            total = DData.Sum(c => c.Num);
            cumnumber = 0;
            DData.ForEach(item =>
            {
                cumnumber += item.Num;
                ParetoField pareto = GeneralParetoField(item.Name.ToString(), item.Num, cumnumber, total);
                result.DChartData.Add(pareto);
            });

            // The name is taken from the group's first record, which equals the grouping key.
            // Because FailureReason is already a string it needs no conversion, and a null reason
            // forms one group with a null name.
            var failureData = optimizationList.GroupBy(c => c.FailureReason).Select(g => new { Num = g.Count(), Name = g.FirstOrDefault()?.FailureReason }).OrderByDescending(c => c.Num).ToList();
            total = failureData.Sum(c => c.Num);
            cumnumber = 0;
            failureData.ForEach(item =>
            {
                cumnumber += item.Num;
                ParetoField pareto = GeneralParetoField(item.Name, item.Num, cumnumber, total);
                result.FailureChartData.Add(pareto);
            });

            // Records without an AP level are left out of the grid counts entirely, so the three
            // counts can add up to less than the record count.
            var apLevelData = optimizationList.Where(c => c.ApLevel.HasValue).GroupBy(c => c.ApLevel).Select(g => new { Num = g.Count(), ApLevel = g.Key.Value }).ToList();

            ApGridField apGrid = new ApGridField();
            // Only one row is added, so the grid always has exactly one labelled row.
            apGrid.name = "数量";
            // A level with no records gives a null count, not zero.
            apGrid.hnum = apLevelData.FirstOrDefault(c => c.ApLevel == ApLevel.High)?.Num;
            apGrid.mnum = apLevelData.FirstOrDefault(c => c.ApLevel == ApLevel.Middle)?.Num;
            apGrid.lnum = apLevelData.FirstOrDefault(c => c.ApLevel == ApLevel.Low)?.Num;
            result.ApGridData.Add(apGrid);

            return result;
        }

        /// <summary>
        /// 生产ParetoField
        /// </summary>
        /// <param name="value"></param>
        /// <param name="num"></param>
        /// <param name="cumnumber"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        private ParetoField GeneralParetoField(string value, int num, int cumnumber, int total)
        {
            ParetoField pareto = new ParetoField();
            pareto.name = value;
            pareto.count = num;
            pareto.cumnumber = cumnumber;
            // rightField and cumpercent hold the same rounded value, once as a number and once as
            // text. For 2 of 3 records, 200.0 / 3 rounds to 66.7 and cumpercent becomes "66.7%".
            pareto.rightField = Math.Round((cumnumber * 100.0) / total, 1);
            pareto.cumpercent = Math.Round((cumnumber * 100.0) / total, 1) + "%";
            return pareto;
        }

        /// <summary>
        /// 创建矩阵图数据
        /// </summary>
        /// <param name="optimizationList"></param>
        /// <param name="matrixChartList"></param>
        /// <param name="matrixType"></param>
        /// <returns></returns>
        public virtual List<MatrixChartViewModel> CreateMatrixChartViewModel(EntityList<OptimizationCore> optimizationList, List<MatrixChartViewModel> matrixChartList, string matrixType)
        {
            // matrixType is checked for each record. Any value other than "O" or "S", including
            // null, falls through to the D matrix.
            optimizationList.ForEach(optimization =>
            {
                if (matrixType == "O")
                {
                    CreateMatrixChartViewModelForO(optimization, matrixChartList);
                }
                else if (matrixType == "S")
                {
                    CreateMatrixChartViewModelForS(optimization, matrixChartList);
                }
                else
                {
                    CreateMatrixChartViewModelForD(optimization, matrixChartList);
                }
            });
            return matrixChartList;
        }

        /// <summary>
        /// 创建O矩阵图数据
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="matrixChartList"></param>
        private void CreateMatrixChartViewModelForO(OptimizationCore optimization, List<MatrixChartViewModel> matrixChartList)
        {
            // A record missing any of S, O, D or AP is skipped. Each cell is keyed by severity and
            // detection, and occurrence is the value the cell shows.
            if (optimization.Severity.HasValue && optimization.Occurance.HasValue && optimization.Detection.HasValue && optimization.ApLevel.HasValue)
            {

                // The search also matches entries that were already in the list the caller passed
                // in, so repeated calls build up results in the same list.
                var existiItem = matrixChartList.Find(c => (c.S == optimization.Severity.Value) && (c.D == optimization.Detection.Value));
                if (existiItem != null)
                {
                    // The cell is overwritten only when the record's AP compares strictly greater,
                    // by ApLevel's enum order. On a tie the first record's occurrence stays. For
                    // example, a cell at (S=8, D=5) holding AP Low with O=3 takes O=6 from a later
                    // record whose AP compares higher.
                    if (existiItem.AP < optimization.ApLevel.Value)
                    {
                        existiItem.AP = optimization.ApLevel.Value;
                        existiItem.O = optimization.Occurance.Value;
                    }
                }
                else
                {

                    MatrixChartViewModel matrixChart = new MatrixChartViewModel()
                    {
                        S = optimization.Severity.Value,
                        O = optimization.Occurance.Value,
                        D = optimization.Detection.Value,
                        AP = optimization.ApLevel.Value
                    };
                    matrixChartList.Add(matrixChart);
                }
            }
        }

        /// <summary>
        /// 创建S矩阵图数据
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="matrixChartList"></param>
        private void CreateMatrixChartViewModelForS(OptimizationCore optimization, List<MatrixChartViewModel> matrixChartList)
        {
            if (optimization.Severity.HasValue && optimization.Occurance.HasValue && optimization.Detection.HasValue && optimization.ApLevel.HasValue)
            {

                // In this matrix the cell key is occurrence and detection, and severity is the
                // value taken from the record with the highest AP.
                var existiItem = matrixChartList.Find(c => (c.O == optimization.Occurance.Value) && (c.D == optimization.Detection.Value));
                if (existiItem != null)
                {
                    if (existiItem.AP < optimization.ApLevel.Value)
                    {
                        existiItem.AP = optimization.ApLevel.Value;
                        existiItem.S = optimization.Severity.Value;
                    }
                }
                else
                {
                    MatrixChartViewModel matrixChart = new MatrixChartViewModel()
                    {
                        S = optimization.Severity.Value,
                        O = optimization.Occurance.Value,
                        D = optimization.Detection.Value,
                        AP = optimization.ApLevel.Value
                    };
                    matrixChartList.Add(matrixChart);
                }
            }
        }


        /// <summary>
        /// 创建D矩阵图数据
        /// </summary>
        /// <param name="optimization"></param>
        /// <param name="matrixChartList"></param>
        private void CreateMatrixChartViewModelForD(OptimizationCore optimization, List<MatrixChartViewModel> matrixChartList)
        {
            if (optimization.Severity.HasValue && optimization.Occurance.HasValue && optimization.Detection.HasValue && optimization.ApLevel.HasValue)
            {

                // In this matrix the cell key is severity and occurrence, and detection is the
                // value taken from the record with the highest AP.
                var existiItem = matrixChartList.Find(c => (c.S == optimization.Severity.Value) && (c.O == optimization.Occurance.Value));
                if (existiItem != null)
                {
                    if (existiItem.AP < optimization.ApLevel.Value)
                    {
                        existiItem.AP = optimization.ApLevel.Value;
                        existiItem.D = optimization.Detection.Value;
                    }
                }
                else
                {
                    MatrixChartViewModel matrixChart = new MatrixChartViewModel()
                    {
                        S = optimization.Severity.Value,
                        O = optimization.Occurance.Value,
                        D = optimization.Detection.Value,
                        AP = optimization.ApLevel.Value
                    };
                    matrixChartList.Add(matrixChart);
                }
            }
        }

        /// <summary>
        /// 获取经验库元素的版本
        /// </summary>
        /// <param name="fmeaExperienceId"></param>
        /// <param name="elementName"></param>
        /// <param name="pElementName"></param>
        /// <returns></returns>
        public virtual double GetExperienceVeson(double fmeaExperienceId, string elementName, string pElementName)
        {
            // The version settings are read again from configuration on every call, under the
            // FmeaExperience type.
            VersonConfigValue versonInfo = ConfigService.GetConfig<VersonConfigValue>(new VersonConfig(), typeof(FmeaExperience));
            // A start version or step of zero is treated as not configured and is rejected before
            // the DAO is queried.
            if (versonInfo.StartVerson == default(double)) throw new Domain.Validation.ValidationException("经验库的配置项中未配置版本信息，请配置");
            if (versonInfo.VersonStep == default(double)) throw new Domain.Validation.ValidationException("经验库的配置项中未配置版本信息，请配置");

            // A result of zero means no version exists yet for this experience, element and parent
            // element, and the start version is used.
            double verson = _fmeaExpElementDao.GetHighestVersionByFmeaExperienceId(fmeaExperienceId, elementName, pElementName);
            double v = versonInfo.StartVerson;
            if (verson != default(double))
            {
                if (double.TryParse(verson.ToString(), out double versonDouble))
                {
                    // The next version is the highest existing version plus the step, rounded to
                    // three decimals with banker's rounding, which removes floating-point noise.
                    // With a highest version of 1.2 and a step of 0.1, the raw sum
                    // 1.2999999999999998 becomes 1.3. If parsing fails, the start version is
                    // returned instead.
                    v = Math.Round((versonDouble + versonInfo.VersonStep), 3, MidpointRounding.ToEven);
                }
            }
            return v;
        }
    }
}
