/*
 * Exercises the MSA services: the plan query by plan-start range, the history values of bills not
 * yet analysed, and the linearity verdict of a linear analysis bill. NewPlan builds a constant
 * table with one t value, a judge rule and a plan with fixed sample, measure and confidence
 * settings. The shared tag plus the dimension's number keeps codes distinct when one test makes
 * plans of two dimensions.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.MSA.LinearAnalysis;
using CYVIVO.MSA.Plans;
using CYVIVO.MSA.StabilityAnalysis;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// MSA：按计划期间查计划、未分析单据的历史值、线性分析的判定
    /// </summary>
    [Collection("DataTests")]
    public class MsaAnalysisTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public MsaAnalysisTests()
        {
            PartTables.Migrate(typeof(MsaPlan), typeof(MsaConst), typeof(MsaConstT), typeof(MsaJudgeRule),
                typeof(LinearAnalysisBill), typeof(LinearAnalysisBillValue), typeof(LinearAnalysisResult),
                typeof(StabilityAnalysisBill), typeof(StabilityAnalysisBillValue), typeof(StabilityAnalysisResult));
        }

        private MsaPlan NewPlan(AnalysisDimension dimension)
        {
            // Appending the dimension's number lets the stability and linear plans of one test get
            // different codes.
            var tag = _tag + (int)dimension;
            var msaConst = new MsaConst { Name = "常数" + tag };
            // 95% 置信度、自由度 8 的双侧 t 值
            msaConst.ListT.Add(new MsaConstT { SampleQty = 8, Alpha = 0.025, Value = 2.306 });
            RF.Save(msaConst);
            var rule = new MsaJudgeRule { Code = "R" + tag, Name = "规则" + tag };
            RF.Save(rule);
            // The plan has 5 samples, 2 measurements each and 95 confidence, and starts today.
            var plan = new MsaPlan
            {
                Code = "MSA" + tag, Name = "计划" + tag, AnalysisDimension = dimension,
                SampleQty = 5, MeasureQty = 2, ConfidenceDegree = 95, TvCalMethod = TvCalMethod.ProcessVariation, ProcessVariation = 1,
                Period = 1, Precision = 0.01, DefaultInspectCol = 2, AnalysisMethod = AnalysisMethod.XbarR, ReferenceValue = "10.0",
                PlanStartTime = DateTime.Today, MsaConstId = msaConst.Id, MsaJudgeRuleId = rule.Id,
            };
            RF.Save(plan);
            return plan;
        }

        [Fact]
        public void A_planned_period_that_no_bill_falls_in_finds_no_plan()
        {
            var plan = NewPlan(AnalysisDimension.Linear);

            // The plan is matched by its own code, and the plan-start range lies years before
            // today, so no plan is expected.
            var criteria = new MsaPlansCriteria { Code = plan.Code, PlanStartTime = new DateRange(new DateTime(2001, 1, 1), new DateTime(2001, 12, 31)) };
            var plans = AppRuntime.Service.Resolve<MsaPlanService>().GetMsaPlanList(criteria);

            Assert.Empty(plans);
        }

        [Fact]
        public void History_values_of_a_bill_never_analysed_are_empty()
        {
            var stabilityPlan = NewPlan(AnalysisDimension.Stability);
            var stabilityBill = new StabilityAnalysisBill { No = "S" + _tag, MsaPlanId = stabilityPlan.Id, PlanTime = DateTime.Today, AnalysisStatus = AnalysisStatus.ToDo };
            RF.Save(stabilityBill);
            var linearPlan = NewPlan(AnalysisDimension.Linear);
            var linearBill = new LinearAnalysisBill { No = "L" + _tag, MsaPlanId = linearPlan.Id, PlanTime = DateTime.Today, AnalysisStatus = AnalysisStatus.ToDo };
            RF.Save(linearBill);

            Assert.Empty(AppRuntime.Service.Resolve<StabilityAnalysisService>().GetHistoryValues(stabilityBill.Id));
            Assert.Empty(AppRuntime.Service.Resolve<LinearAnalysisService>().GetHistoryValues(linearBill.Id));
        }

        [Fact]
        public void A_gauge_reading_every_reference_high_fails_the_linearity_study()
        {
            var plan = NewPlan(AnalysisDimension.Linear);
            var bill = new LinearAnalysisBill { No = "L" + _tag, MsaPlanId = plan.Id, PlanTime = DateTime.Today, AnalysisStatus = AnalysisStatus.ToDo };
            // 参考值 100..104，每个读两次，都偏高约 0.1：零偏倚线落在拟合线的置信带之外
            for (var sample = 1; sample <= 5; sample++)
            {
                var refValue = 99d + sample;
                bill.ValueList.Add(new LinearAnalysisBillValue { SampleIndex = sample, InspectIndex = 0, RefValue = refValue });
                bill.ValueList.Add(new LinearAnalysisBillValue { SampleIndex = sample, InspectIndex = 1, Value = refValue + 0.09 });
                bill.ValueList.Add(new LinearAnalysisBillValue { SampleIndex = sample, InspectIndex = 2, Value = refValue + 0.11 });
            }
            RF.Save(bill);

            // 服务器启动时 072 设置的 Json.NET 全局默认设置（分析结果按它存成 JSON）
            var defaults = JsonConvert.DefaultSettings;
            // Ignores reference loops and adds the domain converter for the JSON that the analysis
            // result is stored as.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, Converters = { new DomainJsonConverter() } };
            try
            {
                var chart = AppRuntime.Service.Resolve<LinearAnalysisService>().AnalysisControlChart(bill.Id);

                // The verdict must be Fail, and alpha must be 0.05 to six places, which equals 1 −
                // 95%.
                Assert.Equal(AnalysisResult.Fail, chart.DataLinear.AnalysisResult);
                Assert.Equal(0.05, chart.DataLinear.Alpha, 6);
            }
            finally { JsonConvert.DefaultSettings = defaults; }
        }
    }
}
