/*
 * Runs bias analysis for a measurement bill in two modes, XbarR and single-sample. Each public run
 * loads the bill, copies settings from its MSA plan via SyncBill, loads child data, and validates
 * that every sample and measurement slot is filled. It then builds two histograms and the bias
 * statistics. The XbarR run also builds an SPC control chart through the base class and feeds the
 * width between the upper chart's control limits into the bias calculation. Both runs fold their
 * sub-results into one verdict, store the serialized view model in a result record, and save the
 * result and the bill together; AnalysisHistory later deserializes that record.
 */
using Newtonsoft.Json;
using CYVIVO.ControlChart;
using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Algorithms.BiasSingle;
using CYVIVO.MSA.Algorithms.BiasXbarR;
using CYVIVO.MSA.Algorithms.Core;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.ControlCharts;
using CYVIVO.MSA.ControlCharts.Histogram;
using CYVIVO.MSA.DeviationAnalysis.ViewModels;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.MSA.Plans;
using CYVIVO.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.MSA.DeviationAnalysis
{
    public class DeviationControlChartService : MsaControlChartService
    {
        /// <summary>
        /// Data access for bills, their readings and their results, plus the service that supplies
        /// repeatability rules; all are injected through the constructor.
        /// </summary>
        private readonly DeviationAnalysisBillDao _deviationAnalysisBillDao;

        private readonly DeviationAnalysisBillValueDao _deviationAnalysisBillValueDao;

        private readonly MsaRuleRepeatabilityService _msaRuleRepeatabilityService;
        private readonly DeviationAnalysisResultDao _deviationAnalysisResultDao;
        public DeviationControlChartService(DeviationAnalysisBillDao deviationAnalysisBillDao, DeviationAnalysisBillValueDao deviationAnalysisBillValueDao, MsaRuleRepeatabilityService msaRuleRepeatabilityService, DeviationAnalysisResultDao deviationAnalysisResultDao)
        {
            this._deviationAnalysisBillDao = deviationAnalysisBillDao;
            this._deviationAnalysisBillValueDao = deviationAnalysisBillValueDao;
            this._msaRuleRepeatabilityService = msaRuleRepeatabilityService;
            _deviationAnalysisResultDao = deviationAnalysisResultDao;
        }

        #region 均值极差图
        /// <summary>
        /// Copies the judging settings from the bill's MSA plan onto the bill itself and returns
        /// the same instance, so later steps read them from the bill. A plan without a TV
        /// calculation method stops the run with a ValidationException.
        /// </summary>
        private DeviationAnalysisBill SyncBill(DeviationAnalysisBill bill)
        {

            var MsaPlan = bill.MsaPlan;
            bill.MsaConstId = MsaPlan.MsaConstId;
            bill.MsaJudgeRuleId = MsaPlan.MsaJudgeRuleId;
            bill.SampleName = MsaPlan.SampleName;
            bill.RefValue = Convert.ToDouble(MsaPlan.ReferenceValue);
            bill.LimitUpper = MsaPlan.LimitUpper;
            bill.LimitSpecifica = MsaPlan.LimitSpecifica;
            bill.LimitLower = MsaPlan.LimitLower;
            bill.PublicErrand = MsaPlan.PublicErrand;
            bill.SampleQty = MsaPlan.SampleQty;
            bill.HistogramGroups = MsaPlan.HistogramGroups;
            bill.MeasureQty = MsaPlan.MeasureQty;
            if (MsaPlan.TvCalMethod != null)
                bill.TvCalMethod = MsaPlan.TvCalMethod.Value;
            else
            {
                throw new ValidationException("TV计算方法不能为空".L10N());
            }
            bill.ProcessVariation = MsaPlan.ProcessVariation;
            bill.ConfidenceDegree = MsaPlan.ConfidenceDegree;
            bill.Precision = MsaPlan.Precision;
            return bill;
        }


        /// <summary>
        /// 偏倚控制图计算
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual DeviationAnalysisXbarRChartsViewModel XbarRControlChart(double billId)
        {
            var bill = this._deviationAnalysisBillDao.GetById(billId);
            // The call order matters: plan settings are synced first, child data is loaded next,
            // and validation must pass before any chart or statistic is built.
            bill = SyncBill(bill);
            bill.GetAllChildData();
            ValidationAnalysis(bill);
            #region 获取直方图

            var viewModel = new DeviationAnalysisXbarRChartsViewModel();
            viewModel.BiasChart = GetBiasChart(bill);
            viewModel.ObservedValueChart = GetObservedValueChart(bill);
            #endregion

            #region 获取控制图数据
            // AnalysisControlChart comes from the base class; the explicit cast expects an
            // SpcSampleGroupCharts and throws InvalidCastException for any other chart type.
            var xbarR = (SpcSampleGroupCharts)AnalysisControlChart(bill);
            viewModel.XbarR = xbarR;
            #endregion

            #region 偏倚控制图极差
            // The range passed on is the width between the upper chart's control limits, so limits
            // of 2.5 and 0.5 give 2.0. It stays null when that chart or either limit is missing,
            // and the bias calculation then receives null.
            double? controlLimitErrand = null;
            var upLcl = xbarR.ChartsData.UpChartControlLine?.Ucl;
            var upUcl = xbarR.ChartsData.UpChartControlLine?.Lcl;
            if (upLcl != null && upUcl != null)
                controlLimitErrand = upLcl - upUcl;
            viewModel.DataBiasXbarR = GetBiasXbarRCalculate(bill, controlLimitErrand);
            #endregion

            #region 分析结果
            // A bill analysed for the first time gets a new result record whose id is linked to
            // the bill here; a rerun overwrites the chart info of the existing record.
            var result = bill.Result;
            if (result == null)
            {
                result = new DeviationAnalysisResult();
                result.GenerateId();
                bill.ResultId = result.Id;
            }
            result.ChartInfo = JsonConvert.SerializeObject(viewModel);
            AnalysisResult rollowResult;
            // Any rule warning on the control chart makes the chart verdict Fail; otherwise the
            // chart verdict is Pass.
            if (xbarR.RullWarnings.IsNotEmpty())
                rollowResult = AnalysisResult.Fail;
            else
                rollowResult = AnalysisResult.Pass;

            List<AnalysisResult> analysisResults = new List<AnalysisResult>()
            {
                viewModel.DataBiasXbarR.AnalysisResult,
                viewModel.DataBiasXbarR.RepeatAnalysisResult,
                rollowResult
            };

            // The overall verdict takes the worst of the three results: any Fail wins, then any
            // ConditionPass, so Pass, ConditionPass, Pass gives ConditionPass.
            if (analysisResults.Any(c => c == AnalysisResult.Fail))
                bill.AnalysisResult = AnalysisResult.Fail;
            else if (analysisResults.Any(c => c == AnalysisResult.ConditionPass))
                bill.AnalysisResult = AnalysisResult.ConditionPass;
            else
                bill.AnalysisResult = AnalysisResult.Pass;
            bill.UpdateDate = DateTime.Now.ToLocalTime();
            bill.AnalysisStatus = AnalysisStatus.Done;
            #endregion
            // The result is saved before the bill, and both saves happen inside one QMS
            // transaction scope that is completed only after both return, so the new ResultId and
            // its record go out together.
            using (var tran = DbAccesserFactory.TransactionScope("QMS"))
            {
                _deviationAnalysisResultDao.Save(result);
                _deviationAnalysisBillDao.Save(bill);
                tran.Complete();
            }

            return viewModel;
        }

        /// <summary>
        /// 分析历史
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual object AnalysisHistory(double billId)
        {
            // Returns the view model stored by the last run, deserialized to the type that matches
            // the bill's analysis method. It returns null when the bill has no result or when its
            // method is neither Single nor XbarR.
            var bill = this._deviationAnalysisBillDao.GetById(billId);

            if (bill.Result != null)
            {
                if (bill.AnalysisMethod == AnalysisMethod.Single)
                {
                    return JsonConvert.DeserializeObject<DeviationAnalysisSingleChartsViewModel>(bill.Result.ChartInfo);
                }
                else if (bill.AnalysisMethod == AnalysisMethod.XbarR)

                {
                    return JsonConvert.DeserializeObject<DeviationAnalysisXbarRChartsViewModel>(bill.Result.ChartInfo);
                }
            }

            return null;
        }

        protected override List<SampleGroup> GetSampleDatas(MsaAnalysisBillBase bill)
        {
            // Builds one group for each distinct SampleIndex in ascending order, each group
            // holding that sample's measured values.
            var values = _deviationAnalysisBillValueDao.FindMany(c => c.DeviationAnalysisBillId == bill.Id).ToList();
            var sampleIndexs = values.Select(c => c.SampleIndex).Distinct().OrderBy(c => c).ToList();
            var result = new List<SampleGroup>();
            foreach (var sampleIndex in sampleIndexs)
            {
                var sampleGroup = new SampleGroup();
                sampleGroup.GroupName = sampleIndex.ToString();
                // The loop stops at the first group that has any null value, so that group and
                // every later one are left out; if sample 3 of 5 has a gap, only samples 1 and 2
                // are returned.
                var sampleValues = values.FindAll(c => c.SampleIndex == sampleIndex)?.OrderBy(c => c.SampleIndex).ToList();

                //组内数据全部为空 停止添加
                if (sampleValues.All(c => c.Value == null))
                    break;
                //如果在组数据中有数据为空  停止添加
                else if (sampleValues.Any(c => c.Value == null))
                {
                    break;
                }
                sampleGroup.Datas = sampleValues.Select(c => c.Value.Value).ToArray();
                result.Add(sampleGroup);
            }
            return result;
        }

        /// <summary>
        /// Always returns an XbarR chart, whatever value is passed for SameSubGroupSize.
        /// </summary>
        protected override SpcChartBase CreateSpcChart(bool SameSubGroupSize = false)
        {
            return new XBarRCharts();
        }

        #endregion

        #region 单值极差图

        /// <summary>
        /// Single-sample variant of XbarRControlChart: it uses the same sync, load and validation
        /// order, but builds no control chart, and its verdict combines only the bias and
        /// repeatability results.
        /// </summary>
        public virtual DeviationAnalysisSingleChartsViewModel SingleAnalysisControlChart(double billId)
        {
            var bill = this._deviationAnalysisBillDao.GetById(billId);
            bill = SyncBill(bill);
            bill.GetAllChildData();
            ValidationAnalysis(bill);
            var viewModel = new DeviationAnalysisSingleChartsViewModel();
            #region 获取直方图
            viewModel.BiasChart = GetBiasChart(bill);
            viewModel.ObservedValueChart = GetObservedValueChart(bill);
            #endregion

            #region 单值极差图
            viewModel.DataBiasSingle = GetSingleCalculate(bill);
            #endregion

            #region 分析结果
            var result = bill.Result;
            if (result == null)
            {
                result = new DeviationAnalysisResult();
                result.GenerateId();
                bill.ResultId = result.Id;
            }
            result.ChartInfo = JsonConvert.SerializeObject(viewModel);
            List<AnalysisResult> analysisResults = new List<AnalysisResult>()
            {
                viewModel.DataBiasSingle.AnalysisResult,
                viewModel.DataBiasSingle.RepeatAnalysisResult
            };

            if (analysisResults.Any(c => c == AnalysisResult.Fail))
                bill.AnalysisResult = AnalysisResult.Fail;
            else if (analysisResults.Any(c => c == AnalysisResult.ConditionPass))
                bill.AnalysisResult = AnalysisResult.ConditionPass;
            else
                bill.AnalysisResult = AnalysisResult.Pass;

            bill.AnalysisStatus = AnalysisStatus.Done;
            bill.UpdateDate = DateTime.Now.ToLocalTime();
            #endregion
            // Saved the same way as the XbarR run, with the result first and the bill second in
            // one transaction scope.
            using (var tran = DbAccesserFactory.TransactionScope("QMS"))
            {
                _deviationAnalysisResultDao.Save(result);
                _deviationAnalysisBillDao.Save(bill);
                tran.Complete();
            }

            return viewModel;
        }


        /// <summary>
        /// 获取单值极差图计算结果
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        private DataBiasSingle GetSingleCalculate(DeviationAnalysisBill bill)
        {

            // The plan and the constants must both exist. The t-table from the constants is copied
            // into ConstTData entries, with each row's SampleQty used as its degrees of freedom.
            if (bill.MsaPlan == null)
            {
                throw new ValidationException("MSA执行计划不存在".L10N());
            }

            if (bill.MsaConst == null)
            {
                throw new ValidationException("MSA常用参数不存在".L10N());
            }
            //T值
            var tValues = bill.MsaConst.ListT.ToList();
            var constDatas = new List<ConstTData>();
            tValues.ForEach(c =>
            {
                constDatas.Add(new ConstTData
                {
                    Df = c.SampleQty,
                    Alpha = c.Alpha,
                    Value = c.Value
                });
            });

            var sampleDatas = new List<SampleData>();
            bill.ValueList.ForEach(c =>
            {
                // Every value is given SampleIndex 1, so the single method treats all readings as
                // repeated measurements of one part; Value.Value throws if a reading is null.
                sampleDatas.Add(new SampleData() { SampleIndex = 1, MeasureIndex = c.InspectIndex, Value = c.Value.Value });
            });

            // Repeatability rules come from the bill's judge rule, which SyncBill copied over from
            // the plan.
            var repeabilityModels = _msaRuleRepeatabilityService.GetRuleRepeatabilityModels(bill.MsaJudgeRuleId);
            var dataBiasSingle = new DataBiasSingle(sampleDatas, bill.RefValue, bill.ProcessVariation, bill.TvCalMethod, bill.PublicErrand, bill.ConfidenceDegree, constDatas, repeabilityModels);
            dataBiasSingle.Calculate();
            return dataBiasSingle;
        }
        #endregion

        #region 偏倚计算
        /// <summary>
        /// Runs the same checks and builds the same t-table as GetSingleCalculate, then adds the d2
        /// and v constants for the bill's measurement and sample counts and the control-limit range
        /// from the chart.
        /// </summary>
        private DataBiasXbarR GetBiasXbarRCalculate(DeviationAnalysisBill bill, double? controlLimitErrand)
        {
            if (bill.MsaPlan == null)
            {
                throw new ValidationException("MSA执行计划不存在".L10N());
            }

            if (bill.MsaConst == null)
            {
                throw new ValidationException("MSA常用参数不存在".L10N());
            }
            //T值
            var tValues = bill.MsaConst.ListT.ToList();
            var constDatas = new List<ConstTData>();
            tValues.ForEach(c =>
            {
                constDatas.Add(new ConstTData
                {
                    Df = c.SampleQty,
                    Alpha = c.Alpha,
                    Value = c.Value
                });
            });

            //d2,v值
            var constD2s = bill.MsaConst.ListD2.ToList().FindAll(c => c.TestQty == bill.MeasureQty);
            // Only rows whose TestQty equals MeasureQty and whose SampleQty equals the bill's are
            // used; if either the V row or the D2s row is missing, an empty list is passed on.
            var constDataModels = new List<ConstDataModelD2>();
            var dataModelV = constD2s.FirstOrDefault(c => c.SampleQty == bill.SampleQty && c.MsaConstD2Type == MsaConstD2Type.V);
            var dataModelD2 = constD2s.FirstOrDefault(c => c.SampleQty == bill.SampleQty && c.MsaConstD2Type == MsaConstD2Type.D2s);

            if (dataModelV != null && dataModelD2 != null)
                constDataModels.Add(new ConstDataModelD2
                {
                    MeasureQty = bill.MeasureQty,
                    SampleQty = bill.SampleQty,
                    ValueD2 = dataModelD2.Value,
                    ValueV = dataModelV.Value
                });

            var sampleDatas = new List<SampleData>();
            bill.ValueList.ForEach(c =>
            {
                // Here each value keeps its own SampleIndex, unlike in the single-sample method.
                sampleDatas.Add(new SampleData() { SampleIndex = c.SampleIndex, MeasureIndex = c.InspectIndex, Value = c.Value.Value });
            });

            var repeabilityModels = _msaRuleRepeatabilityService.GetRuleRepeatabilityModels(bill.MsaJudgeRuleId);
            // The bill's own EstimateType takes precedence; the plan's EstimateType is used only
            // when the bill has none.
            var dataBiasXbarR = new DataBiasXbarR(sampleDatas, bill.RefValue, bill.ProcessVariation, bill.TvCalMethod, bill.PublicErrand, controlLimitErrand, bill.ConfidenceDegree, bill.MeasureQty, bill.SampleQty, bill.EstimateType ?? bill.MsaPlan.EstimateType, constDataModels, constDatas, repeabilityModels);
            dataBiasXbarR.Calculate();
            return dataBiasXbarR;
        }
        #endregion


        #region 直方图
        /// <summary>
        /// Builds a histogram of each reading minus the reference value, in decimal, so 10.03
        /// against 10.00 adds 0.03. GroupNum is set only when HistogramGroups is non-zero;
        /// otherwise the chart keeps its own default.
        /// </summary>
        private HistogramCharts GetBiasChart(DeviationAnalysisBill bill)
        {
            var histogramCharts = new HistogramCharts();
            if (bill.HistogramGroups != default(int))
                histogramCharts.GroupNum = bill.HistogramGroups;
            histogramCharts.SourceDatas = new List<decimal>();
            histogramCharts.RefValue = (decimal)bill.RefValue;
            var valueList = bill.ValueList;
            if (valueList.IsNotEmpty())
                valueList.ForEach(c =>
                {
                    decimal value = (decimal)c.Value;
                    decimal refValue = (decimal)bill.RefValue;
                    decimal deviationBkip = value - refValue;
                    histogramCharts.SourceDatas.Add(deviationBkip);
                });

            histogramCharts.GetDrawData();
            return histogramCharts;
        }

        /// <summary>
        /// Uses the same histogram setup as GetBiasChart but over the raw readings, with the
        /// reference value still set.
        /// </summary>
        private HistogramCharts GetObservedValueChart(DeviationAnalysisBill bill)
        {
            var histogramCharts = new HistogramCharts();
            if (bill.HistogramGroups != default(int))
                histogramCharts.GroupNum = bill.HistogramGroups;
            histogramCharts.SourceDatas = new List<decimal>();
            histogramCharts.RefValue = (decimal)bill.RefValue;
            var valueList = bill.ValueList;
            if (valueList.IsNotEmpty())
                valueList.ForEach(c =>
                {
                    histogramCharts.SourceDatas.Add((decimal)c.Value);
                });
            histogramCharts.GetDrawData();
            return histogramCharts;
        }
        #endregion

        #region 验证
        /// <summary>
        /// Checks the stored values rather than bill.ValueList. The count of distinct SampleIndex
        /// values must equal SampleQty, the count of distinct InspectIndex values must equal
        /// MeasureQty, and no value may be null; SampleQty 10 with readings for samples 1 to 9
        /// fails. Only distinct indices are counted, not sample and measurement pairs.
        /// </summary>
        private void ValidationAnalysis(DeviationAnalysisBill bill)
        {
            var values = _deviationAnalysisBillValueDao.FindMany(c => c.DeviationAnalysisBillId == bill.Id).ToList();

            var sampleIndexs = values.Select(c => c.SampleIndex).Distinct().OrderBy(c => c).ToList();
            var inspectIndexs = values.Select(c => c.InspectIndex).Distinct().OrderBy(c => c).ToList();

            //样品未录满
            if (sampleIndexs.Count != bill.SampleQty)
            {
                throw new ValidationException("样本未录满".L10N());
            }

            if (inspectIndexs.Count != bill.MeasureQty)
            {
                throw new ValidationException("测量次数未录满".L10N());
            }

            if (values.Any(c => c.Value == null))
            {
                throw new ValidationException("数据未录满".L10N());
            }
        }
        #endregion
        /// <summary>
        /// 获取历史输入数据
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual EntityList<DeviationAnalysisBillValue> GetValues(double billId)
        {
            // Returns the stored readings for the bill, in no particular order.
            return _deviationAnalysisBillValueDao.FindMany(c => c.DeviationAnalysisBillId == billId);
        }

        public virtual DeviationAnalysisBill GetBill(double billId)
        {
            // Loads the bill as stored, without syncing plan settings or loading child data.
            return _deviationAnalysisBillDao.GetById(billId);
        }
    }
}
