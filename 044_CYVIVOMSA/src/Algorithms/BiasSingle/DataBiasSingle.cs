/*
 * Computes a bias study from individual readings of one reference part. Calculate turns the
 * readings into mean bias, a TV basis, a repeatability percentage, a t statistic and a confidence
 * interval, then stores a pass or fail verdict in the inherited AnalysisResult. Inputs arrive
 * through the constructor. JSON-ignored tables supply the critical t value and the repeatability
 * rules. GetRoundResult only rounds what Calculate produced, so it must run afterwards. Results
 * are plain properties that stay at zero until Calculate sets them, and a throw part-way leaves
 * the earlier ones set.
 */
using Newtonsoft.Json;
using CYVIVO.ControlChart.Extension;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Algorithms.Core;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Algorithms.Utils;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.MSA.Plans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MSA.Algorithms.BiasSingle
{
    [Serializable]
    public class DataBiasSingle : AlgorithmDataBase
    {
        /// <summary>
        /// Only stores the inputs; nothing is checked or computed until Calculate runs.
        /// </summary>
        public DataBiasSingle(List<SampleData> datas, double refValue, double? processVariation, TvCalMethod? tvCalMethod, double? publicErrand
            , double confidenceDegree, IList<ConstTData> constTList, IList<RuleRepeatabilityModel> repeatRuleList)
        {
            Datas = datas;
            RefValue = refValue;
            ProcessVariation = processVariation;
            TvCalMethod = tvCalMethod;
            PublicErrand = publicErrand;
            ConfidenceDegree = confidenceDegree;
            ConstTList = constTList;
            RepeatRuleList = repeatRuleList;
        }
        [JsonIgnore]
        public List<SampleData> Datas { get; set; }

        public double RefValue { get; set; }
        public double? ProcessVariation { get; set; }
        public TvCalMethod? TvCalMethod { get; set; }
        public double? PublicErrand { get; set; }
        /// <summary>
        /// Given as a percentage such as 95, and divided by 100 wherever it is used.
        /// </summary>
        public double ConfidenceDegree { get; set; }

        [JsonIgnore]
        public IList<ConstTData> ConstTList { get; set; }
        [JsonIgnore]
        public IList<RuleRepeatabilityModel> RepeatRuleList { get; set; }

        public double Avg { get; set; }
        public double AvgBias { get; set; }
        public double TV { get; set; }
        public double EVPercent { get; set; }
        public double StdDev { get; set; }
        public double StdDevError { get; set; }
        public double T { get; set; }

        public double Df { get; set; }

        public double SignificantT { get; set; }
        public double ConfidenceIntervalMin { get; set; }
        public double ConfidenceIntervalMax { get; set; }

        public double Alpha { get; set; }

        public int N { get; set; }
        /// <summary>
        /// 重复分析结果
        /// </summary>
        public AnalysisResult RepeatAnalysisResult { get; set; }
        public override void Calculate()
        {
            var datasList = Datas.Select(p => p.Value).ToList();
            // With no readings the method returns early, leaving every result at its default and
            // AnalysisResult untouched.
            if (datasList.IsNullOrEmpty()) return;
            ChartDataBase.GetMaxDigitsDouble(datasList);
            N = Datas.Count;
            Avg = datasList.Average();
            // Averaging each reading's difference from RefValue equals Avg minus RefValue;
            // readings 10.02 and 10.04 against 10.00 give 0.03.
            AvgBias = datasList.Select(p => p - RefValue).Average();
            if (TvCalMethod == Plans.TvCalMethod.StandardLimit)
            {
                if (PublicErrand == null) throw new ValidationException("公差范围不可以为空，无法计算。".L10N());
                // TV is a sixth of the tolerance width, so a width of 0.6 gives 0.1.
                TV = PublicErrand.Value / 6;
            }
            else if (TvCalMethod == Plans.TvCalMethod.ProcessVariation)
            {
                if (ProcessVariation == null) throw new ValidationException("过程变差不可以为空，无法计算。".L10N());
                TV = ProcessVariation.Value;
            }
            else
            {
                // Any other method, including a null TvCalMethod, stops the calculation here.
                throw new ValidationException("不支持的TV计算方法。".L10N());
            }
            StdDev = CalculateUtil.CalculateStdDev(datasList);
            StdDevError = StdDev / Math.Sqrt(N);
            // Repeatability as a share of TV: StdDev 0.02 over TV 0.1 gives 20.
            EVPercent = StdDev / TV * 100;
            // Guards identical readings, whose zero standard error would otherwise divide the bias
            // by zero; T is then 0.
            T = StdDevError == 0 ? 0 : AvgBias / StdDevError;
            // Degrees of freedom are the reading count less one, so 15 readings give 14.
            Df = N - 1;
            //计算重复分析结果
            RepeatAnalysisResult = MsaUtils.CalRepeatAnalysisResult(RepeatRuleList, EVPercent);
            //计算
            Alpha = 1 - ConfidenceDegree / 100d;
            // Df is reduced to a whole number because the t table is matched on integer degrees of
            // freedom.
            SignificantT = CalSignificantT(ConstTList, ConfidenceDegree, Df.ToFixed(0).ToInt());
            ConfidenceIntervalMin = AvgBias - SignificantT * StdDevError;
            ConfidenceIntervalMax = AvgBias + SignificantT * StdDevError;
            AnalysisResult = CalAnalysisResult();
        }
        AnalysisResult CalAnalysisResult()
        {
            // Pass needs the interval to straddle zero strictly and T to stay below the critical
            // value; an interval ending exactly at zero fails.
            if (ConfidenceIntervalMin < 0 && ConfidenceIntervalMax > 0 && T < SignificantT)
                return AnalysisResult.Pass;
            else
                return AnalysisResult.Fail;

        }
        double CalSignificantT(IList<ConstTData> constTList, double confidenceDegree, int df)
        {
            // A 95 percent confidence gives (1 − 0.95) / 2 = 0.025, rounded to six places so the
            // equality test below can match table values stored the same way.
            var alpha = ((1 - confidenceDegree / 100d) / 2).ToFixed(6);
            // A missing row for this alpha and Df raises a validation error instead of yielding a
            // default.
            var t = constTList.FirstOrDefault(p => p.Alpha == alpha && p.Df == df)?.Value;
            if (t == null) throw new ValidationException("找不到T值表的对应参数（alpha:{0},自由度：{1}）".L10nFormat(alpha, df));
            return t.Value;
        }

        /// <summary>
        /// Rounds the results in place to the inherited Digits, except EVPercent, which keeps one
        /// decimal.
        /// </summary>
        public void GetRoundResult()
        {
            Avg = Avg.ToFixed(Digits);
            TV = TV.ToFixed(Digits);
            EVPercent = EVPercent.ToFixed(1);
            StdDev = StdDev.ToFixed(Digits);
            StdDevError = StdDevError.ToFixed(Digits);
            T = T.ToFixed(Digits);
            SignificantT = SignificantT.ToFixed(Digits);
            ConfidenceIntervalMin = ConfidenceIntervalMin.ToFixed(Digits);
            ConfidenceIntervalMax = ConfidenceIntervalMax.ToFixed(Digits);
        }
    }

}
