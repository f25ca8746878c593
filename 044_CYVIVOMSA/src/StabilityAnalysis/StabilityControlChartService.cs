/*
 * Runs a stability-analysis X-bar/R control chart for one bill and stores the outcome.
 * AnalysisControlChart loads the bill and its value rows, copies settings from the bill's MSA plan
 * and rejects incomplete data. It then passes the bill to the base control-chart analysis; the
 * overrides GetSampleDatas and CreateSpcChart supply subgroups keyed by sample index and an
 * XBarRCharts instance. The chart and the raw values are serialized as JSON into the bill's result
 * record, and the bill and result are saved in one transaction. AnalysisHistory reads that stored
 * JSON back without recomputing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MSA;
using CYVIVO.Equipments;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Security;
using System.Data;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.ControlCharts;
using Newtonsoft.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.GrrAnalysis.ViewModels;
using CYVIVO.ObjectModel;
using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.MSA.StabilityAnalysis
{
    /// <summary>
    /// 稳定分析控制图独立服务
    /// </summary>
    public class StabilityControlChartService : MsaControlChartService
    {
        /// <summary>
        /// Data access objects passed in through the constructor; they read the bill and its value
        /// rows and save the bill and its result.
        /// </summary>
        private readonly StabilityAnalysisBillDao _stabilityAnalysisBillDao;
        private readonly StabilityAnalysisBillValueDao _stabilityAnalysisBillValueDao;
        private readonly StabilityAnalysisResultDao _stabilityAnalysisResultDao;
        public StabilityControlChartService(StabilityAnalysisBillDao stabilityAnalysisBillDao, StabilityAnalysisBillValueDao stabilityAnalysisBillValueDao, StabilityAnalysisResultDao stabilityAnalysisResultDao)
        {
            _stabilityAnalysisBillDao = stabilityAnalysisBillDao;
            _stabilityAnalysisBillValueDao = stabilityAnalysisBillValueDao;
            _stabilityAnalysisResultDao = stabilityAnalysisResultDao;
        }

        /// <summary>
        /// 触发数据刷新
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        private StabilityAnalysisBill SyncBill(StabilityAnalysisBill bill)
        {
            // Copies constants, judge rule, reference value and precision from the plan onto the
            // same bill instance, so the analysis uses the plan's current settings.
            var plan = bill.MsaPlan;
            bill.MsaConstId = plan.MsaConstId;
            bill.MsaJudgeRuleId = plan.MsaJudgeRuleId;
            bill.RefValue = Convert.ToDouble(plan.ReferenceValue);
            bill.Precision = plan.Precision;
            return bill;
        }

        /// <summary>
        /// 独立的稳定分析单控制图服务分析，用于程序单更新控制图请求
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual SpcChartBase AnalysisControlChart(double billId)
        {
            var analysisBill = _stabilityAnalysisBillDao.GetById(billId);
            analysisBill.GetAllChildData<StabilityAnalysisBill, StabilityAnalysisBillValue>(false);
            analysisBill = SyncBill(analysisBill);
            // Throws a ValidationException before any charting or saving if the observations are
            // incomplete.
            ValidationAnalysis(analysisBill);
            var chartInfo = base.AnalysisControlChart(analysisBill);
            var charts = new StabilityAnalysisRangeChartsViewModel();
            analysisBill.AnalysisStatus = AnalysisStatus.Done;
            analysisBill.UpdateDate = DateTime.Now.ToLocalTime();
            // Any rule warning from the chart marks the bill Fail; with no warnings it passes.
            if (chartInfo.RullWarnings.IsNotEmpty())
                analysisBill.AnalysisResult = AnalysisResult.Fail;
            else
                analysisBill.AnalysisResult = AnalysisResult.Pass;
            var result = analysisBill.Result;
            // On the first analysis there is no result yet, so a new one gets an id, and the bill
            // is linked to it through ResultId before both are saved.
            if (result == null)
            {
                result = new StabilityAnalysisResult();
                result.GenerateId();
                analysisBill.ResultId = result.Id;
            }
            charts.ValueData = JsonConvert.SerializeObject(analysisBill.ValueList);
            // The cast throws InvalidCastException if the chart the base analysis returns is not
            // an XBarRCharts.
            charts.DataStabilityRange = (XBarRCharts)chartInfo;
            result.ChartInfo = JsonConvert.SerializeObject(charts);
            // The result and the bill are saved inside one scope, and only Complete commits them
            // together.
            using (var tran = DbAccesserFactory.TransactionScope("QMS"))
            {
                _stabilityAnalysisResultDao.Save(result);
                _stabilityAnalysisBillDao.Save(analysisBill);
                tran.Complete();
            }
            return chartInfo;
        }

        /// <summary>
        /// 历史分析
        /// </summary>
        /// <param name="billId"></param>
        /// <returns></returns>
        public virtual SpcChartBase AnalysisHistory(double billId)
        {
            StabilityAnalysisRangeChartsViewModel charts = null;
            var bill = _stabilityAnalysisBillDao.GetById(billId);
            // Returns the chart saved by the last AnalysisControlChart call, or null if the bill
            // was never analysed.
            if (bill.Result != null)
            {
                charts = JsonConvert.DeserializeObject<StabilityAnalysisRangeChartsViewModel>(bill.Result.ChartInfo);
                return charts.DataStabilityRange;
            }
            return null;
        }

        /// <summary>
        /// 所有数据列都录制完整之后才可以开始分析
        /// </summary>
        /// <param name="bill"></param>
        private void ValidationAnalysis(StabilityAnalysisBill bill)
        {
            var msg = string.Empty;
            var valueList = _stabilityAnalysisBillValueDao.FindMany(c => c.StabilityAnalysisBillId == bill.Id).ToList();
            // Groups the rows into columns by SampleIndex, in ascending order.
            var sampleIndexes = valueList.Select(c => c.SampleIndex).Distinct().OrderBy(c => c).ToList();
            var isEmptyColumn = false;
            // With no rows at all, the loop below does nothing and this message is thrown.
            if (!sampleIndexes.Any())
            {
                msg = "请先录入观测值再进行分析".L10N();
            }

            foreach (var sampleIndex in sampleIndexes)
            {
                var sampleGroup = new SampleGroup();
                sampleGroup.GroupName = sampleIndex.ToString();
                var dataList = valueList.FindAll(c => c.SampleIndex == sampleIndex)?.OrderBy(c => c.SampleIndex).ToList();
                // Once a column with no values has been seen, any later column that has a value is
                // rejected. For example, columns 1 and 2 full, 3 empty and 4 full fails at column
                // 4.
                if (isEmptyColumn && dataList.Any(c => c.Value.HasValue))
                {
                    msg = "存在空白的数据列".L10N();
                    break;
                }
                if (dataList.All(c => !c.Value.HasValue))
                {
                    isEmptyColumn = true;
                }

                // A partly filled column before any empty one is rejected. Trailing empty columns
                // pass, because isEmptyColumn then skips this check: columns 1 and 2 full with 3
                // and 4 empty is valid.
                if (!isEmptyColumn && dataList.Any(c => !c.Value.HasValue))
                {
                    msg = "单列数据没录满".L10N();
                    break;
                }
            }
            if (msg != string.Empty) throw new ValidationException(msg);
        }

        /// <summary>
        /// 获取数值列，根据滚动数据更改
        /// </summary>
        /// <param name="bill"></param>
        /// <returns></returns>
        protected override List<SampleGroup> GetSampleDatas(MsaAnalysisBillBase bill)
        {
            var valueList = _stabilityAnalysisBillValueDao.FindMany(c => c.StabilityAnalysisBillId == bill.Id).ToList();
            var sampleIndexes = valueList.Select(c => c.SampleIndex).Distinct().OrderBy(c => c).ToList();
            var sampleGroups = new List<SampleGroup>();
            // Builds one subgroup per column and stops at the first column that is empty or only
            // partly filled. For example, columns 1 and 2 full with 3 empty gives two groups,
            // named "1" and "2".
            foreach (var sampleIndex in sampleIndexes)
            {
                var sampleGroup = new SampleGroup();
                sampleGroup.GroupName = sampleIndex.ToString();
                var dataList = valueList.FindAll(c => c.SampleIndex == sampleIndex)?.OrderBy(c => c.SampleIndex).ToList();
                if (dataList.All(c => !c.Value.HasValue))
                {
                    break;
                }
                if (dataList.Any(c => !c.Value.HasValue))
                {
                    break;
                }
                // The column's values keep the order in which the rows were read.
                sampleGroup.Datas = dataList.Select(c => c.Value.Value).ToArray();
                sampleGroups.Add(sampleGroup);
            }
            return sampleGroups;
        }

        /// <summary>
        /// 创建控制图
        /// </summary>
        /// <returns></returns>
        protected override SpcChartBase CreateSpcChart(bool SameSubGroupSize = false)
        {
            return new XBarRCharts();
        }
    }
}
