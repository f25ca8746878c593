/*
 * Covers the security-code upload and download round trip and the SPC manual-input path. The first
 * test sets department and model names in OutsideServer's configuration and points the security
 * URLs at OutsideServer.Url. It then uploads one record, downloads into SecurityInf and checks
 * that the names arrived. Analyse builds a rule, monitor item, inspection station and manual data
 * source, submits one value per time in order, and returns the upper-chart points the analysis
 * flags; the out-of-control fact and the rule theory both use it. Import builds the same setup,
 * feeds a DataTable to the import handler and returns each row's error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.InfDataEntitys.Download.SecurityData;
using CYVIVO.ERPInterface.Common.K3Logs;
using CYVIVO.ERPInterface.Common.Logs;
using CYVIVO.ERPInterface.K3.Common.Download;
using CYVIVO.Items;
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.SPC.Common;
using CYVIVO.SPC.Common.SpcChartHelper;
using CYVIVO.SPC.ControlChartRules;
using CYVIVO.SPC.InputDatas;
using CYVIVO.SPC.InputDatas.Import;
using CYVIVO.SPC.InspectionStations;
using CYVIVO.SPC.MonitorItems;
using CYVIVO.SPC.SpcCharts.ViewModels;
using Xunit;

namespace CYVIVO.Tests
{
    /// <summary>
    /// 防伪码的上传与下载（经外部服务器替身），SPC 手工录入数据的控制图判异规则
    /// </summary>
    [Collection("DataTests")]
    public class SecuritySpcTests
    {
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        [Fact]
        public void An_uploaded_security_code_downloads_with_its_department_and_model_names_and_the_run_succeeds()
        {
            PartTables.Migrate(typeof(SecurityInf), typeof(DownloadJobTime), typeof(DownloadJobTimeDetail), typeof(DownloadJobLog), typeof(ErpInterfaceLog));
            // Runs the K3 interface module's initialization, with null as its argument, before any
            // upload or download.
            new CYVIVO.ERPInterface.K3.Common.Module().Initialize(null);
            // 防伪系统的部门与机器型号（编号、名称）
            var servers = OutsideServer.Get<IConfiguration>();
            (servers["Security:Departments:0:DepartMentID"], servers["Security:Departments:0:DepartMentName"]) = ("D" + _tag, "生产部" + _tag);
            (servers["Security:Models:0:ModelTypeID"], servers["Security:Models:0:ModelTypeName"]) = ("T" + _tag, "型号" + _tag);
            // The query and add URLs point at OutsideServer, together with the app secret setting
            // the calls read.
            var settings = new Dictionary<string, string>
            {
                ["Security:URL"] = OutsideServer.Url + "security/query", ["Security:AddURL"] = OutsideServer.Url + "security/add", ["Security:AppSecret"] = "cyvivo",
            };

            // These settings apply only inside the lambda, so both the upload and the download
            // must run within it.
            OutsideServer.WithSettings(settings, () =>
            {
                // Department and model are given only by name, and the download should return the
                // same names.
                AppRuntime.Service.Resolve<WOSecurityController>().UploadSecurity(new WOSecurity
                {
                    HostCodeStr = "H" + _tag, SecurityCode = "S" + _tag, DepartMentName = "生产部" + _tag, UdiModel = new UdiModel { Name = "型号" + _tag },
                    MachineConfig = MachineConfig.Normal, LangType = LangType.Chinese, InspectorNo = "QC01", QualifiedDate = DateTime.Today,
                });
                // Pulls records into SecurityInf. The expected message reports one success and no
                // failure.
                var result = AppRuntime.Service.Resolve<DbSecurityController>().DownloadToInf("2");

                Assert.Equal((true, "成功1条，失败0条"), (result.IsSuccess, result.Msg));
            });
            // Single also asserts there is exactly one row for this host code, so the download did
            // not add it twice.
            var inf = RF.Query<SecurityInf>().Where(p => p.HostCodeStr == "H" + _tag).ToList().Single();
            Assert.Equal(("生产部" + _tag, "型号" + _tag), (inf.DepartMentName, inf.ModelTypeName));
        }

        /// <summary>
        /// 单值-移动极差图的手工录入数据源：规则只开 enable 一条，各值按抽样时间顺序提交后分析，返回上图（单值）告警的点及说明
        /// </summary>
        private (int[] Points, string[] Descriptions) Analyse(Action<ControlChartRule> enable, double[] values)
        {
            // Migrates the input tables and ConfigDetail before any save in this setup.
            PartTables.Migrate(typeof(ManuallyInputData), typeof(ManuallyInputTime), typeof(SampleValue), typeof(CYVIVO.Common.Configs.ConfigDetail));
            // SubGroupSize 1 puts one value in each subgroup. SubGroupCount equals the number of
            // values, so the chart covers every value submitted.
            var rule = new ControlChartRule { Code = "R" + _tag, Name = "规则" + _tag, Type = "I-MR", SubGroupSize = 1, SubGroupCount = values.Length, Mode = GetDataMode.Manual };
            // enable runs before the save, so the stored rule carries the check it switched on.
            enable(rule);
            RF.Save(rule);
            var item = new MonitorItem { Code = "I" + _tag, Name = "尺寸" + _tag, MonitorItemName = "尺寸", DataType = DataType.MeasureType, LimitMax = 100 };
            RF.Save(item);
            var station = new InspectionStation { Code = "S" + _tag, InspStation = "站台" + _tag };
            RF.Save(station);
            var data = new ManuallyInputData
            {
                Code = "D" + _tag, Name = "数据源" + _tag, Type = MonitorType.Process, MonitorItemId = item.Id, ControlChartRuleId = rule.Id, InspectionStationId = station.Id,
            };
            RF.Save(data);
            var inputs = AppRuntime.Service.Resolve<ManuallyInputDataController>();
            for (var i = 0; i < values.Length; i++)
            {
                // Times one minute apart fix the order in which the values are analysed.
                var time = new ManuallyInputTime { ManuallyInputDataId = data.Id, InputTime = DateTime.Today.AddMinutes(i) };
                // BuildSamplValues(1) supplies one sample slot, and the next line sets its value.
                time.SampleValueList.AddRange(inputs.BuildSamplValues(1));
                time.SampleValueList[0].SamplVal = (decimal)values[i];
                data.InputTimeList.Add(time);
            }
            // Submits every time and its sample in one call.
            inputs.SumbitInputDatas(data);

            // QueryValues is empty, so the data source is chosen by the chart criteria alone.
            var chart = AppRuntime.Service.Resolve<SpcChartAnalysisController>().AnalysisSpcChart(new SpcQueryInfo
            {
                ChartCriteria = new SpcChartCriteria { Mode = GetDataMode.Manual, ManuallyInputDataId = data.Id }, QueryValues = new Dictionary<object, object>(),
            }).Chart;
            // Index is each point's position in the chart data, which follows the order the values
            // were given. Only warnings for the upper, individual-value chart count, and points
            // without any are dropped.
            var flagged = chart.ChartsData.Datas.Select((p, i) => (Index: i, Warnings: p.Warnings.Where(w => w.IsUpChart).ToList())).Where(p => p.Warnings.Count > 0).ToList();
            // Distinct merges descriptions across points, so a rule that fires twice yields one
            // text.
            return (flagged.Select(p => p.Index).ToArray(), flagged.SelectMany(p => p.Warnings).Select(w => w.RullDescription).Distinct().ToArray());
        }

        [Fact]
        public void One_point_beyond_three_sigma_of_twenty_is_flagged_by_the_out_of_control_rule()
        {
            // The expression i*7%5 - 2 cycles through -2, 0, 2, -1, 1 every five points. The
            // values therefore run 9.8, 10.0, 10.2, 9.9, 10.1 and repeat, a tight spread around
            // 10.
            var values = Enumerable.Range(0, 20).Select(i => 10 + 0.1 * (i * 7 % 5 - 2)).ToArray();
            // Point 12 jumps to 14, far beyond three standard deviations of that spread, so it
            // alone should be flagged.
            values[12] = 14;

            var (points, descriptions) = Analyse(r => r.OutOfControlLine = true, values);

            Assert.Equal(new[] { 12 }, points);
            // Only the out-of-control rule is switched on, so its description is the only one
            // returned.
            Assert.Equal(new[] { "1个点，距离中心线距离大于3个标准差" }, descriptions);
        }

        /// <summary>
        /// 其余规则按其标签判异：控制线定为均值 10、标准差 1（值即离中心线的标准差数加 10），每条规则一组数据与应告警的点
        /// </summary>
        [Theory]
        [InlineData("ContinuousSideOfCenterLine", 3, new[] { 0.5, 0.5, -0.5, 0.5, 0.5, 0.5 }, new[] { 5 })]
        [InlineData("ContinuousUpOrDown", 3, new[] { 0.0, 1, 2, 1, 0, -1 }, new[] { 2, 4, 5 })]
        [InlineData("ContinuousStaggered", 4, new[] { 0.0, 1, 0, 1, 1, 0 }, new[] { 3 })]
        [InlineData("SideInA", 2, new[] { 2.5, 2.5, 0, 0, 2.5, 0, 2.5 }, new[] { 1, 6 })]
        [InlineData("SideOutC", 3, new[] { 1.5, 0, 1.5, 1.5, -1.5, 0.5 }, new[] { 3 })]
        [InlineData("ContinuousSideInC", 3, new[] { 0.5, -0.5, 1, 0.2, 2, 0.1, -0.1, 0.3 }, new[] { 2, 3, 7 })]
        [InlineData("ContinuousSideOutC", 3, new[] { 1.5, -1.5, 1, 1.5, -1.5, 2 }, new[] { 5 })]
        public void Each_rule_flags_the_points_its_label_names(string name, int k, double[] sigmas, int[] expected)
        {
            // For example, ContinuousSideOfCenterLine with k 3 has points 3, 4 and 5 at +0.5 after
            // the -0.5 at point 2, so only point 5 completes three in a row on one side.
            var (points, _) = Analyse(r =>
            {
                (r.Variable, r.IsCustomStdDeviation, r.MeanValue, r.StandardDeviation) = (true, true, 10, 1);
                // Reflection switches on the rule property named by the case. GetProperty returns
                // null for an unknown name, and SetValue would then throw.
                typeof(ControlChartRule).GetProperty(name).SetValue(r, true);
                // The K property is the name plus K, except that ContinuousSideOfCenterLine uses
                // ContinuousSideCenterLineK.
                typeof(ControlChartRule).GetProperty(name == "ContinuousSideOfCenterLine" ? "ContinuousSideCenterLineK" : name + "K").SetValue(r, k);
            }, sigmas.Select(s => 10 + s).ToArray());

            // Expected lists zero-based positions on the upper chart. For ContinuousUpOrDown with
            // k 3 on 0, 1, 2, 1, 0, -1, the rise 0-1-2 flags point 2 and the falls 2-1-0 and
            // 1-0-(-1) flag points 4 and 5.
            Assert.Equal(expected, points);
        }

        /// <summary>
        /// 按规则建手工录入数据源并导入各行（末列 _MessageTip 为出错说明），返回各行的出错说明；仅一行应保存
        /// </summary>
        private string[] Import(ControlChartRule rule, bool isMeasureType, string[] columns, params string[][] rows)
        {
            PartTables.Migrate(typeof(ManuallyInputData), typeof(ManuallyInputTime), typeof(SampleValue), typeof(CYVIVO.Common.Configs.ConfigDetail));
            // The rule is saved here because callers pass it in unsaved.
            RF.Save(rule);
            var item = new MonitorItem { Code = "I" + _tag, Name = "尺寸" + _tag, MonitorItemName = "尺寸", DataType = DataType.MeasureType, LimitMax = 100 };
            RF.Save(item);
            var station = new InspectionStation { Code = "S" + _tag, InspStation = "站台" + _tag };
            RF.Save(station);
            var data = new ManuallyInputData
            {
                Code = "D" + _tag, Name = "数据源" + _tag, Type = MonitorType.Process, MonitorItemId = item.Id, ControlChartRuleId = rule.Id, InspectionStationId = station.Id,
            };
            RF.Save(data);
            var table = new System.Data.DataTable();
            // The error column is added after the given columns, and each row fills only the given
            // ones. Every _MessageTip therefore starts as DBNull unless the handler writes a
            // message.
            foreach (var column in columns.Append("_MessageTip")) table.Columns.Add(column);
            foreach (var row in rows) table.Rows.Add(row);

            // isMeasureType is false for the np count columns and true for the measured sample
            // column in the tests below.
            AppRuntime.Service.Resolve<ImportInputDataHandler>().SaveManuallyInputTimeList(table, isMeasureType, data.Id, rule);

            // Only the first, valid row should be stored; every later row carries an error.
            Assert.Single(RF.Query<ManuallyInputTime>().Where(p => p.ManuallyInputDataId == data.Id).ToList());
            // The as cast turns DBNull into null, so a row without a message gives null.
            return table.Rows.Cast<System.Data.DataRow>().Select(r => r["_MessageTip"] as string).ToArray();
        }

        [Fact]
        public void Importing_np_rows_reports_a_repeated_time_a_non_numeric_count_and_a_differing_sample_size()
        {
            var rule = new ControlChartRule { Code = "R" + _tag, Name = "规则" + _tag, Type = "np", SubGroupCount = 25, SamplMode = SamplingMode.OneDataOneGroup, Mode = GetDataMode.Manual };

            // Row 2 repeats row 1's time, row 3 has a non-numeric fail count, and row 4 has a
            // sample quantity of 40 against 50 in the earlier rows.
            var messages = Import(rule, false, new[] { ManualInputConstant.InputTime, ManualInputConstant.SamplQty, ManualInputConstant.FailQty },
                new[] { "2024-01-01 08:00:00", "50", "2" },
                new[] { "2024-01-01 08:00:00", "50", "1" },
                new[] { "2024-01-01 09:00:00", "50", "abc" },
                new[] { "2024-01-01 10:00:00", "40", "1" });

            Assert.Null(messages[0]);
            // Only the first row is clean; each of the other rows must carry a message.
            Assert.All(messages.Skip(1), m => Assert.False(string.IsNullOrEmpty(m)));
        }

        [Fact]
        public void Importing_measured_rows_reports_an_empty_value_a_time_that_is_no_date_and_a_repeated_time()
        {
            var rule = new ControlChartRule { Code = "R" + _tag, Name = "规则" + _tag, Type = "I-MR", SubGroupSize = 1, SubGroupCount = 25, Mode = GetDataMode.Manual };

            // Row 2 leaves the sample empty, row 3 has a time that is not a date, and row 4
            // repeats row 1's time.
            var messages = Import(rule, true, new[] { ManualInputConstant.InputTime, ManualInputConstant.Sample + "1" },
                new[] { "2024-01-02 08:00:00", "10.1" },
                new[] { "2024-01-02 09:00:00", "" },
                new[] { "第一班", "10.2" },
                new[] { "2024-01-02 08:00:00", "10.3" });

            Assert.Null(messages[0]);
            Assert.All(messages.Skip(1), m => Assert.False(string.IsNullOrEmpty(m)));
        }

        [Fact]
        public void A_user_lists_the_data_sources_of_their_own_inspection_stations_and_a_user_of_no_station_none()
        {
            PartTables.Migrate(typeof(ManuallyInputData), typeof(InspStationInUser));
            var station = new InspectionStation { Code = "S" + _tag, InspStation = "站台" + _tag };
            RF.Save(station);
            var rule = new ControlChartRule { Code = "R" + _tag, Name = "规则" + _tag, Type = "I-MR", SubGroupSize = 1, SubGroupCount = 25, Mode = GetDataMode.Manual };
            RF.Save(rule);
            var data = new ManuallyInputData { Code = "D" + _tag, Name = "数据源" + _tag, Type = MonitorType.Process, ControlChartRuleId = rule.Id, InspectionStationId = station.Id };
            RF.Save(data);
            // UserId is derived from the station id, so the user with id station.Id + 2 below has
            // no link to this station.
            var inspector = new InspStationInUser { UserId = station.Id + 1, InspectionStationId = station.Id };
            RF.Save(inspector);
            var inputs = AppRuntime.Service.Resolve<ManuallyInputDataController>();

            // The linked user's list holds only the data source of their station, and the user
            // with no station gets an empty list.
            Assert.Equal(new[] { data.Id }, inputs.GetListByUser(inspector.UserId, null, _tag).Select(p => p.Id).ToArray());
            Assert.Empty(inputs.GetListByUser(station.Id + 2, null, _tag));
        }

        [Fact]
        public void The_default_monitor_item_search_finds_an_item_created_a_month_ago_and_updated_today()
        {
            PartTables.Migrate(typeof(MonitorItem));
            // CreateDate is set a month back while the save itself happens now.
            var item = new MonitorItem { Code = "I" + _tag, Name = "尺寸" + _tag, MonitorItemName = "尺寸", DataType = DataType.MeasureType, LimitMax = 100, CreateDate = DateTime.Now.AddMonths(-1) };
            RF.Save(item);

            // Only Code and DataType are set, so the search runs with its remaining criteria at
            // their defaults.
            var found = AppRuntime.Service.Resolve<MonitorItemController>().GetMonitorItemConfigs(new MonitorItemCriteria { Code = "I" + _tag, DataType = DataType.MeasureType });

            Assert.Equal(new[] { item.Id }, found.Select(p => p.Id).ToArray());
        }
    }
}
