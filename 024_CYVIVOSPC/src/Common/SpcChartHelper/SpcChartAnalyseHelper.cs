/*
 * Builds control-chart data for the analysis view from either a manually entered data set or a
 * stored chart definition. Analysis picks the rule from the chosen source, runs the checks, builds
 * the spec values, loads the sample groups and gives them sequence numbers and times, then
 * GeneralSPCChart configures either a sample-group chart or an NG-count chart and computes its
 * draw data. The steps share base-class state (SampleDatas, Rule, ChartDefinition, StandardValue,
 * iSpcChart), so GeneralSPCChart depends on Analysis having set those members first. Helpers cover
 * time-slot bucketing, picking sorted distinct random indices and checking definition fields
 * against database columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.ControlChart;
using CYVIVO.ControlChart.Common;
using CYVIVO.SPC.ControlChartDefinitions;
using CYVIVO.SPC.DataBases;
using CYVIVO.SPC.InputDatas;
using CYVIVO.Domain.Validation;
using CYVIVO.ControlChart.ChartDatas.SpcLineCharts;
using CYVIVO.ControlChart.ChartDatas;
using CYVIVO.ControlChart.SpcUtils;

namespace CYVIVO.SPC.Common.SpcChartHelper
{
    /// <summary>
    /// 用于控制图分析窗体
    /// </summary>
    /// <seealso cref="CYVIVO.SPC.Common.SpcChartHelper.SpcChartHelperBase" />
    public class SpcChartAnalyseHelper : SpcChartHelperBase
    {
        /// <summary>
        /// 实例化，同时初始化图表信息
        /// </summary>
        /// <param name="queryInfo">The query information.</param>
        public SpcChartAnalyseHelper(SpcQueryInfo queryInfo)
        {
            // Copies the query's criteria, values and view options into base-class state, which
            // the later analysis steps read.
            ChartCriteria = queryInfo.ChartCriteria;
            QueryValues = queryInfo.QueryValues;
            CustomVariables = queryInfo.CustomVariables;
            visibleRejectPoint = queryInfo.VisibleRejectPoint;
            mouseLocalSampleTime = queryInfo.MouseLocalSampleTime;
            isNewRequest = queryInfo.IsNewRequest;
        }

        /// <summary>
        /// 分析
        /// </summary>
        /// <returns>控制图视图信息</returns>
        /// <exception cref="ValidationException"></exception>
        public SpcChartViewInfo Analysis()
        {
            SpcChartInfo chartInfo = new SpcChartInfo();

            // Clears both lists so that a repeated call starts from no groups instead of adding to
            // the previous run.
            SampleDatas.Clear();
            SelectedSampleDatas.Clear();

            // Exactly one source stays set: manual mode takes the rule from the input data and
            // nulls ChartDefinition, and the other mode does the reverse.
            if (ChartCriteria.Mode == GetDataMode.Manual)
            {
                if (ManuallyInputDataId == null)
                    throw new ValidationException("请选择数据源".L10N());

                ManuallyInputData = AppRuntime.Service.Resolve<ManuallyInputDataController>().GetManuallyInputDataById(ManuallyInputDataId.Value);
                if (ManuallyInputData == null)
                    throw new ValidationException("请选择数据源".L10N());

                Rule = ManuallyInputData.ControlChartRule;
                ChartDefinition = null;
            }
            else
            {
                if (ChartDefinitionId == null)
                    throw new ValidationException("请选择控制图".L10N());

                ChartDefinition = GetControlChartDefinition(ChartDefinitionId.GetValueOrDefault());
                Rule = ChartDefinition.Rule;
                ManuallyInputData = null;
            }

            chartInfo.Rule = GetSimpleRule(Rule);
            chartInfo.ChartDefinition = ChartDefinition;

            // When the common check fails, this returns null before any data is queried.
            if (!VerifyForAnalisis())
                return null;

            VerifyQueryRequired();

            // Spec values come from the first source row of OneSampleDatas, or from null when
            // there is none.
            CreateStandardValue(OneSampleDatas?.Source?.FirstOrDefault()); //生成规格值

            chartInfo.StandardValue = StandardValue;

            GetAnalysisSampleDatas();

            // With fewer than two groups the list is emptied and the result is still converted,
            // but without a chart set.
            if (SampleDatas.Count < 2)
            {
                SampleDatas.Clear();
                ExceptionHandle("获取到的样本组少于2组，无法生成控制图。".L10N());
            }
            else
            {
                // For NG-count chart types every group must share the sample size held in
                // Datas[1], because GeneralSPCChart takes SubGroupSize from the first group only.
                if (SpcChartType.IsNgNumCharType(Rule.Type) && SampleDatas.Exists(item => SampleDatas[0].Datas[1] != item.Datas[1]))
                {
                    ExceptionHandle("子组样本容量不一致，请修改样本容量为一致或选择其他类型控制图。".L10N());
                    return null;
                }

                chartInfo.Chart = GeneralSPCChart();
            }

            return ConvertSpcChartInfoToSimple(chartInfo);
        }



        private SpcChartBase GeneralSPCChart()
        {
            // The chart family is decided by the type of iSpcChart after this call; if neither
            // family matches, the method returns null.
            CreateSpcChart(false);
            var groups = SampleDatas; // 可能跟SampleDatas是同一个实例

            groups = TakeGroups(groups);

            if (iSpcChart is SpcSampleGroupCharts)
            {
                SpcSampleGroupCharts chart = iSpcChart as SpcSampleGroupCharts;

                if (StandardValue != null)
                {
                    chart.Usl = StandardValue.Max;
                    chart.Lsl = StandardValue.Min;
                }
                chart.CpkHigh = Rule.CpkHigh;
                chart.CpkMid = Rule.CpkMid;
                chart.CpkLow = Rule.CpkLow;
                if (ChartCriteria.Mode == GetDataMode.Automatic) {
                    // This runs only in automatic mode because ChartDefinition is null in manual
                    // mode.
                    chart.Digits = Convert.ToInt32(ChartDefinition.OtherConfig.Digits);
                }
                chart.IsDataForecast = Rule.DataForecast;
                chart.ShowSlLine = Rule.DisplaySpecLimit;
                chart.IsdisplayCpk = Rule.IsdisplayCpk;
                chart.SampleGroupDatas = ConvertToChartSampleGroup(groups);
                // Rule.SubGroupSize must be set here; .Value throws on null.
                chart.SubGroupSize = Rule.SubGroupSize.Value;
                if (Rule.SubGroupCount != null)
                    chart.SubGroupCount = Math.Max(Rule.SubGroupCount.Value, groups.Count);
                else
                    chart.SubGroupCount = groups.Count;
                chart.Rulls = GetChartRull();
                chart.SelectEnabled = true;
                chart.ShowSampleTimeInDataInfo = false;
                // The pooled value is used when the deviation is estimated manually or for I-MR,
                // and the formula is used otherwise.
                if (Rule.EstimateStdDeviation == EstimateStdDeviation.Manual||Rule.Type=="I-MR") {
                    chart.StdEstimateMode =EstimateMode.UsingPoolValue;
                }else{
                    chart.StdEstimateMode =EstimateMode.UsingFormula;
                }
                // The x-axis maximum equals the number of plotted groups.
                chart.ChartMaximum = (decimal)chart.SampleGroupDatas.Count;

                // Draw data is computed after all the settings above are assigned.
                chart.GetDrawData();

                return chart;
            }
            else if (iSpcChart is SpcNgCharts)
            {
                SpcNgCharts chart = iSpcChart as SpcNgCharts;
                // Sample size is read from the first group's Datas[1], which Analysis has already
                // checked to be the same in every group.
                chart.SubGroupSize = Convert.ToInt32(groups.FirstOrDefault()?.Datas[1]);
                if (Rule.SubGroupCount != null)
                    chart.SubGroupCount = Math.Max(Rule.SubGroupCount.Value, groups.Count);
                else
                    chart.SubGroupCount = groups.Count;

                chart.Rulls = GetChartRull();
                // Each group maps Datas[0] to the NG count and Datas[1] to the sample count, and
                // keeps its number and time from GetAnalysisSampleDatas.
                chart.SampleDatas = groups.Select(d => new NgSample { NgQty = Convert.ToInt32(d.Datas[0]), SampleQty = Convert.ToInt32(d.Datas[1])
                    , GroupName = GetGroupNameByChartDefine(d), Source = d.Source, SamplingTime = d.SamplingTime, Number = d.Number }).ToList();
                chart.AutoGroupName = true;
                chart.ShowSampleTimeInDataInfo = false;
                chart.ChartMaximum = (decimal)chart.SampleDatas.Count;
                chart.GetDrawData();
                return chart;
            }

            return null;
        }

        /// <summary>
        /// 返回用于生成控制图的组
        /// </summary>
        /// <param name="simpleGroups">传入的组</param>
        /// <returns></returns>
        protected List<SimpleGroup> TakeGroups(List<SimpleGroup> simpleGroups)
        {
            // Returns the same list instance, not a copy, so in GeneralSPCChart groups stays
            // identical to SampleDatas.
            return simpleGroups;
        }

        private void GetAnalysisSampleDatas()
        {
            AnalysisSampling();

            var start = 1;
            // Times are spread one second apart and end at now. For example, with 3 groups at
            // 10:00:03 the groups get 10:00:01, 10:00:02 and 10:00:03, numbered 1 to 3.
            var startTime = DateTime.Now.AddSeconds(-SampleDatas.Count);
            SampleDatas.ForEach(group =>
            {
                group.SamplingTime = startTime.AddSeconds(start);
                group.Number = start;

                start++;
            });
        }

        /// <summary>
        /// 计算时间段
        /// </summary>
        /// <param name="freq">频率</param>
        /// <param name="d">数据行</param>
        /// <param name="field">字段定义</param>
        /// <param name="end">隶属时间段结束时间</param>
        /// <returns>时间段</returns>
        protected override DateTime GetTimeSlot(int freq, Dictionary<object,object> d, GroupField field, DateTime? end)
        {
            var value = Convert.ToDateTime(d[field.Name]);
            // Ticks of local midnight of 1970-01-01, the same clock as the row times. Slots are
            // counted from this origin rather than from DateTime.MinValue, so daily slots start at
            // local midnight.
            var timestamp = new DateTime(1970, 1, 1).Ticks;
            // Whole seconds since the origin; the division by 10,000,000 converts ticks to
            // seconds.
            var dt = (value.Ticks - timestamp) / 10000000;

            // Integer division floors to a multiple of freq seconds. For example, freq 3600 and a
            // row time of 1970-01-01 02:30:15 give 9015 s, then 9015/3600*3600 = 7200 s, so the
            // slot is 02:00:00.
            return new DateTime(dt / freq * freq * 10000000 + timestamp);
        }

        private bool VerifyForAnalisis()
        {
            return VerifyForCommom();
        }

        /// <summary>
        /// 获取不重复的随机数（升序）
        /// </summary>
        /// <param name="num">个数</param>
        /// <param name="maxNum">最大值</param>
        /// <returns>随机数集合</returns>
        public virtual int[] GetOrderedRandomNums(int num, int maxNum)
        {
            // This is a partial shuffle: the first max entries of sortArr always hold the values
            // not yet picked.
            int[] nums = new int[num];
            int[] sortArr = new int[maxNum];

            //初始化
            for (int i = 0; i < maxNum; i++)
            {
                sortArr[i] = i;
            }
            int max = maxNum;
            // Each call seeds its generator from a new GUID's hash.
            var r = new Random(Guid.NewGuid().GetHashCode());
            //生成
            for (int i = 0; i < num; i++)
            {
                int index = r.Next(max);
                nums[i] = sortArr[index];
                // Moves the last unpicked value into the picked slot. With maxNum 5, picking index
                // 1 stores 1 and turns [0,1,2,3,4] into [0,4,2,3,...], leaving 4 candidates. num
                // must not exceed maxNum, or this index falls below zero.
                sortArr[index] = sortArr[maxNum - 1 - i];
                max--;
            }
            // Picks are distinct, and sorting returns them in ascending order.
            Array.Sort(nums);
            return nums;
        }

        /// <summary>
        /// 验证控制图定义直指定字段在数据库和数据表总有效
        /// </summary>
        /// <exception cref="ValidationException"></exception>
        protected void VerifyDefinitionField()
        {
            // 验证分析维度字段
            List<string> fieldNames = new List<string>();
            // The required value fields depend on the chart type: the check value for continuous
            // types, the sample quantity plus the fail quantity or the defect quantity for count
            // types.
            if (SpcChartType.IsContinuousCharType(ChartDefinition.Rule.Type))
                fieldNames.Add(ChartDefinition.CheckValue);
            else if (SpcChartType.IsFailQtyType(ChartDefinition.Rule.Type))
            {
                fieldNames.Add(ChartDefinition.SamplQty);
                fieldNames.Add(ChartDefinition.FailQty);
            }
            else if (SpcChartType.IsDefectQtyType(ChartDefinition.Rule.Type))
            {
                fieldNames.Add(ChartDefinition.SamplQty);
                fieldNames.Add(ChartDefinition.DefectQty);
            }

            fieldNames.ForEach(f =>
            {
                // Any blank or whitespace name throws, including a field that was added but never
                // configured.
                if (string.IsNullOrWhiteSpace(f))
                    throw new ValidationException("控制图定义的分析维度字段不可空。".L10N());
            });

            //验证分组维度字段
            if (ChartDefinition.DataSource.Source == DataSources.DataSource.Database)
            {
                // Group-field and column checks apply only to database sources.
                if (ChartDefinition.GroupFieldList.Count == 0)
                    throw new ValidationException("控制图定义的分组维度没有选择分组字段。".L10N());

                // For real-time monitoring, exactly one time group field is allowed. This is
                // checked only for database sources.
                if(ChartDefinition.GroupFieldList.Where(p=>p.IsTimeField==true).Count()!=1 && ChartDefinition.RealTimeAnalyzer == YesNo.Yes)
                    throw new ValidationException("当控制图为实时监控时，控制图定义中分组维度只能选择一个时间维度分组字段。".L10N());

                // The table's columns are fetched once and reused for every name check below;
                // names must match exactly.
                var fields = AppRuntime.Service
                    .Resolve<DataBaseController>()
                    .GetColumns(ChartDefinition.DataSource.Database, ChartDefinition.DataSource.DataTable).ToList();

                fieldNames.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f))
                        throw new ValidationException("控制图定义的分析维度字段[{0}]在数据中不存在。".L10nFormat(f));
                });

                ChartDefinition.GroupFieldList.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f.Name))
                        throw new ValidationException("控制图定义的分组维度字段[{0}]在数据中不存在。".L10nFormat(f.Name));
                });

                ChartDefinition.SortFieldList.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f.Name))
                        throw new ValidationException("控制图定义的数据排序字段[{0}]在数据中不存在。".L10nFormat(f.Name));
                });

                ChartDefinition.DataSourceFieldList.ForEach(f =>
                {
                    if (!fields.Exists(df => df.Name == f.DataField))
                        throw new ValidationException("控制图定义的数据关联维度字段[{0}]在数据中不存在。".L10nFormat(f.DataField));
                });

                // Only when a standard table is configured, each link field's StandardField must
                // also exist in that table.
                if (ChartDefinition.DataSource.StandardDatabase != null && !ChartDefinition.DataSource.StandardTable.IsNullOrWhiteSpace())
                {
                    fields = AppRuntime.Service.Resolve<DataBaseController>()
                        .GetColumns(ChartDefinition.DataSource.StandardDatabase, ChartDefinition.DataSource.StandardTable).ToList();

                    ChartDefinition.DataSourceFieldList.ForEach(f =>
                    {
                        if (!fields.Exists(df => df.Name == f.StandardField))
                            throw new ValidationException("控制图定义的数据关联维度字段[{0}]在标准数据中不存在。".L10nFormat(f.StandardField));
                    });
                }
            }
        }
    }
}
