/*
 * Runs a measurement analysis on a stored bill in one of two ways, by range or by Xbar-R, and
 * builds the data grid, line chart and box charts that go with it. Both analysis entry points
 * follow the same path: load the bill, copy the plan settings onto it, load its child data, check
 * that the observed values exist and are filled, compute the result with constants drawn from the
 * bill's MsaConst and judge rule, then save the serialized view model as a result record together
 * with the bill. AnalysisHistory later reads that stored JSON back without recomputing anything.
 * GetGridInfo builds the entry grid, either from the saved values or as an empty template with one
 * row per sample and one column per verifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.ControlChart;
using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.ChartDatas.SpcXBarRCharts;
using CYVIVO.ControlChart.SpcUtils;
using CYVIVO.Core.Common;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MSA.Algorithms.Core;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Algorithms.GrrRange;
using CYVIVO.MSA.Common;
using CYVIVO.MSA.ControlCharts;
using CYVIVO.MSA.Const;
using CYVIVO.MSA.GrrAnalysis.ControlCharts;
using CYVIVO.MSA.GrrAnalysis.ViewModels;
using CYVIVO.MSA.JudgeRules;
using CYVIVO.MSA.Plans;

namespace CYVIVO.MSA.GrrAnalysis
{
    public class GrrControlChartService : MsaControlChartService
    {
        /// <summary>
        /// Grid keys are this prefix plus a person number, with "_Name" added for the matching name
        /// field. GenerateDefaultData numbers persons from 1 in verifier order, while
        /// ChangeGridData uses each value's stored JudgePersonIndex.
        /// </summary>
        private const string JudgePersonPrefix = "JudgePerson_";
        /// <summary>
        /// Data index of the sample-number column; the same key is used for the column, the field
        /// and each row object.
        /// </summary>
        private const string SampleIndexDataIndex = "SampleIndex";
        private const string Numbercolumn = "numbercolumn";
        private const string NumberType = "number";
        private const string StringType = "string";

        readonly GrrAnalysisBillDao _grrAnalysisBillDao;
        readonly GrrAnalysisBillValueDao _grrAnalysisBillValueDao;
        readonly GrrAnalysisResultDao _grrAnalysisResultDao;

        public GrrControlChartService(
            GrrAnalysisBillDao grrAnalysisBillDao,
            GrrAnalysisBillValueDao grrAnalysisBillValueDao,
            MsaRuleRepeatabilityService msaRuleRepeatabilityService,
            GrrAnalysisResultDao grrAnalysisResultDao)
        {
            _grrAnalysisBillDao = grrAnalysisBillDao;
            _grrAnalysisBillValueDao = grrAnalysisBillValueDao;
            _grrAnalysisResultDao = grrAnalysisResultDao;
        }

        /// <summary>
        /// Copies the plan's settings onto the bill so the calculations below read the plan's
        /// current quantities, constants and rule ids rather than whatever the bill last stored.
        /// bill.MsaPlan must already be non-null here, because it is dereferenced at once.
        /// </summary>
        private GrrAnalysisBill SyncBill(GrrAnalysisBill bill)
        {
            MsaPlan plan = bill.MsaPlan;
            bill.SampleName = plan.SampleName;
            bill.SampleQty = plan.SampleQty;
            bill.MeasureQty = plan.MeasureQty;
            bill.ProcessVariation = plan.ProcessVariation;
            bill.TvCalMethod = plan.TvCalMethod;
            bill.MsaPlanId = plan.Id;
            bill.PersonOnDutyId = plan.PersonOnDutyId;
            bill.MsaConstId = plan.MsaConstId;
            bill.MsaJudgeRuleId = plan.MsaJudgeRuleId;
            bill.EquipAccountId = plan.EquipAccountId;
            bill.UnitId = plan.UnitId;
            bill.Precision = plan.Precision;
            bill.JudgeQty = plan.JudgeQty;
            return bill;
        }

        /// <summary>
        /// Returns the chart view model saved by the last analysis, deserialized into the type that
        /// matches the bill's AnalysisMethod. It returns null when the bill has no result yet or
        /// when its method is neither Range nor XbarR.
        /// </summary>
        public virtual object AnalysisHistory(double billId)
        {
            var bill = _grrAnalysisBillDao.GetById(billId);
            if (bill.Result != null)
            {
                if (bill.AnalysisMethod == AnalysisMethod.Range)
                {
                    return JsonConvert.DeserializeObject<GrrAnalysisRangeChartsViewModel>(bill.Result.ChartInfo);
                }
                else if (bill.AnalysisMethod == AnalysisMethod.XbarR)
                {
                    return JsonConvert.DeserializeObject<GrrAnalysisXbarRChartsViewModel>(bill.Result.ChartInfo);
                }
            }
            return null;

        }

        /// <summary>
        /// Runs the range analysis. SyncBill comes before GetAllChildData and the calculation so
        /// that they work from the plan's quantities. Any validation or calculation exception is
        /// raised before anything is saved.
        /// </summary>
        public virtual GrrAnalysisRangeChartsViewModel RangeAnalysisControlChart(double billId)
        {
            var bill = _grrAnalysisBillDao.GetById(billId);
            bill = SyncBill(bill);
            bill.GetAllChildData(false);
            // ValidationAnalysis reads the values from the database again, not from
            // bill.ValueList, and rejects an empty set or any value that is null.
            ValidationAnalysis(bill);
            var viewModel = new GrrAnalysisRangeChartsViewModel();
            viewModel.DataGrrRange = GetRangeCalculate(bill);
            bill.AnalysisResult = viewModel.DataGrrRange.AnalysisResult;
            bill.AnalysisStatus = AnalysisStatus.Done;
            // The grid goes into the view model so the stored ChartInfo can redraw the table as
            // well as the result.
            viewModel.GridData = ChangeGridData(bill.ValueList);
            var result = bill.Result;
            bill.UpdateDate = DateTime.Now.ToLocalTime();
            // A new result record gets its id here and the bill points to it through ResultId
            // before either is saved. On later runs the existing record is overwritten instead.
            if (result == null)
            {
                result = new GrrAnalysisResult();
                result.GenerateId();
                bill.ResultId = result.Id;
            }

            result.ChartInfo = JsonConvert.SerializeObject(viewModel);
            // The result and the bill are saved inside one transaction scope, and Complete is
            // called only after both saves have succeeded.
            using (var tran = DbAccesserFactory.TransactionScope("QMS", System.Data.IsolationLevel.Unspecified))
            {
                _grrAnalysisResultDao.Save(result);
                _grrAnalysisBillDao.Save(bill);
                tran.Complete();
            }
            return viewModel;
        }

        /// <summary>
        /// Converts the bill's values, d2 constants and repeatability rules into the inputs that
        /// DataGrrRange expects, then runs its calculation.
        /// </summary>
        private DataGrrRange GetRangeCalculate(GrrAnalysisBill bill)
        {
            if (bill.MsaPlan == null)
            {
                throw new ValidationException("MSA执行计划不存在".L10N());
            }
            if (bill.MsaConst == null)
            {
                throw new ValidationException("MSA常用参数不存在".L10N());

            }
            var constTs = bill.MsaConst.ListT.ToList();
            var constDatas = new List<ConstTData>();
            constTs.ForEach(c =>
            {
                constDatas.Add(new ConstTData()
                {
                    Df = c.SampleQty,
                    Alpha = c.Alpha,
                    Value = c.Value
                });
            });

            List<GrrRangeData> grrRangeDatas = new List<GrrRangeData>();
            // A value with no SampleIndex stops the analysis with a ValidationException. A null
            // Value has already been rejected by ValidationAnalysis.
            bill.ValueList.ForEach(c =>
            {
                grrRangeDatas.Add(new GrrRangeData()
                {
                    JudgePersonIndex = c.JudgePersonIndex,
                    SampleIndex = c.SampleIndex.HasValue ? c.SampleIndex.Value : throw new ValidationException("样本序号不能为空。".L10N()),
                    Value = c.Value.Value
                });
            });

            // In the range method each sample's readings from all persons are taken together, so
            // the constant row is matched on JudgeQty times MeasureQty. For example, 3 persons
            // with 2 trials each look for TestQty 6 with the bill's SampleQty.
            var consMsaConstD2s = bill.MsaConst.ListD2.ToList().FindAll(c => c.TestQty == bill.JudgeQty * bill.MeasureQty);
            var constDataModelD2s = new List<ConstDataModelD2>();
            var consMsaConstD2V = consMsaConstD2s.FirstOrDefault(c => c.SampleQty == bill.SampleQty && c.MsaConstD2Type == MsaConstD2Type.V);
            var consMsaConstD2D2s = consMsaConstD2s.FirstOrDefault(c => c.SampleQty == bill.SampleQty && c.MsaConstD2Type == MsaConstD2Type.D2s);
            // Both the V row and the D2s row must be found; otherwise the constant list passed to
            // the calculation stays empty.
            if (consMsaConstD2V != null && consMsaConstD2D2s != null)
                constDataModelD2s.Add(new ConstDataModelD2()
                {
                    MeasureQty = bill.JudgeQty * bill.MeasureQty,
                    SampleQty = bill.SampleQty,
                    ValueD2 = consMsaConstD2D2s.Value,
                    ValueV = consMsaConstD2V.Value
                });

            // bill.MsaJudgeRule must be loaded, because its repeatability ranges are copied one to
            // one into the algorithm's rule model.
            var ruleRepeatabilityModels = bill.MsaJudgeRule.ListRepeatability.Select(p =>
             new RuleRepeatabilityModel()
             {
                 ScopeCompareType = p.ScopeCompareType,
                 JudgeResult = p.JudgeResult,
                 Value1 = p.Value1,
                 Value2 = p.Value2
             }).ToList();

            // The measure count passed here is the total number of readings per sample, JudgeQty
            // times MeasureQty, which matches the TestQty used for the d2 lookup above.
            var dataGrrRange = new DataGrrRange(grrRangeDatas, bill.JudgeQty * bill.MeasureQty, bill.SampleQty,
                bill.ProcessVariation, constDataModelD2s, ruleRepeatabilityModels);
            dataGrrRange.Calculate();
            return dataGrrRange;
        }

        private void ValidationAnalysis(GrrAnalysisBill bill)
        {
            var values = _grrAnalysisBillValueDao.FindMany(c => c.GrrAnalysisBillId == bill.Id).ToList();
            if (values.IsNullOrEmpty())
                throw new ValidationException("请先录入观测值".L10N());
            if (values.Any(c => c.Value == null))
                throw new ValidationException("录入观测值不能为空".L10N());
        }

        /// <summary>
        /// This path does not call SyncBill, so the template uses the SampleQty already stored on
        /// the bill.
        /// </summary>
        public virtual GrrRangeAnalysisGrid GetGridInfo(double billId)
        {
            var bill = _grrAnalysisBillDao.GetById(billId);
            bill.GetAllChildData(false);
            if (bill.ValueList.IsNotEmpty())
            {
                return ChangeGridData(bill.ValueList);
            }
            else
            {
                return GenerateDefaultData(bill);
            }
        }

        /// <summary>
        /// Builds an empty entry grid with one row for each sample from 1 to SampleQty and one
        /// value column per verifier, in VerifierList order. If SampleQty is 0, the result has no
        /// rows and only the sample column and field.
        /// </summary>
        private GrrRangeAnalysisGrid GenerateDefaultData(GrrAnalysisBill bill)
        {
            var judgePersons = bill.MsaPlan.VerifierList;
            var grrWorkbook = new GrrRangeAnalysisGrid();
            var columnList = new List<GridColumnInfo>();
            var resultList = new List<JObject>();
            var fields = new List<GridFieldInfo>();
            columnList.Add(new GridColumnInfo()
            {
                ColumnName = "样本No.".L10N(),
                DataIndex = SampleIndexDataIndex,
                Xtype = Numbercolumn,
            });
            fields.Add(new GridFieldInfo()
            {
                Name = SampleIndexDataIndex,
                Type = NumberType,
            });

            for (int q = 1; q <= bill.SampleQty; q++)
            {
                var singleSample = new JObject();
                singleSample.Add(SampleIndexDataIndex, q);
                // The counter restarts for every sample, so a given verifier gets the same key in
                // every row.
                int index = 1;
                judgePersons.ForEach(item =>
                {
                    var judgePersonDataIndex = JudgePersonPrefix + index.ToString();
                    var judgePersonDataIndexName = string.Concat(judgePersonDataIndex, "_Name");
                    // Column and field definitions are added only while building the first row, so
                    // each appears once. Later rows only fill in cells.
                    if (q == 1)
                    {
                        columnList.Add(new GridColumnInfo()
                        {
                            ColumnName = item.UserName,
                            DataIndex = judgePersonDataIndex,
                            Xtype = Numbercolumn,
                        });
                        fields.Add(new GridFieldInfo()
                        {
                            Name = judgePersonDataIndex,
                            Type = NumberType,
                        });
                        fields.Add(new GridFieldInfo()
                        {
                            Name = judgePersonDataIndexName,
                            Type = StringType,
                        });
                    }
                    // Value cells start out null for entry, while the name cell carries the
                    // verifier's user name.
                    singleSample.Add(judgePersonDataIndex, null);
                    singleSample.Add(judgePersonDataIndexName, item.UserName);
                    index++;
                });
                resultList.Add(singleSample);
            }
            grrWorkbook.Datas = JsonConvert.SerializeObject(resultList);
            grrWorkbook.ColumnList = columnList;
            grrWorkbook.FieldList = fields;

            return grrWorkbook;
        }

        /// <summary>
        /// Rebuilds the grid from the saved values, with one row per SampleIndex in ascending order
        /// and cells ordered by JudgePersonIndex. Columns and fields are taken from the first
        /// sample only, so every sample is expected to have the same persons.
        /// </summary>
        private GrrRangeAnalysisGrid ChangeGridData(EntityList<GrrAnalysisBillValue> grrAnalysisBillValues)
        {
            var values = grrAnalysisBillValues.ToList();
            var grrWorkbook = new GrrRangeAnalysisGrid();
            var resultList = new List<JObject>();
            var columnList = new List<GridColumnInfo>();
            var fields = new List<GridFieldInfo>();
            // With no values, the grid comes back with null Datas and no columns.
            if (values.IsNullOrEmpty())
                return grrWorkbook;

            var query = values.GroupBy(c => c.SampleIndex).OrderBy(c => c.Key).ToList();
            for (int i = 0; i < query.Count; i++)
            {
                if (i == 0)
                {
                    columnList.Add(new GridColumnInfo()
                    {
                        ColumnName = "样本No.".L10N(),
                        DataIndex = SampleIndexDataIndex,
                        Xtype = Numbercolumn,
                    });
                    fields.Add(new GridFieldInfo()
                    {
                        Name = SampleIndexDataIndex,
                        Type = NumberType,
                    });
                }
                var query2 = query[i];
                JObject singleSample = new JObject();
                var key = query2.Key;
                singleSample.Add(SampleIndexDataIndex, key);
                var query3 = query2.OrderBy(c => c.JudgePersonIndex).ToList();
                foreach (var item in query3)
                {
                    var judgePersonDataIndex = JudgePersonPrefix + item.JudgePersonIndex.ToString();
                    var judgePersonDataIndexName = string.Concat(judgePersonDataIndex, "_Name");
                    if (i == 0)
                    {
                        columnList.Add(new GridColumnInfo()
                        {
                            ColumnName = item.JudgePersonName,
                            DataIndex = judgePersonDataIndex,
                            Xtype = Numbercolumn,
                        });
                        fields.Add(new GridFieldInfo()
                        {
                            Name = judgePersonDataIndex,
                            Type = NumberType,
                        });
                        fields.Add(new GridFieldInfo()
                        {
                            Name = judgePersonDataIndexName,
                            Type = StringType,
                        });
                    }
                    // JObject.Add throws if a key repeats, so this layout holds at most one value
                    // per person per sample.
                    singleSample.Add(judgePersonDataIndex, item.Value);
                    singleSample.Add(judgePersonDataIndexName, item.JudgePersonName);
                }
                // The row's Range is the highest value minus the lowest across its persons. For
                // example, 2.1, 2.4 and 2.0 give 0.4. Converting to decimal first keeps the
                // difference at 0.4 instead of a binary float remainder. If every value is null,
                // Range is null.
                var max = (decimal?)query3.Max(c => c.Value);
                var min = (decimal?)query3.Min(c => c.Value);
                var range = max - min;
                singleSample.Add("Range", range);
                // The Range field is added once, after all person fields, so the field order is
                // sample, persons, then Range.
                if (i == 0)
                {
                    fields.Add(new GridFieldInfo()
                    {
                        Name = "Range",
                        Type = NumberType,
                    });
                }
                resultList.Add(singleSample);
            }
            grrWorkbook.Datas = JsonConvert.SerializeObject(resultList);
            grrWorkbook.ColumnList = columnList;
            grrWorkbook.FieldList = fields;

            return grrWorkbook;
        }

        /// <summary>
        /// Supplies an Xbar-R chart object whatever SameSubGroupSize is.
        /// </summary>
        protected override SpcChartBase CreateSpcChart(bool SameSubGroupSize = false)
        {
            return new XBarRCharts();
        }

        /// <summary>
        /// Runs the Xbar-R analysis and collects its control chart, line chart and two box charts
        /// into one view model. That model is then stored the same way as in the range analysis.
        /// </summary>
        public virtual GrrAnalysisXbarRChartsViewModel XbarRAnalysisControlChart(double billId)
        {
            var bill = _grrAnalysisBillDao.GetById(billId);
            bill = SyncBill(bill);
            bill.GetAllChildData(false);
            ValidationAnalysis(bill);
            var viewModel = new GrrAnalysisXbarRChartsViewModel();
            // The cast through object compiles for any return type and succeeds at run time only
            // if the chart is a SpcSampleGroupCharts.
            viewModel.XbarR = (SpcSampleGroupCharts)(object)AnalysisControlChart(bill);
            viewModel.LineChart = CreateLineChart(bill);
            viewModel.BoxChartBySample = CreateBoxChartBySample(bill);
            viewModel.BoxChartByPerson = CreateBoxChartByPerson(bill);
            bill.UpdateDate = DateTime.Now.ToLocalTime();
            // The width of the upper chart's control band is fed into the calculation, so the
            // chart must be built first. For example, UCL 10.6 and LCL 9.4 give 1.2. If either
            // limit is missing, null is passed.
            var ucl = viewModel.XbarR.ChartsData.UpChartControlLine?.Ucl;
            var lcl = viewModel.XbarR.ChartsData.UpChartControlLine?.Lcl;
            var controlLimitErrand = (ucl.HasValue && lcl.HasValue) ? (double?)(ucl.Value - lcl.Value) : null;
            viewModel.DataGrrXbarR = GetXbarRCalculate(bill, controlLimitErrand);
            // The raw values are serialized into the model so the stored history includes the data
            // behind the charts.
            viewModel.ValueData = JsonConvert.SerializeObject(bill.ValueList);
            bill.AnalysisResult = viewModel.DataGrrXbarR.AnalysisResult;
            bill.AnalysisStatus = AnalysisStatus.Done;
            var result = bill.Result;
            if (result == null)
            {
                result = new GrrAnalysisResult();
                result.GenerateId();
                bill.ResultId = result.Id;
            }

            result.ChartInfo = JsonConvert.SerializeObject(viewModel);
            using (var tran = DbAccesserFactory.TransactionScope("QMS", System.Data.IsolationLevel.Unspecified))
            {
                _grrAnalysisResultDao.Save(result);
                _grrAnalysisBillDao.Save(bill);
                tran.Complete();
            }
            return viewModel;
        }

        /// <summary>
        /// Builds one box per sample from entries that have both a sample index and a value, in the
        /// order each sample first appears. Quartiles are actual sorted elements, without
        /// interpolation. For example, 1,2,3,4,5,6,20 gives Q1 2, median 4, Q3 6 and an
        /// interquartile range of 4. Low becomes max(-4,1)=1, High becomes min(12,20)=12, the
        /// extreme bound is 18, and so 20 goes to the extreme list.
        /// </summary>
        BoxChart CreateBoxChartBySample(GrrAnalysisBill bill)
        {
            var boxChart = new BoxChart();
            boxChart.Datas = new List<BoxChartData>();
            var list = bill.ValueList.Where(p => p.SampleIndex.HasValue && p.Value.HasValue)
                            .Select(p => new { SampleIndex = p.SampleIndex.Value, Value = p.Value.Value });
            foreach (var item in list.GroupBy(p => p.SampleIndex))
            {
                var data = new BoxChartData()
                {
                    Field = item.Key.ToString(),
                    MildOutlierDatas = new List<double>(),
                    ExtremeOutlierDatas = new List<double>(),
                };
                var values = item.OrderBy(p => p.Value).Select(p => p.Value).ToList();
                data.Q1 = values[GetQuanIndex(values.Count, QuanType.One)];
                data.Median = values[GetQuanIndex(values.Count, QuanType.Two)];
                data.Q3 = values[GetQuanIndex(values.Count, QuanType.Three)];
                var quanRange = data.Q3 - data.Q1;
                var minData = values.First();
                var maxData = values.Last();
                // The whiskers reach 1.5 interquartile ranges but are clipped to the smallest and
                // largest values actually present.
                data.Low = Math.Max(data.Q1 - 1.5 * quanRange, minData);
                data.High = Math.Min(data.Q3 + 1.5 * quanRange, maxData);
                var extremeLow = data.Q1 - 3 * quanRange;
                var extremeHigh = data.Q3 + 3 * quanRange;
                // Points lying on a whisker are not mild outliers because the comparisons are
                // strict; a value at or beyond 3 times the interquartile range goes only to the
                // extreme list, so no value is in both lists.
                data.MildOutlierDatas.AddRange(values.Where(p => (p > data.High && p < extremeHigh) || (p < data.Low && p > extremeLow)));
                data.ExtremeOutlierDatas.AddRange(values.Where(p => p >= extremeHigh || p <= extremeLow));
                // The average includes outliers.
                data.Average = values.Average();
                boxChart.Datas.Add(data);
            }
            return boxChart;
        }

        /// <summary>
        /// Same box construction as by sample, but grouped by JudgePersonName. Two persons with the
        /// same name fall into one box, and entries without a sample index are still counted.
        /// </summary>
        BoxChart CreateBoxChartByPerson(GrrAnalysisBill bill)
        {
            var boxChart = new BoxChart();
            boxChart.Datas = new List<BoxChartData>();
            var list = bill.ValueList.Where(p => p.Value.HasValue)
                            .Select(p => new { p.JudgePersonName, Value = p.Value.Value });

            foreach (var item in list.GroupBy(p => p.JudgePersonName))
            {
                var data = new BoxChartData()
                {
                    Field = item.Key,
                    MildOutlierDatas = new List<double>(),
                    ExtremeOutlierDatas = new List<double>(),
                };
                var values = item.OrderBy(p => p.Value).Select(p => p.Value).ToList();
                data.Q1 = values[GetQuanIndex(values.Count, QuanType.One)];
                data.Median = values[GetQuanIndex(values.Count, QuanType.Two)];
                data.Q3 = values[GetQuanIndex(values.Count, QuanType.Three)];
                var quanRange = data.Q3 - data.Q1;
                var minData = values.First();
                var maxData = values.Last();
                data.Low = Math.Max(data.Q1 - 1.5 * quanRange, minData);
                data.High = Math.Min(data.Q3 + 1.5 * quanRange, maxData);
                var extremeLow = data.Q1 - 3 * quanRange;
                var extremeHigh = data.Q3 + 3 * quanRange;
                data.MildOutlierDatas.AddRange(values.Where(p => (p > data.High && p < extremeHigh) || (p < data.Low && p > extremeLow)));
                data.ExtremeOutlierDatas.AddRange(values.Where(p => p >= extremeHigh || p <= extremeLow));
                data.Average = values.Average();
                boxChart.Datas.Add(data);
            }
            return boxChart;
        }

        /// <summary>
        /// Returns the zero-based position of a quartile in a sorted list of count values. For 4
        /// values, Q1 is 5/4-1=0, the median is 5/2-1=1 and Q3 is 15/4-1=2.
        /// </summary>
        private int GetQuanIndex(int count, QuanType quanType)
        {
            int index = 0;
            if (quanType == QuanType.One)
            {
                // Quartile positions use integer division on count+1 as one-based ranks and are
                // then turned into zero-based indexes, so for 7 sorted values Q1 = 8/4 = 2, median = 8/2 = 4, Q3 =
                // 24/4 = 6, meaning the second, fourth and sixth values.
                index = (count + 1) / 4;
            }
            else if (quanType == QuanType.Two)
            {
                index = (count + 1) / 2;
            }
            else if (quanType == QuanType.Three)
            {
                index = (count + 1) * 3 / 4;
            }
            index -= 1;
            // A single value gives Q1 index 2/4 - 1 = -1; the clamp here and below keeps every index
            // within 0..count-1, so one value yields Q1, median and Q3 all equal to it.
            if (index <= 0)
            {
                return 0;
            }
            return index >= count ? count - 1 : index;
        }

        /// <summary>
        /// Selects the first quartile, the median or the third quartile in GetQuanIndex.
        /// </summary>
        enum QuanType { One, Two, Three }

        /// <summary>
        /// Reads the values from the database again and turns them into subgroups, each one
        /// person's readings of one sample. Persons are ordered by the JudgePersonIndex of their
        /// first entry, and samples ascend within each person. A group is named
        /// "sampleIndex_personName", for example "3_" followed by the name.
        /// </summary>
        protected override List<SampleGroup> GetSampleDatas(MsaAnalysisBillBase bill)
        {
            var values = _grrAnalysisBillValueDao.FindMany(c => c.GrrAnalysisBillId == bill.Id).ToList();
            var list = new List<SampleGroup>();
            var query = values.GroupBy(c => c.JudgePersonName).OrderBy(k => k.FirstOrDefault()?.JudgePersonIndex).ToList();
            foreach (var q in query)
            {
                var query2 = q.GroupBy(c => c.SampleIndex).OrderBy(c => c.Key).ToList();
                foreach (var item in query2)
                {
                    var sampleGroup = new SampleGroup();
                    sampleGroup.GroupName = item.Key.ToString() + "_" + q.Key;
                    // Value.Value throws on a null value. In the Xbar-R path, ValidationAnalysis
                    // has already ruled those out.
                    sampleGroup.Datas = item.Select(c => c.Value.Value).ToArray();
                    list.Add(sampleGroup);
                }
            }
            return list;
        }

        /// <summary>
        /// 折线图
        /// </summary>
        private LineChart CreateLineChart(GrrAnalysisBill bill)
        {
            var lineChart = new LineChart();
            lineChart.Title = "部件*操作员".L10N();
            var gridValues = bill.ValueList;
            var query = gridValues.GroupBy(c => c.SampleIndex).OrderBy(c => c.Key);
            var sampleGroupList = new List<LineChartSampleGroup>();
            foreach (var k in query)
            {
                var sampleGroup = new LineChartSampleGroup();
                sampleGroup.GroupName = k.Key.ToString();
                var series = new List<LineChartSeries>();
                var query2 = k.GroupBy(c => c.JudgePersonName).OrderBy(g => g.FirstOrDefault()?.JudgePersonIndex).ToList();
                int i = 0;
                foreach (var k1 in query2)
                {
                    var lineChartSeries = new LineChartSeries(k1.Select(c => c.Value.Value).ToArray());
                    lineChartSeries.Title = k1.Key;
                    // Field names run data_0, data_1 and so on, restarting for each sample. A
                    // person therefore keeps the same field across samples only when every sample
                    // has the same set of persons.
                    lineChartSeries.Field = "data_" + i.ToString();
                    i += 1;
                    series.Add(lineChartSeries);
                }
                sampleGroup.Series = series;
                sampleGroupList.Add(sampleGroup);
            }
            lineChart.SampleGroupDatas = sampleGroupList;
            return lineChart;
        }

        /// <summary>
        /// Prepares the inputs for DataGrrXbarR. Unlike the range method, it keeps each reading's
        /// InspectIndex and picks constants per person, per sample count and per trial count.
        /// </summary>
        private DataGrrXbarR GetXbarRCalculate(GrrAnalysisBill bill, double? controlLimitErrand)
        {
            if (bill.MsaPlan == null)
            {
                throw new ValidationException("MSA执行计划不存在".L10N());
            }
            if (bill.MsaConst == null)
            {
                throw new ValidationException("MSA常用参数不存在".L10N());

            }
            var constTs = bill.MsaConst.ListT.ToList();
            var constDatas = new List<ConstTData>();
            constTs.ForEach(c =>
            {
                constDatas.Add(new ConstTData()
                {
                    Df = c.SampleQty,
                    Alpha = c.Alpha,
                    Value = c.Value
                });
            });

            List<GrrRangeData> grrRangeDatas = new List<GrrRangeData>();
            bill.ValueList.ForEach(c =>
            {
                grrRangeDatas.Add(new GrrRangeData()
                {
                    JudgePersonIndex = c.JudgePersonIndex,
                    MeasureIndex = c.InspectIndex,
                    SampleIndex = c.SampleIndex.Value,
                    Value = c.Value.Value
                });
            });

            // Here the d2 row is matched on MeasureQty alone, the trials per person. For example,
            // 2 trials look for TestQty 2 with the bill's SampleQty.
            var consMsaConstD2s = bill.MsaConst.ListD2.ToList().FindAll(c => c.TestQty == bill.MeasureQty);
            var constDataModelD2s = new List<ConstDataModelD2>();
            var consMsaConstD2V = consMsaConstD2s.FirstOrDefault(c => c.SampleQty == bill.SampleQty && c.MsaConstD2Type == MsaConstD2Type.V);
            var consMsaConstD2D2s = consMsaConstD2s.FirstOrDefault(c => c.SampleQty == bill.SampleQty && c.MsaConstD2Type == MsaConstD2Type.D2s);
            if (consMsaConstD2V != null && consMsaConstD2D2s != null)
                constDataModelD2s.Add(new ConstDataModelD2()
                {
                    MeasureQty = bill.MeasureQty,
                    SampleQty = bill.SampleQty,
                    ValueD2 = consMsaConstD2D2s.Value,
                    ValueV = consMsaConstD2V.Value
                });

            // K1 is chosen by trial count, K2 by number of persons and K3 by number of samples.
            // Rows without a value are dropped, so a list may be empty.
            var constDataK1s = bill.MsaConst.ListK1.Where(p => p.TestQty == bill.MeasureQty && p.Value.HasValue).Select(p =>
            new ConstDataK1()
            {
                MeasureQty = p.TestQty,
                Value = p.Value.Value
            }).ToList();
            var constDataK2s = bill.MsaConst.ListK2.Where(p => p.EvaluateQty == bill.JudgeQty && p.Value.HasValue).Select(p =>
            new ConstDataK2()
            {
                PersonQty = p.EvaluateQty,
                Value = p.Value.Value
            }).ToList();
            var constDataK3s = bill.MsaConst.ListK3.Where(p => p.SampleQty == bill.SampleQty && p.Value.HasValue).Select(p =>
            new ConstDataK3()
            {
                SampleQty = p.SampleQty,
                Value = p.Value.Value
            }).ToList();
            var ruleRepeatabilityModels = bill.MsaJudgeRule.ListRepeatability.Select(p =>
             new RuleRepeatabilityModel()
             {
                 ScopeCompareType = p.ScopeCompareType,
                 JudgeResult = p.JudgeResult,
                 Value1 = p.Value1,
                 Value2 = p.Value2
             }).ToList();
            // Chart constants are taken for a subgroup size of MeasureQty, matching subgroups that
            // are one person's readings of one sample.
            ChartCalConst chartCalConst = GetChartConst(bill.MsaConst, bill.MeasureQty);
            // The total variation method, PublicErrand and the control band width from the chart
            // are passed in along with the constants.
            var dataGrrXbarR = new DataGrrXbarR(grrRangeDatas, bill.MeasureQty, bill.SampleQty, bill.JudgeQty,
                bill.TvCalMethod, bill.PublicErrand, controlLimitErrand, bill.ProcessVariation, constDataModelD2s,
                    constDataK1s, constDataK2s, constDataK3s, ruleRepeatabilityModels, chartCalConst);
            dataGrrXbarR.Calculate();
            return dataGrrXbarR;
        }
    }
}
