/*
 * Computes a bias study from repeated readings grouped by sample index. Calculate splits the
 * readings into groups, derives the grand Avg and the mean of the groups' R values, and picks a TV
 * basis. It then estimates the standard deviation from R or from the spread of group means.
 * Degrees of freedom and the critical t come from constant tables before the pass or fail verdict
 * is set. SubGroupSize and SubGroupCount must match a row of ConstD2List, which supplies both d2*
 * and ν. GetRoundResult only rounds what Calculate produced and must follow it.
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


namespace CYVIVO.MSA.Algorithms.BiasXbarR
{
    [Serializable]
    public class DataBiasXbarR : AlgorithmDataBase
    {
        /// <summary>
        /// Stores the inputs only; nothing is validated here, and ConstD2List must later hold a row
        /// for SubGroupSize and SubGroupCount.
        /// </summary>
        public DataBiasXbarR(List<SampleData> datas, double refValue, double? processVariation, TvCalMethod? tvCalMethod, double? publicErrand, double? controlLimitErrand, double confidenceDegree, int subGroupSize, int subGroupCount, EstimateType estimateType, IList<ConstDataModelD2> constD2List, IList<ConstTData> constTList, IList<RuleRepeatabilityModel> repeatRuleList)
        {
            Datas = datas;
            RefValue = refValue;
            ProcessVariation = processVariation;
            TvCalMethod = tvCalMethod;
            PublicErrand = publicErrand;
            ControlLimitErrand = controlLimitErrand;
            ConfidenceDegree = confidenceDegree;
            SubGroupCount = subGroupCount;
            SubGroupSize = subGroupSize;
            EstimateType = estimateType;
            ConstD2List = constD2List;
            ConstTList = constTList;
            RepeatRuleList = repeatRuleList;
        }

        [JsonIgnore]
        public List<SampleData> Datas { get; set; }

        public double RefValue { get; set; }
        public double? ProcessVariation { get; set; }
        public TvCalMethod? TvCalMethod { get; set; }
        public double? PublicErrand { get; set; }
        public double? ControlLimitErrand { get; set; }

        /// <summary>
        /// A percentage such as 95.
        /// </summary>
        public double ConfidenceDegree { get; set; }
        public int SubGroupSize { get; set; }
        public int SubGroupCount { get; set; }

        public EstimateType EstimateType { get; set; }
        [JsonIgnore]
        public IList<ConstDataModelD2> ConstD2List { get; set; }

        [JsonIgnore]
        public IList<ConstTData> ConstTList { get; set; }
        [JsonIgnore]
        public IList<RuleRepeatabilityModel> RepeatRuleList { get; set; }

        public double Avg { get; set; }

        /// <summary>
        /// Rebuilt by each Calculate call and private, so it is not part of the exposed result.
        /// </summary>
        List<SampleGroup> SampleGroups { get; set; }
        public double AvgBias { get; set; }

        public double R { get; set; }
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

        public AnalysisResult RepeatAnalysisResult { get; set; }

        public override void Calculate()
        {
            ChartDataBase.GetMaxDigitsDouble(Datas.Select(p => p.Value).ToList());
            //根据index分为各个的组
            SampleGroups = Datas.GroupBy(p => p.SampleIndex).Select(index => new SampleGroup
            {
                Datas = Datas.Where(p => p.SampleIndex == index.Key).Select(k => k.Value).ToArray()
            }).ToList();
            // n counts every reading, not the groups, so the standard error divides by the root of
            // the total reading count.
            int n = Datas.Count;
            // Avg and R average the per-group values, so each group weighs equally whatever its
            // size.
            Avg = SampleGroups.Select(d => d.Avg).Average();
            R = SampleGroups.Select(d => d.R).Average();
            // Bias comes from the grand Avg, so Avg 10.03 against RefValue 10.00 gives 0.03.
            AvgBias = Avg - RefValue;
            N = n;
            //TV
            if (TvCalMethod == Plans.TvCalMethod.StandardLimit)
            {
                if (PublicErrand == null) throw new ValidationException("公差范围不可以为空，无法计算。".L10N());
                TV = PublicErrand.Value / 6;
            }
            else if (TvCalMethod == Plans.TvCalMethod.ControlLimit)
            {
                if (ControlLimitErrand == null) throw new ValidationException("标准差的控制限为空，无法计算。".L10N());
                // The control-limit width is also divided by six, so 0.3 gives 0.05.
                TV = ControlLimitErrand.Value / 6;
            }
            else if (TvCalMethod == Plans.TvCalMethod.ProcessVariation)
            {
                if (ProcessVariation == null) throw new ValidationException("过程变差不可以为空，无法计算。".L10N());
                TV = ProcessVariation.Value;
            }
            else
            {
                // PartVariation, StandardDeviation and a null method are rejected here.
                throw new ValidationException("不支持的TV计算方法。".L10N());
            }
            StdDev = CalStdDev();
            StdDevError = StdDev / Math.Sqrt(n);
            EVPercent = StdDev / TV * 100;
            T = AvgBias / StdDevError;
            // ν comes from the same ConstD2List row as d2*, keyed by measurements per sample and
            // sample count, so Df here is not n − 1.
            var df = ConstD2List.FirstOrDefault(p => p.MeasureQty == SubGroupSize && p.SampleQty == SubGroupCount)?.ValueV;
            if (df != null) Df = df.Value;
            else throw new ValidationException("D2*参数表中找不到样本数{0}测量次数{1}的ν数值".L10nFormat(SubGroupCount, SubGroupSize));
            //计算重复分析结果
            RepeatAnalysisResult = MsaUtils.CalRepeatAnalysisResult(RepeatRuleList, EVPercent);
            //计算
            Alpha = 1 - ConfidenceDegree / 100d;
            // ν may be fractional, so it is reduced to zero decimals before matching the integer
            // rows of the t table.
            SignificantT = CalSignificantT(ConstTList, ConfidenceDegree, Df.ToFixed(0).ToInt());
            ConfidenceIntervalMin = AvgBias - SignificantT * StdDevError;
            ConfidenceIntervalMax = AvgBias + SignificantT * StdDevError;
            AnalysisResult = CalAnalysisResult();
        }

        /// <summary>
        /// Range divides the mean R by d2*, so mean R 0.05 with a d2* of 2.5 gives 0.02.
        /// StandardDeviation instead takes the standard deviation of the group Avg values and needs
        /// no d2* here.
        /// </summary>
        double CalStdDev()
        {
            if (EstimateType == EstimateType.Range)
            {
                var d2 = ConstD2List.FirstOrDefault(p => p.MeasureQty == SubGroupSize && p.SampleQty == SubGroupCount)?.ValueD2;
                if (d2 == null) throw new ValidationException("D2*参数表中找不到样本数{0}测量次数{1}的d2*数值".L10nFormat(SubGroupCount, SubGroupSize));
                return R / d2.Value;
            }
            else if (EstimateType == EstimateType.StandardDeviation)
            {
                return CalculateUtil.CalculateStdDev(SampleGroups.Select(p => p.Avg));
            }
            else
            {
                // An unrecognised estimate type throws here, after Avg, R and TV are already set.
                throw new ValidationException("不支持的分析方法".L10N());
            }
        }

        AnalysisResult CalAnalysisResult()
        {
            // Same rule as the single-part study: the interval must strictly straddle zero and T
            // must stay below the critical t.
            if (ConfidenceIntervalMin < 0 && ConfidenceIntervalMax > 0 && T < SignificantT)
                return AnalysisResult.Pass;
            else
                return AnalysisResult.Fail;

        }

        double CalSignificantT(IList<ConstTData> constTList, double confidenceDegree, int df)
        {
            // A 95 percent confidence yields 0.025, rounded to six places to match the table's
            // Alpha exactly.
            var alpha = ((1 - confidenceDegree / 100d) / 2).ToFixed(6);
            var t = constTList.FirstOrDefault(p => p.Alpha == alpha && p.Df == df)?.Value;
            if (t == null) throw new ValidationException("找不到T值表的对应参数（alpha:{0},自由度：{1}）".L10nFormat(alpha, df));
            return t.Value;
        }

        /// <summary>
        /// Rounds in place to the inherited Digits, with EVPercent at one decimal; R and AvgBias
        /// keep full precision.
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
