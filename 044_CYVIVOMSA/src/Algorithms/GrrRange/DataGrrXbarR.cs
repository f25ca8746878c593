/*
 * Computes a gauge R&R study by the average-and-range method. The constructor only stores inputs.
 * Calculate derives ranges and averages from Datas, then runs CalEv, CalAv, CalGrr, CalPv and
 * CalTv in that order because each reads earlier results, and ends with control limits, NDC and
 * the verdict. Missing table rows or TV inputs raise ValidationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using CYVIVO;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Algorithms.Core;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Algorithms.Utils;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.MSA.Plans;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.MSA.Algorithms.GrrRange
{
    [Serializable]
    public class DataGrrXbarR : AlgorithmDataBase
    {
        /// <summary>
        /// Nothing is checked here; missing table rows or a null TV input surface only when
        /// Calculate runs.
        /// </summary>
        public DataGrrXbarR(List<GrrRangeData> datas, int measureQty, int sampleQty, int personQty, TvCalMethod? tvCalMethod, double? publicErrand, double? controlLimitErrand, double? processVariation,
                    IList<ConstDataModelD2> constD2List, IList<ConstDataK1> constK1List, IList<ConstDataK2> constK2List, IList<ConstDataK3> constK3List, IList<RuleRepeatabilityModel> repeatRuleList,
                    ChartCalConst chartCalConst
        )
        {
            MeasureQty = measureQty;
            SampleQty = sampleQty;
            PersonQty = personQty;
            Datas = datas;

            TvCalMethod = tvCalMethod;
            ProcessVariation = processVariation;
            PublicErrand = publicErrand;
            ControlLimitErrand = controlLimitErrand;

            ConstD2List = constD2List;
            RepeatRuleList = repeatRuleList;
            ConstK1List = constK1List;
            ConstK2List = constK2List;
            ConstK3List = constK3List;

            ChartCalConst = chartCalConst;
        }


        /// <summary>
        /// 公共数据
        /// </summary>
        [JsonIgnore]
        public List<GrrRangeData> Datas { get; set; }

        public int MeasureQty { get; set; }  //测量次数

        /// <summary>
        /// SampleQty and PersonQty are taken as given, not counted from Datas.
        /// </summary>
        public int SampleQty { get; set; } //零件数
        public int PersonQty { get; set; } //评价人数
        public TvCalMethod? TvCalMethod { get; set; }
        public double? ProcessVariation { get; set; }

        public double? PublicErrand { get; set; }

        public double? ControlLimitErrand { get; set; }

        /// <summary>
        /// 常量D2参数表
        /// </summary>
        [JsonIgnore]
        public IList<ConstDataModelD2> ConstD2List { get; set; }

        /// <summary>
        /// 常量K1参数表
        /// </summary>
        [JsonIgnore]
        public IList<ConstDataK1> ConstK1List { get; set; }

        /// <summary>
        /// 常量K2参数表
        /// </summary>
        [JsonIgnore]
        public IList<ConstDataK2> ConstK2List { get; set; }

        /// <summary>
        /// 常量K3参数表
        /// </summary>
        [JsonIgnore]
        public IList<ConstDataK3> ConstK3List { get; set; }

        /// <summary>
        /// Consulted with GrrPercent only when NDC is at least 5.
        /// </summary>
        [JsonIgnore]
        public IList<RuleRepeatabilityModel> RepeatRuleList { get; set; }

        /// <summary>
        /// Its D3, D4 and A2 tables are indexed by MeasureQty.
        /// </summary>
        [JsonIgnore]
        public ChartCalConst ChartCalConst { get; set; }

        public int N { get; set; }

        /// <summary>
        /// Mean of the trial ranges, one range per part and appraiser cell.
        /// </summary>
        public double AvgR { get; set; }

        /// <summary>
        /// Mean of the per-part averages; it equals the overall mean only when every part has the
        /// same number of readings.
        /// </summary>
        public double Avg { get; set; }

        /// <summary>
        /// Highest minus lowest appraiser average.
        /// </summary>
        public double AvgDiff { get; set; }

        /// <summary>
        /// R
        /// </summary>
        public double Rpart { get; set; }

        public double EV { get; set; }

        /// <summary>
        /// 重复性EV占比
        /// </summary>
        public double EVPercent { get; set; }

        public double Av { get; set; }

        /// <summary>
        /// 再现性AV占比
        /// </summary>
        public double AvPercent { get; set; }

        public double Grr { get; set; }
        /// <summary>
        /// GRR 占比
        /// </summary>
        public double GrrPercent { get; set; }

        public double PV { get; set; }

        /// <summary>
        /// 零件变差PV占比
        /// </summary>
        public double PVPercent { get; set; }

        public double TV { get; set; }

        public double UCLR { get; set; }

        public double LCLR { get; set; }

        public double UCLX { get; set; }

        public double LCLX { get; set; }

        public double NDC { get; set; }

        /// <summary>
        /// NDC floored and raised to at least 1; the verdict uses the unrounded NDC.
        /// </summary>
        public double NDCFixed { get; set; }


        public override void Calculate()
        {
            // With no readings, every result is left unchanged, AnalysisResult included.
            var values = Datas.Select(p => p.Value).ToList();
            if (values.IsNullOrEmpty())
            {
                return;
            }

            GetMaxDigitsDouble(values);

            this.N = Datas.Count;


            // Readings 2.0, 2.3 and 2.1 for one part and appraiser give R 0.3.
            var samples = Datas.GroupBy(p => new { p.SampleIndex, p.JudgePersonIndex })
                .Select(p => new
                {
                    p.Key, 
                    R = p.Max(k => k.Value) - p.Min(k => k.Value)
                });
            this.AvgR = samples.Average(p => p.R);

            var samplesQuery = Datas.GroupBy(p => p.SampleIndex).Select(p => new
            {
                p.Key,
                Avg = p.Average(k => k.Value)
            });
            Avg = samplesQuery.Average(p => p.Avg);
            // Part averages 9.8, 10.0 and 10.4 give Rpart 0.6.
            Rpart = samplesQuery.Max(p => p.Avg) - samplesQuery.Min(p => p.Avg);

            var persons = Datas.GroupBy(p => p.JudgePersonIndex).Select(p => new
            {
                p.Key,
                Avg = p.Average(k => k.Value)
            });

            AvgDiff = persons.Max(p => p.Avg) - persons.Min(p => p.Avg);

            

            // Order matters: CalAv reads EV, CalGrr reads EV and Av, and CalTv may read Grr and
            // PV.
            EV = CalEv();
            Av = CalAv();
            Grr = CalGrr();
            PV = CalPv();
            TV = CalTv();
            // A TV of 0, as from a null TvCalMethod, makes these percentages infinity or NaN
            // rather than throwing.
            EVPercent = EV / TV * 100;
            AvPercent = Av / TV * 100;
            GrrPercent = Grr / TV * 100;
            PVPercent = PV / TV * 100;

            CalCl();

            // PV 0.5 and Grr 0.1 give NDC 7.05 and NDCFixed 7; an NDC of 0.6 floors to 0 and is
            // lifted to 1.
            NDC = 1.41 * (PV / Grr);
            NDCFixed = Math.Max(1, Math.Floor(NDC));
            AnalysisResult = CalAnalysisResult();
        }

        private void CalCl()
        {
            // With Avg 10, AvgR 0.3 and an A2 of 1.0, the average limits are 10.3 and 9.7.
            int n = MeasureQty;
            this.UCLR = AvgR * ChartCalConst.D4[n].Value;
            this.LCLR = AvgR * ChartCalConst.D3[n].Value;

            var A2 = ChartCalConst.A2[n].Value;
            this.UCLX = Avg + A2 * AvgR;
            this.LCLX = Avg - A2 * AvgR;
        }

        private double CalPv()
        {
            // The first row matching the part count is used.
            double? k3 = ConstK3List.FirstOrDefault(p => p.SampleQty == SampleQty)?.Value;
            if (k3 == null)
                throw new ValidationException("K3参数表中找不到样本数{0}的K3数值".L10nFormat(SampleQty));

            return Rpart * k3.Value;
        }

        private double CalAv()
        {
            var k2 = ConstK2List.FirstOrDefault(p => p.PersonQty == PersonQty)?.Value;
            if (k2 == null)
                throw new ValidationException("K2参数表中找不到评价人数{0}的K2数值".L10nFormat(PersonQty));

            // With AvgDiff 0.2, K2 0.5, EV 0.3, 10 parts and 3 trials, this is 0.01 − 0.003 =
            // 0.007, so AV ≈ 0.084.
            var value = Math.Pow(AvgDiff * k2.Value, 2) - Math.Pow(EV, 2) / SampleQty / MeasureQty;

            // A negative radicand would make Math.Sqrt return NaN, so the calculation stops here
            // instead.
            if (value < 0)
                throw new ValidationException("计算AV时，根号内为负数，无法计算。请检查数据以及参数正确性。".L10N());

            return Math.Sqrt(value);
        }

        private double CalTv()
        {
            var value = 0d;

            // Both limit widths are divided by 6, so a tolerance of 0.6 gives TV 0.1; process
            // variation is used as given.
            if (TvCalMethod == Plans.TvCalMethod.ProcessVariation)
            {
                if (ProcessVariation == null)
                    throw new ValidationException("过程变差不能为空。".L10N());
                value = ProcessVariation.GetValueOrDefault();
            }
            else if (TvCalMethod == Plans.TvCalMethod.StandardLimit)
            {
                if (PublicErrand == null)
                    throw new ValidationException("公差宽度不能为空。".L10N());
                value = PublicErrand.GetValueOrDefault() / 6;
            }
            else if (TvCalMethod == Plans.TvCalMethod.ControlLimit)
            {
                if (ControlLimitErrand == null)
                    throw new ValidationException("标准差的控制限为空，无法计算。".L10N());
                value = ControlLimitErrand.Value / 6;
            }
            else if (TvCalMethod == Plans.TvCalMethod.PartVariation)
            {
                // Grr 0.3 and PV 0.4 give TV 0.5.
                value = Math.Sqrt(Math.Pow(Grr, 2) + Math.Pow(PV, 2));
            }

            // A null or unmatched TvCalMethod leaves TV at 0.
            return value;
        }

        private double CalEv()
        {
            // AvgR 0.3 with K1 0.5 gives EV 0.15.
            double? k1 = ConstK1List.FirstOrDefault(p => p.MeasureQty == MeasureQty)?.Value;
            if (k1 == null)
                throw new ValidationException("K1参数表中找不到测量次数{0}的K1数值".L10nFormat(MeasureQty));

            return AvgR * k1.Value;
        }

        private double CalGrr()
        {
            // EV 0.3 and AV 0.4 give 0.5.
            return Math.Sqrt(Math.Pow(EV, 2) + Math.Pow(Av, 2));
        }

        private AnalysisResult CalAnalysisResult()
        {
            // Fewer than 5 distinct categories fails before any percentage rule is checked.
            if (NDC < 5)
                return AnalysisResult.Fail;

            return MsaUtils.CalRepeatAnalysisResult(RepeatRuleList, GrrPercent);

        }

    }


}
