/*
 * Computes a range-based repeatability figure from repeated readings of several samples. Calculate
 * groups readings by sample index, averages each sample's max-minus-min range, then divides that
 * average by a d2* constant looked up by measurement count and sample count. The result is
 * expressed as a percentage of the supplied process variation, and the repeatability rules
 * classify that percentage. The steps must run in order because CalGrr reads AvgR and
 * CalAnalysisResult reads GrrPercent.
 */
using Newtonsoft.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.ControlChart.Extension;
using CYVIVO.MSA.Algorithms.Core;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Algorithms.Utils;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Plans;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MSA.Algorithms.GrrRange
{
    [Serializable]
    public class DataGrrRange : AlgorithmDataBase
    {
        /// <summary>
        /// 数据界面（重复性部分）传过来数据
        /// </summary>
        [JsonIgnore]
        public List<GrrRangeData> Datas { get; set; }
        public int SubGroupSize { get; set; }
        public int SubGroupCount { get; set; }
        public double? ProcessVariation { get; set; }
        [JsonIgnore]
        public IList<ConstDataModelD2> ConstD2List { get; set; }
        [JsonIgnore]
        public IList<RuleRepeatabilityModel> RepeatRuleList { get; set; }
        /// <summary>
        /// 测量次数
        /// </summary>
        public int N { get; set; }
        /// <summary>
        /// 均差。
        /// </summary>
        public double AvgR { get; set; }
        /// <summary>
        /// 重复性
        /// </summary>
        public double Grr { get; set; }
        /// <summary>
        /// %重复性
        /// </summary>
        public double GrrPercent { get; set; }

        /// <summary>
        /// Only stores the inputs; nothing is computed until Calculate runs.
        /// </summary>
        public DataGrrRange(List<GrrRangeData> datas, int subGroupSize
            , int subGroupCount, double? processVariation, IList<ConstDataModelD2> constD2List
             , IList<RuleRepeatabilityModel> repeatRuleList)
        {
            this.SubGroupSize = subGroupSize;
            this.SubGroupCount = subGroupCount;
            this.Datas = datas;
            this.ProcessVariation = processVariation;
            this.ConstD2List = constD2List;
            this.RepeatRuleList = repeatRuleList;
        }

        public override void Calculate()
        {
            var datasValueDouble = Datas.Select(p => p.Value).ToList();
            if (datasValueDouble.IsNullOrEmpty())
            {
                // With no readings, N, AvgR, Grr and the result keep their earlier values.
                return;
            }
            datasValueDouble.GetMaxDigitsDouble();
            // N counts every reading, not the number of samples.
            N = Datas.Count;
            //计算平均极差
            var sampleRanges = Datas.GroupBy(p => p.SampleIndex).Select(p =>
              new { SampleIndex = p.Key, R = p.Max(k => k.Value) - p.Min(k => k.Value) });
            // Example: readings 10.1 and 10.3 give R 0.2, readings 10.0 and 10.4 give R 0.4, so
            // AvgR is 0.3.
            AvgR = sampleRanges.Average(p => p.R);
            Grr = CalGrr();
            // The d2* lookup in CalGrr runs first, so its error wins when both inputs are missing.
            if (!ProcessVariation.HasValue) throw new CYVIVO.Domain.Validation.ValidationException("过程变差不能为空。".L10N());
            // Example: Grr 0.15 with process variation 1.5 gives 10.
            GrrPercent = Grr / ProcessVariation.Value * 100d;
            AnalysisResult = CalAnalysisResult();
        }

        /// <summary>
        /// 计算重复性
        /// </summary>
        private double CalGrr()
        {
            // The first matching row is used if the table holds duplicates.
            var d2 = ConstD2List.FirstOrDefault(p => p.MeasureQty == SubGroupSize && p.SampleQty == SubGroupCount)?.ValueD2;
            if (!d2.HasValue)
            {
                throw new ValidationException("D2*参数表中找不到样本数{0}测量次数{1}的d2*数值".L10nFormat(SubGroupCount, SubGroupSize));
            }
            if (d2 == 0) throw new ValidationException("D2*参数表中样本数{0}测量次数{1}的d2*数值不能为0".L10nFormat(SubGroupCount, SubGroupSize));
            // Example: AvgR 0.3 with d2* 2.0 gives 0.15.
            var Result = AvgR / d2.Value;
            return Result;
        }

        private AnalysisResult CalAnalysisResult()
        {
            return MsaUtils.CalRepeatAnalysisResult(RepeatRuleList, GrrPercent);
        }
    }
}
