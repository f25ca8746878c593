/*
 * Runs a linearity study: each reference value is paired with the readings that share its sample
 * index, and a least-squares line of bias against reference value is fitted. Calculate sets the
 * fields in dependency order: groups, averages, slope, intercept, residual standard deviation,
 * repeatability, degrees of freedom and table t, confidence band, slope and intercept t
 * statistics, R² and the verdict. The helper methods read those fields instead of taking
 * parameters, so moving a step earlier makes it read unset values. The study fails when the
 * zero-bias line leaves the confidence band anywhere in the sampled reference range, or when
 * either t statistic exceeds the table t.
 */
using Newtonsoft.Json;
using CYVIVO.ControlChart.Extension;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Algorithms.Core;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Algorithms.Utils;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Plans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MSA.Algorithms.Linear
{
    [Serializable]
    public class DataLinear : AlgorithmDataBase
    {
        /// <summary>
        /// 单值列表
        /// </summary>
        [JsonIgnore]
        public List<SampleData> Datas { get; set; }
        /// <summary>
        /// 参考值列表
        /// </summary>
        [JsonIgnore]
        public List<SampleData> RefDatas { get; set; }
        public double? ProcessVariation { get; set; }
        /// <summary>
        /// ProcessVariation uses the supplied value as TV; StandardDeviation uses the population
        /// standard deviation of all readings.
        /// </summary>
        public TvCalMethod? TvCalMethod { get; set; }
        public double ConfidenceDegree { get; set; }
        public int SubGroupSize { get; set; }
        public int SubGroupCount { get; set; }
        public int PersonQty { get; set; }
        [JsonIgnore]
        public IList<ConstDataK2> ConstK2List { get; set; }
        [JsonIgnore]
        public IList<ConstDataK3> ConstK3List { get; set; }
        [JsonIgnore]
        public IList<ConstTData> ConstTList { get; set; }
        [JsonIgnore]
        public IList<RuleRepeatabilityModel> RepeatRuleList { get; set; }
        /// <summary>
        /// Holds one group per reference value, in ascending order of reference value.
        /// </summary>
        public List<DataLinearGroupModel> LinearGroups { get; set; }
        public double Avg { get; set; }
        public double AvgBias { get; set; }
        public double AvgRefValue { get; set; }
        public double TV { get; set; }
        public double EVPercent { get; set; }
        public double StdDev { get; set; }
        public double Df { get; set; }
        public double T { get; set; }
        public double TaModulus { get; set; }
        public double TbModulus { get; set; }
        /// <summary>
        /// Slope of bias against reference value; Increment holds the intercept.
        /// </summary>
        public double Gradienet { get; set; }
        public double Increment { get; set; }
        public double Alpha { get; set; }
        public int N { get; set; }
        public AnalysisResult RepeatResult { get; set; }
        public bool IsOverConfidenceSpan { get; set; }
        public double RSquare { get; set; }

        public DataLinear(List<SampleData> refDatas, List<SampleData> datas
            , double? processVariation, TvCalMethod? tvCalMethod
            , double confidenceDegree, int subGroupSize, int subGroupCount, int personQty
            , IList<ConstDataK2> constK2List, IList<ConstDataK3> constK3List, IList<ConstTData> constTList
            , IList<RuleRepeatabilityModel> repeatRuleList)
        {
            this.Datas = datas;
            this.RefDatas = refDatas;
            this.ProcessVariation = processVariation;
            this.TvCalMethod = tvCalMethod;
            this.ConfidenceDegree = confidenceDegree;
            this.SubGroupCount = subGroupCount;
            this.SubGroupSize = subGroupSize;
            this.PersonQty = personQty;
            this.ConstK2List = constK2List;
            this.ConstK3List = constK3List;
            this.ConstTList = constTList;
            this.RepeatRuleList = repeatRuleList;
        }

        public override void Calculate()
        {
            Datas.Select(p => p.Value).ToList().GetMaxDigitsDouble();
            if (RefDatas.IsNullOrEmpty())
            {
                throw new ValidationException("参考值数据不能为空".L10N());
            }

            LinearGroups = CreateLinearGroups();
            N = Datas.Count;
            Avg = Datas.Select(p => p.Value).Average();
            // Each group counts equally here, whatever its number of readings.
            AvgBias = LinearGroups.Select(p => p.AvgBias).Average();
            AvgRefValue = LinearGroups.Select(p => p.RefValue).Average();
            Gradienet = CalGradienet();
            // Puts the fitted line through the mean point. Example: AvgBias 0.02, slope -0.01 and
            // AvgRefValue 6 give an intercept of 0.08.
            Increment = AvgBias - Gradienet * AvgRefValue;
            // Must come after the slope and intercept are set, because the residual sum uses both.
            StdDev = CalStdDev();
            RepeatResult = CalRepeatResult();
            // Uses the configured counts, not the actual reading count. Example: 5 groups of 12
            // give 58.
            Df = SubGroupCount * SubGroupSize - 2;
            Alpha = 1 - ConfidenceDegree / 100d;
            // Df is rounded to a whole number so it can match the table's integer key.
            this.T = CalSignificantT(ConstTList, ConfidenceDegree, Df.ToFixed(0).ToInt());
            // Needs T and StdDev already set, because the band width depends on both.
            CalConfidenceInterval();
            TaModulus = GetTaModulus();
            TbModulus = GetTbModulus();
            RSquare = CalRSquare();
            AnalysisResult = CalAnalysisResult();
        }

        private double CalRSquare()
        {
            // The regression sum weights each group's fitted bias deviation by SubGroupSize; the
            // total sum takes every individual bias around AvgBias.
            var ssrTemp = LinearGroups.Sum(g => SubGroupSize * Math.Pow(Gradienet * g.RefValue + Increment - AvgBias, 2));
            var ssxTemp = LinearGroups.Sum(g => g.Datas.Sum(d => Math.Pow(d.Value - g.RefValue - AvgBias, 2)));
            // When every bias equals AvgBias the total sum is zero, and R² is reported as 0
            // instead of dividing by zero.
            if (ssxTemp == 0) { return 0; }
            var Result = ssrTemp / ssxTemp;
            return Result;
        }

        private AnalysisResult CalRepeatResult()
        {
            if (TvCalMethod == CYVIVO.MSA.Plans.TvCalMethod.ProcessVariation)
            {
                if (!ProcessVariation.HasValue) throw new ValidationException("过程变差不可以为空，无法计算。".L10N());
                TV = ProcessVariation.Value;
            }
            else if (TvCalMethod == CYVIVO.MSA.Plans.TvCalMethod.StandardDeviation)
            {
                TV = CalculateUtil.CalculateStdDevP(Datas.Select(p => p.Value));
            }
            // Compares the residual standard deviation of the fit with TV.
            EVPercent = StdDev / TV * 100d;
            return MsaUtils.CalRepeatAnalysisResult(RepeatRuleList, EVPercent);
        }

        private AnalysisResult CalAnalysisResult()
        {
            var inSpan = false;
            var refMin = LinearGroups.Min(p => p.RefValue);
            var refMax = LinearGroups.Max(p => p.RefValue);
            // The range is sampled at 100 evenly spaced points. Example: reference values from 2
            // to 10 give a step of 0.08 and points 2, 2.08 … 9.92.
            var refInc = (refMax - refMin) / 100d;
            for (int i = 0; i < 100; i++)
            {
                var refValue = refMin + refInc * i;
                var maxValue = GetConfidenceSpanMax(refValue);
                var minValue = GetConfidenceSpanMin(refValue);
                // Any sampled point where the zero-bias line falls outside the confidence band
                // fails the study, and sets IsOverConfidenceSpan.
                if (0 > maxValue || 0 < minValue)
                {
                    inSpan = true;
                }
                if (refValue >= refMax)
                {
                    break;
                }
            }
            IsOverConfidenceSpan = inSpan;
            if (inSpan)
            {
                return AnalysisResult.Fail;
            }
            // Passes only when both t statistics are at or below the table t.
            if (TaModulus > T || TbModulus > T)
            {
                return AnalysisResult.Fail;
            }
            return AnalysisResult.Pass;
        }

        private double GetTaModulus()
        {
            // Sxx assumes that every group holds SubGroupSize readings; the statistic is
            // |slope|·√Sxx / s, and it is 0 when s is 0.
            var sum = LinearGroups.Sum(g => Math.Pow(g.RefValue - AvgRefValue, 2)) * SubGroupSize;
            if (StdDev == 0) { return 0; }
            var result = Math.Abs(Gradienet) * Math.Sqrt(sum) / StdDev;
            return result;
        }

        private double GetTbModulus()
        {
            var sum = LinearGroups.Sum(g => Math.Pow(g.RefValue - AvgRefValue, 2)) * SubGroupSize;
            // The statistic is |intercept| / (s·√(1/n + x̄²/Sxx)), with n = SubGroupCount ×
            // SubGroupSize.
            var swTemp = Math.Pow(AvgRefValue, 2) / sum;
            var tempValue = 1d / (SubGroupCount * SubGroupSize) + swTemp;
            var tempValue2 = StdDev * Math.Sqrt(tempValue);
            if (tempValue2 == 0) { return 0; }
            return Math.Abs(Increment) / tempValue2;
        }

        private double CalStdDev()
        {
            // Expanded residual sum Σy² − aΣy − bΣxy, where y is each reading's bias, x its
            // reference value, a the intercept and b the slope; for a least-squares fit it equals
            // the sum of squared residuals.
            var sum = LinearGroups.Sum(g => g.Datas.Sum(p => Math.Pow(p.Value - g.RefValue, 2)))
                    - Increment * LinearGroups.Sum(g => g.Datas.Sum(p => p.Value - g.RefValue))
                    - Gradienet * LinearGroups.Sum(g => g.Datas.Sum(p => (p.Value - g.RefValue) * g.RefValue));
            // Counts the actual readings, unlike Df in Calculate.
            var tempValue = LinearGroups.Sum(g => g.Datas.Count) - 2;
            if (tempValue == 0)
            {
                throw new ValidationException("分母不能为零".L10N());
            }
            var result = Math.Sqrt(sum / tempValue);
            return result;
        }

        private void CalConfidenceInterval()
        {
            for (int i = 0; i < LinearGroups.Count; i++)
            {
                // Stores the band at each reference value so it can be shown beside the group.
                LinearGroups[i].ConfidenceIntervalMax = GetConfidenceSpanMax(LinearGroups[i].RefValue);
                LinearGroups[i].ConfidenceIntervalMin = GetConfidenceSpanMin(LinearGroups[i].RefValue);
            }
        }

        private double GetConfidenceSpanMax(double x)
        {
            var k = Gradienet;
            var b = Increment;
            var SW = GetConfidenceSpan(x);
            return b + k * x + SW;
        }

        private double GetConfidenceSpanMin(double x)
        {
            var k = Gradienet;
            var b = Increment;
            var SW = GetConfidenceSpan(x);
            return b + k * x - SW;
        }

        private double GetConfidenceSpan(double x)
        {
            var tempValue = Math.Pow(x - AvgRefValue, 2);
            var sum = LinearGroups.Sum(g => Math.Pow(g.RefValue - AvgRefValue, 2)) * SubGroupSize;
            // Half-width T·s·√(1/n + (x − x̄)²/Sxx), which widens as x moves away from the mean
            // reference value.
            var result = T * Math.Sqrt(1d / SubGroupCount / SubGroupSize + tempValue / sum) * StdDev;
            return result;
        }

        /// <summary>
        /// 计算斜率
        /// </summary>
        /// <returns></returns>
        private double CalGradienet()
        {
            double molecularSum = 0;
            for (int i = 0; i < LinearGroups.Count; i++)
            {
                double tempSum = 0;
                for (int j = 0; j < LinearGroups[i].Datas.Count; j++)
                {
                    // Sums (xᵢ − x̄) times each reading's bias; dividing by the weighted squared
                    // deviations below gives the least-squares slope.
                    tempSum += (LinearGroups[i].RefValue - AvgRefValue) * (LinearGroups[i].Datas[j].Value - LinearGroups[i].RefValue);
                }
                molecularSum += tempSum;
            }
            double denominatorSum = 0;
            for (int i = 0; i < LinearGroups.Count; i++)
            {
                // Weighted by the actual reading count of each group; it is zero when all
                // reference values are equal.
                denominatorSum += LinearGroups[i].Datas.Count * Math.Pow(LinearGroups[i].RefValue - AvgRefValue, 2);
            }
            if (denominatorSum == 0)
            {
                throw new ValidationException("分母不能为0".L10N());
            }
            return molecularSum / denominatorSum;
        }
        /// <summary>
        /// 创建一定数量的均值和偏倚值
        /// </summary>
        private List<DataLinearGroupModel> CreateLinearGroups()
        {
            List<DataLinearGroupModel> Result = new List<DataLinearGroupModel>();
            // Sorting keeps the groups ordered by reference value for Min/Max and display.
            var refDatas = RefDatas.OrderBy(p => p.Value).ToList();
            for (int rIndex = 0; rIndex < refDatas.Count; rIndex++)
            {
                var rData = refDatas[rIndex];
                DataLinearGroupModel newGroupModel = new DataLinearGroupModel()
                {
                    RefValue = rData.Value,
                    Datas = Datas.Where(p => p.SampleIndex == rData.SampleIndex).ToList(),
                };
                newGroupModel.AvgBias = newGroupModel.Datas.Select(p => p.Value - newGroupModel.RefValue).Average();
                if (ProcessVariation.HasValue)
                    newGroupModel.AvgBiasPercent = Math.Abs((newGroupModel.AvgBias / ProcessVariation.Value * 100d).ToFixed(2));
                newGroupModel.Avg = newGroupModel.Datas.Select(p => p.Value).Average();
                Result.Add(newGroupModel);
            }
            return Result;
        }

        /// <summary>
        /// 从 T 值表内查找随机自变数至相关值
        /// </summary>
        /// <param name="constTList">T 值表内</param>
        /// <param name="confidenceDegree">置信度</param>
        /// <param name="df"></param>
        /// <returns></returns>
        private double CalSignificantT(IList<ConstTData> constTList, double confidenceDegree, int df)
        {
            // Two-sided lookup. Example: confidence 95 gives (0.05)/2 = 0.025, rounded to six
            // decimals so the exact comparison with the table's Alpha can match.
            var alpha = ((1 - confidenceDegree / 100) / 2).ToFixed(6);
            // Needs an exact match on both alpha and degrees of freedom; the first matching row
            // wins.
            var t = constTList.FirstOrDefault(p => p.Alpha == alpha && p.Df == df)?.Value;
            if (!t.HasValue)
            {
                throw new ValidationException("找不到T值表的对应参数（alpha:{0},自由度：{1}）".L10nFormat(alpha, df));
            }
            return t.Value;
        }
    }

    /// <summary>
    /// 线性
    /// </summary>
    [Serializable]
    public class DataLinearGroupModel
    {
        /// <summary>
        /// 参考值
        /// </summary>
        public double RefValue { get; set; }
        /// <summary>
        /// 偏倚
        /// </summary>
        public double AvgBias { get; set; }
        /// <summary>
        /// %偏倚
        /// </summary>
        public double? AvgBiasPercent { get; set; }
        /// <summary>
        /// 测量系统特性的均值
        /// </summary>
        public double Avg { get; set; }
        /// <summary>
        /// 置信区间下限
        /// </summary>
        public double ConfidenceIntervalMin { get; set; }
        /// <summary>
        /// 置信区间上限
        /// </summary>
        public double ConfidenceIntervalMax { get; set; }
        /// <summary>
        /// 样品数据
        /// </summary>
        public List<SampleData> Datas { get; set; }
    }
}
