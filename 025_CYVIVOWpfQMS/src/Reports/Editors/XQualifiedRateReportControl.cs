/*
 * Drives a WPF report that shows batch pass-rate data in a DevExpress pivot grid and a linked
 * chart with two bar series and one line series. On load the control restores a saved grid layout,
 * puts the line series on a secondary Y axis and then picks a day, week, month, year or total
 * grouping from the grid's column fields. It rebuilds the chart each time a field changes area.
 * Each ChartDisplayBy* method reads the view model's report rows, sums passed and inspected
 * quantities per group, and fills three shared point lists plus the secondary-axis bounds;
 * BindingChart then copies these into the series and uses them to scale the axes and zoom. Grid
 * event handlers rewrite header and grand-total cell text, and button handlers save the layout to
 * an XML file or export the grid and chart together to Excel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using CYVIVO;
using CYVIVO.QMS.Reports;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Controls.WaitProgress;

using DevExpress.Xpf.Charts;
using DevExpress.Xpf.PivotGrid;
using Range = DevExpress.Xpf.Charts.Range;

namespace CYVIVO.Wpf.QMS.Reports.Editors
{
	/// <summary>
	/// 合格率报表控件,初始化视图及交互方法
	/// </summary>
	public partial class XQualifiedRateReportControl : UserControl
	{
        public static readonly string CustomTotalName = "Percent";

        /// <summary>
        /// Localized label used in two places: as the grand-total header text in the grid and as
        /// the single chart argument in total mode.
        /// </summary>
        private const string batchPercentOfPass = "批次合格率";
        /// <summary>
        /// Format that takes the week number. It is used for grid header text and for week-mode
        /// chart arguments; the chart falls back to this raw format when localization returns an
        /// empty string.
        /// </summary>
        private const string weekFormat = "第{0}周";
        /// <summary>
        /// After localization, this is the DescName value whose rows' Qty is summed as the
        /// inspected-batch denominator in every chart mode.
        /// </summary>
        private const string inspectAllBatch = "检验总批次";
        /// <summary>
        /// Month-mode chart argument format: placeholder 0 receives the year and placeholder 1 the
        /// month.
        /// </summary>
        private const string yearMonthRange = "{0}年-{1}月";

        /// <summary>
        /// Bounds for the secondary Y axis that carries the pass-rate line. The ChartDisplayBy*
        /// methods set them and BindingChart applies them; they start at 0 and 1, the full range of
        /// a ratio.
        /// </summary>
        private double _secondaryAxisYMinValue;
        private double _secondaryAxisYMaxValue = 1d;
        /// <summary>
        /// Chart points rebuilt by each ChartDisplayBy* call and copied into the series by
        /// BindingChart. This list holds passed-batch counts, the next one inspected-batch counts,
        /// and the third the pass rates as ratios. All three are filled with the same arguments in
        /// the same order.
        /// </summary>
        private List<SeriesPoint> lsBarPoint = new List<SeriesPoint>();
        private List<SeriesPoint> lsBar2Point = new List<SeriesPoint>();
        private List<SeriesPoint> lsLinePoint = new List<SeriesPoint>();

        /// <summary>
        /// ViewModel对象
        /// </summary>
        public XQualifiedRateReportControlViewModel ReportViewModel { get; set; }

        /// <summary>
        /// 从当前运行目录获取布局保存文件全路径（）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetPath(string fileName)
        {
            // Layout files live under a Customize folder in the process's current directory, so
            // the location follows that directory rather than a fixed one. For a report name
            // QualifiedRate the result is the current directory plus Customize\QualifiedRate.xml.
            // The folder is created on first use so SaveLayoutToXml can write into it.
            var path = Environment.CurrentDirectory;

            var root = path + "\\" + "Customize\\";

            if (!Directory.Exists(root)) { Directory.CreateDirectory(root); }

            return Path.Combine(root, fileName + ".xml");
        }

        /// <summary>
        /// 初始化报表控件
        /// </summary>
        public XQualifiedRateReportControl()
        {
            this.InitializeComponent();
            // The view model is read from whatever DataContext holds at this point. If that is not
            // an XQualifiedRateReportControlViewModel, the property stays null until it is
            // assigned from outside.
            this.ReportViewModel = this.DataContext as XQualifiedRateReportControlViewModel;
        }

        /// <summary>
        /// 报表绑定ViewModel数据并刷新
        /// </summary>
        public void ReBinding()
        {
            // Only the grid gets the collection here. The chart is rebuilt separately through
            // BindingChartByChartDisplayMode, which reads the same
            // ReportViewModel.XQualifiedRateReports.
            this.pivotGrid.DataSource = ReportViewModel.XQualifiedRateReports;
        }

        /// <summary>
        /// 刷新报表
        /// </summary>
        public void ReloadData()
        {
            this.pivotGrid.ReloadData();
        }

        /// <summary>
        /// 判断当前图表是否显示报表汇总的空白项
        /// true:图表显示空白为回归正常
        /// </summary>
        /// <returns></returns>
        private bool IsProvideEmptyCells()
        {
            // True only when the chart's diagram is a SimpleDiagram2D or SimpleDiagram3D.
            // PivotGrid_CustomChartDataSourceData uses this to decide whether empty pivot values
            // become zeros.
            return this.chartControl.Diagram is SimpleDiagram2D ||
                this.chartControl.Diagram is SimpleDiagram3D;
        }

        /// <summary>
        /// 图表数据为空时显示为空白（0）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PivotGrid_CustomChartDataSourceData(object sender, PivotCustomChartDataSourceDataEventArgs e)
        {
            // For those simple diagrams, a value item that the pivot reports as DBNull is passed
            // to the chart as 0. Other item kinds, and every other diagram type, keep the values
            // the pivot supplies.
            if (IsProvideEmptyCells() &&
                e.ItemDataMember == PivotChartItemDataMember.Value &&
                e.Value == DBNull.Value) e.Value = 0;
        }

        /// <summary>
        /// 加载报表控件，启动相关方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Order matters here. The saved layout is restored first because it decides which
            // fields sit in the column area, and that selects the chart mode. InitSeries then
            // attaches the line to the secondary axis before any points are bound.
            this.RestoreLayoutFromXml(this.pivotGrid);
            this.InitSeries();

            this.BindingChartByChartDisplayMode();
        }

        /// <summary>
        /// 字段布局变化时触发图表显示变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PivotGrid_FieldAreaChanged(object sender, PivotFieldEventArgs e)
        {
            // Moving a field into or out of the column area can change the grouping, so the chart
            // is rebuilt on every area change.
            this.BindingChartByChartDisplayMode();
        }

        /// <summary>
        /// 判断图表的按日维度/周/月/年/总
        /// </summary>
        public void BindingChartByChartDisplayMode()
        {
            // 获取列维度的字段列表
            var fields = pivotGrid.Fields.Where(p => p.Area == FieldArea.ColumnArea).ToList();

            // 如果列维度有0个字段，则认为是按总数进行统计
            if (fields.Count == 0)
            {
                BindingChart(ChartDisplayMode.TotalDisplay);
                return;
            }

            // 以下判断为了处理时间绑定日期时的不同区间的统计情况
            // 获取第一个日期列，如果他的GroupInterval是Date类型，则认为是按日统计
            var firstFieldOrDefault = fields.FirstOrDefault(p => p.GroupInterval == FieldGroupInterval.Date);
            // The checks run from finest to coarsest, so a layout with both a year and a month
            // column field is charted by month. If column fields exist but none has one of these
            // four intervals, no branch runs and the chart keeps the points it last showed.
            if (firstFieldOrDefault != null)
            {
                BindingChart(ChartDisplayMode.DayDisplay);
                return;
            }

            // 获取第一个日期列，如果他的GroupInterval是DateWeekOfYear类型，则认为是按周统计
            var week = fields.FirstOrDefault(p => p.GroupInterval == FieldGroupInterval.DateWeekOfYear);
            if (week != null)
            {
                BindingChart(ChartDisplayMode.WeekDisplay);
                return;
            }

            // 获取第一个日期列，如果他的GroupInterval是DateMonth类型，则认为是按月统计
            var month = fields.FirstOrDefault(p => p.GroupInterval == FieldGroupInterval.DateMonth);
            if (month != null)
            {
                BindingChart(ChartDisplayMode.MonthlyDisplay);
                return;
            }

            // 获取第一个日期列，如果他的GroupInterval是DateYear类型，则认为是按年统计
            var inspectionMode = fields.FirstOrDefault(p => p.GroupInterval == FieldGroupInterval.DateYear);
            if (inspectionMode != null)
            {
                BindingChart(ChartDisplayMode.YearDisplay);
                return;
            }
        }

        /// <summary>
        /// 根据不同维度初始化图表数据
        /// </summary>
        /// <param name="chartDisplayMode"></param>
        public void BindingChart(ChartDisplayMode chartDisplayMode)
        {
            // GetData refills lsBarPoint, lsBar2Point, lsLinePoint and the secondary-axis bounds.
            // Everything below only reads those results, so this call has to come first.
            this.GetData(chartDisplayMode);

            // Each series is cleared before the new points are added, so a mode switch never mixes
            // old and new arguments. Qualitative arguments keep labels such as dates or week names
            // in list order instead of interpreting them.
            this.BarSideSerie.Points.Clear();
            this.BarSideSerie.Points.AddRange(this.lsBarPoint);
            this.BarSideSerie.ArgumentScaleType = ScaleType.Qualitative;
            this.BarSideSerie.ValueScaleType = ScaleType.Numerical;


            this.BarSideSerie2.Points.Clear();
            this.BarSideSerie2.Points.AddRange(this.lsBar2Point);
            this.BarSideSerie2.ArgumentScaleType = ScaleType.Qualitative;

            this.LineSerie.Points.Clear();
            this.LineSerie.Points.AddRange(this.lsLinePoint);
            this.LineSerie.ArgumentScaleType = ScaleType.Qualitative;

            // The primary axis runs from the smallest passed count (never below 0) to the largest
            // inspected count (never below 3). The guard tests the line list, which every
            // ChartDisplayBy* method fills with as many points as the bar lists. Example: passed 5
            // and 8 with inspected 10 and 12 give a range of 5 to 12; with no points the range is
            // 0 to 3.
            double minValue = Math.Max(0, (this.lsLinePoint.Count > 0 ? this.lsBarPoint.Select(v => v.Value).Min() : 0));
            double maxValue = Math.Max(3, (this.lsLinePoint.Count > 0 ? this.lsBar2Point.Select(v => v.Value).Max() : 3));

            // 设置Y轴刻度
            this._AxisY.WholeRange = new Range { MinValue = minValue, MaxValue = maxValue };
            this._AxisY.VisualRange = new Range { MinValue = minValue, MaxValue = maxValue };

            // The rate line uses the bounds computed by the last ChartDisplayBy* call, for example
            // 0 to 0.9 when every group's rate is 0.9.
            this._SecondaryAxisY2D.WholeRange = new Range { MinValue = this._secondaryAxisYMinValue, MaxValue = this._secondaryAxisYMaxValue };
            this._SecondaryAxisY2D.VisualRange = new Range { MinValue = this._secondaryAxisYMinValue, MaxValue = this._secondaryAxisYMaxValue };
            // Bar width grows by 0.1 per point and is clamped to the range 0.1 to 0.7. Four points
            // give 0.4, twelve points give 0.7, and no points give 0.1.
            double barWidth = lsLinePoint.Count * 1d / 10;
            barWidth = Math.Min(0.7, barWidth);
            barWidth = Math.Max(0.1, barWidth);
            this.BarSideSerie.BarWidth = barWidth;
            this.BarSideSerie2.BarWidth = barWidth;
            // The zoom is reset first so that a ratio computed for an earlier, larger data set
            // does not carry over when the new one fits.
            this.diagram.SetAxisXZoomRatio(0);

            // The zoom is only worked out once the diagram has a measured width; before layout
            // ActualWidth is 0 and the reset ratio stays. The target is 80 pixels per bar within
            // 70% of the width. For example, 800 pixels and 20 bars give 28 pixels per bar, so the
            // ratio passed is (80 - 28) / 80 = 0.65.
            if (lsBarPoint.Count > 0 && diagram.ActualWidth > 0)
            {
                double ratio = diagram.ActualWidth * 0.7 / lsBarPoint.Count;
                if (ratio < 80)
                {
                    // 需要有点放大比率，计算放大多少倍数
                    double needZoom = (80 - ratio) / 80;
                    this.diagram.SetAxisXZoomRatio(needZoom);
                }
            }
            // After rebinding, the X axis is scrolled back to its start. Then each series is
            // animated and the chart is asked to refresh its data.
            this.diagram.ScrollAxisXTo(0);

            this.BarSideSerie.Animate();
            this.BarSideSerie2.Animate();
            this.LineSerie.Animate();
            this.chartControl.UpdateData();
        }

        /// <summary>
        /// 根据报表统计维度查询数据并计算，该方法只要是图表访问报表数据
        /// </summary>
        /// <param name="chartDisplayMode"></param>
        private void GetData(ChartDisplayMode chartDisplayMode)
        {
            // Each branch fills the shared point lists and secondary bounds. An enum value with no
            // branch leaves them as they were.
            switch (chartDisplayMode)
            {
                case ChartDisplayMode.DayDisplay: { this.ChartDisplayByDay(); }; break;
                case ChartDisplayMode.WeekDisplay: { this.ChartDisplayByWeek(); }; break;
                case ChartDisplayMode.MonthlyDisplay: { this.ChartDisplayByMonth(); }; break;
                case ChartDisplayMode.YearDisplay: { this.ChartDisplayByYear(); }; break;
                case ChartDisplayMode.TotalDisplay: { this.ChartDisplayByTotal(); }; break;
            }
        }

        /// <summary>
        /// 初始化图表样式
        /// </summary>
        private void InitSeries()
        {
            // Bars start narrow until BindingChart sets a width from the point count. The line
            // series goes on the secondary axis because rates are ratios between 0 and 1 while the
            // bars are batch counts.
            this.BarSideSerie.BarWidth = 0.1;
            this.BarSideSerie2.BarWidth = 0.1;
            XYDiagram2D.SetSeriesAxisY(this.LineSerie, this._SecondaryAxisY2D);

            this.BarSideSerie.Animate();
            this.BarSideSerie2.Animate();
            this.LineSerie.Animate();
            this.chartControl.UpdateData();
        }

        /// <summary>
        /// 对报表单元格数据进行格式化，数据转换为自定义百分比格式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PivotGrid_CustomCellDisplayText(object sender, PivotCellDisplayTextEventArgs e)
        {
            // Only cells in grand-total rows are replaced; every other cell keeps the grid's own
            // text.
            var pivotCellBaseEventArgs = (PivotCellBaseEventArgs)e;
             
            // 数据转换，计算百分比
            if (pivotCellBaseEventArgs.RowValueType == FieldValueType.GrandTotal)
            {
                int rowIndex = pivotCellBaseEventArgs.RowIndex;
                int columnIndex = pivotCellBaseEventArgs.ColumnIndex;
                // A grand total in the first row has no rows above it to compare with, so it shows
                // 0%.
                if (rowIndex == 0)
                {
                    e.DisplayText = "0%";
                }
                else
                {
                    // The ratio is built from the two cells directly above, in the same column. If
                    // either value is null the calculation is skipped, and text that does not
                    // parse as a number stays 0; either way the cell shows 0%.
                    var valueAbove = pivotCellBaseEventArgs.GetCellValue(columnIndex, rowIndex - 1);
                    var valueTwoAbove = pivotCellBaseEventArgs.GetCellValue(columnIndex, rowIndex - 2);
                    double ratePercent = 0;

                    double numerator = 0;
                    double denominator = 0;
                    if (valueAbove != null && valueTwoAbove != null)
                    {
                        double.TryParse(valueAbove.ToString(), out numerator);
                        double.TryParse(valueTwoAbove.ToString(), out denominator);
                        var numnew = Math.Max(denominator, numerator);   //获取最大值 作为比率的分母
                        // Swapping makes the result independent of which of the two rows comes
                        // first: cells holding 4 then 1 give the same 1 / 4 = 0.25 as cells
                        // holding 1 then 4.
                        var numold = Math.Min(denominator, numerator);
                        denominator = numnew;
                        numerator = numold;
                    }
                    // Rounding to four decimals before scaling keeps two decimal places in the
                    // percentage; for example, 2 / 3 rounds to 0.6667 and shows as about 66.67%. A
                    // zero denominator leaves the cell at 0%.
                    if (denominator != 0)
                    {
                        //计算比率
                        ratePercent = Math.Round((numerator / denominator), 4) * 100;
                    }
                    e.DisplayText = $"{ratePercent}%";
                }
            }
        }

        /// <summary>
        /// 单元格显示行名重新替换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PivotGrid_FieldValueDisplayText(object sender, PivotFieldDisplayTextEventArgs e)
        {
            // Every grand-total header is renamed to the pass-rate label, which matches the
            // percentages that PivotGrid_CustomCellDisplayText writes into those rows.
            if (e.ValueType == FieldValueType.GrandTotal)
            {
                // 自定义批次合格率显示名称
                e.DisplayText = batchPercentOfPass.L10N();
                return;
            }

            if (e.ValueType == FieldValueType.Value)
            {
                // Day values are turned back into a DateTime by parsing their string form with the
                // current culture. Only the month and day are shown; the year is dropped.
                if (e.Field.Name == fieldDay.Name)
                {
                    // 自定义X月X日形式
                    var dateTime = DateTime.Parse(e.Value.ToString());
                    e.DisplayText = "{0}月 {1}日".L10nFormat(dateTime.Month, dateTime.Day);
                    return;
                }
                if (e.Field.Name == fieldWeek.Name)
                {
                    // 自定义第X周格式
                    e.DisplayText = weekFormat.L10nFormat(e.Value);
                    return;
                }
                // Month headers keep the grid's own text and only pass it through localization.
                if (e.Field.Name == fieldMonth.Name)
                {
                    e.DisplayText = e.DisplayText.L10N();
                    return;
                }
                if (e.Field.Name == fieldInspectionYear.Name)
                {
                    // 自定义X年形式
                    e.DisplayText = "{0}年".L10nFormat(e.Value);
                    return;
                }
            }
        }

        /// <summary>
        /// 报表及图表导出为Excel文件
        /// </summary>
        /// <param name="pivotGridControl"></param>
        private void ExportToExcel(PivotGridControl pivotGridControl)
        {
            // Before exporting, fields captioned 数量 or 项目 are given a single-space caption so
            // those headers print blank. The change is made on the live grid and stays after the
            // export.
            for (int i = 0; i < pivotGridControl.Fields.Count; i++)
            {
                if (pivotGridControl.Fields[i].Caption == "数量" || pivotGridControl.Fields[i].Caption == "项目")
                {
                    pivotGridControl.Fields[i].Caption = " ";
                }
            }

            var fileDialog = new System.Windows.Forms.SaveFileDialog();
            fileDialog.Title = "导出数据信息".L10N();
            fileDialog.Filter = "Excel (2010) (.xlsx)|*.xlsx |Excel (2003)(.xls)|*.xls";
            if (fileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            // The wait dialog shows a full progress bar and is opened modally further down. Its
            // closing is driven by the worker callback.
            var win = new WaitDialog();
            win.Width = 500;
            win.ShowInTaskbar = false;
            win.Text = "正在导出，请稍等……".L10N();
            win.ProgressValue = new ProgressValue { Percent = 100 };
            Exception exception = null;
            var fileName = fileDialog.FileName;
            // The export format follows the chosen file's extension, not the filter index. Only
            // .xls and .xlsx are handled, and any other extension writes nothing.
            var fileExtension = new FileInfo(fileName).Extension;
            // The pool thread only marshals the export back onto the UI thread with a blocking
            // Invoke, because the grid and chart controls belong to that thread. That Invoke is
            // serviced by the message loop that win.ShowDialog runs, so the export happens while
            // the wait dialog is open.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        switch (fileExtension)
                        {
                            case ".xls":
                                CreatePrintableLink().ExportToXls(fileName);
                                break;
                            case ".xlsx":
                                CreatePrintableLink().ExportToXlsx(fileName);
                                break;
                        }
                    }));
                }
                catch (Exception ex)
                {
                    // The error is kept in a captured variable and reported only after ShowDialog
                    // returns, back on the UI thread.
                    exception = ex;
                }
                finally
                {
                    // Closing is posted from finally so the wait dialog ends on both success and
                    // failure. Setting DialogResult makes ShowDialog return.
                    win.Dispatcher.BeginInvoke(new Action(() => win.DialogResult = true));
                }
            });
            win.Topmost = true;
            win.ShowDialog();

            // On success the user may choose to open the file, which hands it to the shell's
            // default program for its extension.
            if (exception != null)
            {
                ClientRuntime.MessageService.ShowException(exception);
            }
            else if (ClientRuntime.MessageService.AskQuestion("文件已成功导出，是否打开文件?", "提示".L10N()))
            {
                System.Diagnostics.Process.Start(fileName);
            }
        }

        /// <summary>
        /// 创建报表与图表的组合打印对象（横向）
        /// </summary>
        /// <returns></returns>
        private DevExpress.Xpf.Printing.CompositeLink CreatePrintableLink()
        {
            // The pivot link is added before the chart link, so the exported document holds the
            // grid pages first and the chart after them. Both links and the combined page settings
            // are landscape.
            var links = new List<DevExpress.Xpf.Printing.TemplatedLink>();
            var pivotLink = new DevExpress.Xpf.Printing.PrintableControlLink(this.pivotGrid) { Landscape = true };
            var chartLink = new DevExpress.Xpf.Printing.PrintableControlLink(this.chartControl) { Landscape = true };
            links.Add(pivotLink);
            links.Add(chartLink);
            var compositeLink = new DevExpress.Xpf.Printing.CompositeLink(links);
            compositeLink.PrintingSystem.PageSettings.Landscape = true;
            return compositeLink;
        }

        /// <summary>
        /// 报表导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnClick_Export(object sender, RoutedEventArgs e)
        {
            ExportToExcel(this.pivotGrid);
        }

        /// <summary>
        /// 保存布局
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BtnClick_SaveLayOut(object sender, RoutedEventArgs e)
        {
            SaveLayoutToXml(this.pivotGrid);
        }

        /// <summary>
        /// 保存报表布局
        /// </summary>
        /// <param name="pivotGridControl">报表对象</param>
        private void SaveLayoutToXml(PivotGridControl pivotGridControl)
        {
            try
            {
                //获取报表名
                var reportName = ReportViewModel.ReportEnglishName;
                // Saving needs ReportEnglishName because it names the XML file; without it the
                // user is warned and nothing is written. Any exception while saving is shown as a
                // warning instead of propagating.
                if (reportName.IsNullOrEmpty())
                {
                    ClientRuntime.MessageService.ShowWarning("保存设置失败:报表未设置英文名字(ReportEnglishName),请联系系统管理员！".L10N());
                    return;
                }
                //根据报表名获取布局保存文件全路径
                var path = GetPath(reportName);
                //保存设置到文件
                pivotGridControl.SaveLayoutToXml(path);
                ClientRuntime.MessageService.ShowMessage("保存设置成功！".L10N(), null);
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowWarning("保存设置失败:{0}".L10nFormat(ex.Message));
            }
        }

        /// <summary>
        /// 恢复报表布局
        /// </summary>
        /// <param name="pivotGridControl">报表对象</param>
        private void RestoreLayoutFromXml(PivotGridControl pivotGridControl)
        {
            try
            {
                //获取报表名
                var reportName = ReportViewModel.ReportEnglishName;
                // Restoring is silent when there is no report name or no saved file yet, so the
                // grid keeps its default layout. Only an exception while reading the file,
                // including one from a null view model, produces a warning.
                if (reportName.IsNullOrEmpty())
                {
                    return;
                }
                //根据报表名获取布局保存文件全路径
                var path = GetPath(reportName);
                //判断文件是否存在
                if (!File.Exists(path))
                {
                    return;
                }

                //加载文件中的设置
                pivotGridControl.RestoreLayoutFromXml(path);
            }
            catch (Exception ex)
            {
                ClientRuntime.MessageService.ShowWarning("加载报表设置失败:{0}".L10nFormat(ex.Message));
            }
        }

        #region 图表Bar数据定义、报表访问服务重载方法、图表与报表数据的计算方法
        /// <summary>
        /// 按日图表数据查询方法
        /// </summary>
        public void ChartDisplayByDay()
        {
            // When the view model is missing or has no rows, the code after this block clears all
            // three lists and resets the rate axis to 0 to 1, so the chart shows nothing.
            if (this.ReportViewModel != null && this.ReportViewModel.XQualifiedRateReports.Any())
            {
                this.lsBarPoint.Clear();
                this.lsBar2Point.Clear();
                this.lsLinePoint.Clear();
                Dictionary<string, int> passedBar = new Dictionary<string, int>();
                Dictionary<string, int> inspectedBar = new Dictionary<string, int>();
                Dictionary<string, double> line = new Dictionary<string, double>();
                var XQualifiedRateReportCollection = this.ReportViewModel.XQualifiedRateReports;
                // Sorting before grouping puts the dictionaries, and therefore the chart points,
                // in date order. Each group holds one calendar day, whatever its times of day.
                var grouping = from p in XQualifiedRateReportCollection.OrderBy(p => p.InspectionDate)
                               group p by p.InspectionDate.Date;
                foreach (var item in grouping)
                {
                    double rate = 0d;
                    int molecule = 0;
                    int denominator = 0;
                    // Passed and inspected counts are the Qty sums of rows whose DescName equals
                    // the localized 合格批次 and inspectAllBatch labels; rows with any other DescName
                    // count toward neither. Example: 45 passed over 50 inspected gives a rate of
                    // 0.9, stored as a ratio rather than a percentage.
                    molecule = (from p in item
                                where p.DescName == "合格批次".L10N()
                                select p).Sum((XQualifiedRateReport p) => p.Qty);
                    denominator = (from p in item
                                   where p.DescName == inspectAllBatch.L10N()
                                   select p).Sum((XQualifiedRateReport p) => p.Qty);
                    if (denominator != 0) rate = Math.Round((double)molecule / denominator, 4);
                    DateTime key = item.Key;
                    // Labels are day, month, then year, joined with the culture's date separator.
                    // Each group is one distinct date, so the keys are unique and Add never meets
                    // a duplicate.
                    passedBar.Add(key.ToString("d/M/yyyy"), molecule);
                    inspectedBar.Add(key.ToString("d/M/yyyy"), denominator);
                    line.Add(key.ToString("d/M/yyyy"), rate);
                }
                foreach (var entry in passedBar)
                {
                    this.lsBarPoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in inspectedBar)
                {
                    this.lsBar2Point.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in line)
                {
                    this.lsLinePoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                // The rate axis spans the lowest to the highest rate. If all rates are equal, say
                // all 0.9, the minimum drops to 0 so the range is 0 to 0.9 rather than empty. If
                // the highest rate is 0, the maximum becomes 1, giving 0 to 1.
                if (line.Count > 0)
                {
                    this._secondaryAxisYMinValue = line.Values.Min();
                    this._secondaryAxisYMaxValue = line.Values.Max();
                    if (this._secondaryAxisYMinValue == this._secondaryAxisYMaxValue)
                    {
                        this._secondaryAxisYMinValue = 0d;
                    }
                    if (this._secondaryAxisYMaxValue == 0.0)
                    {
                        this._secondaryAxisYMaxValue = 1d;
                    }
                }
                return;
            }
            this.lsBarPoint.Clear();
            this.lsBar2Point.Clear();
            this.lsLinePoint.Clear();
            this._secondaryAxisYMinValue = 0;
            this._secondaryAxisYMaxValue = 1;
        }

        /// <summary>
        /// 按周图表数据查询方法
        /// </summary>
        public void ChartDisplayByWeek()
        {
            if (this.ReportViewModel != null && this.ReportViewModel.XQualifiedRateReports.Any())
            {
                this.lsBarPoint.Clear();
                this.lsBar2Point.Clear();
                this.lsLinePoint.Clear();
                Dictionary<string, int> passedBar = new Dictionary<string, int>();
                Dictionary<string, int> inspectedBar = new Dictionary<string, int>();
                Dictionary<string, double> line = new Dictionary<string, double>();
                IEnumerable<XQualifiedRateReport> XQualifiedRateReportCollection = this.ReportViewModel.XQualifiedRateReports;
                // Week numbers are collected distinct and in ascending order. Rows are matched on
                // Week alone, so the same week number from two different years is summed into one
                // point.
                List<int> weeks = ((from p in XQualifiedRateReportCollection.Select((XQualifiedRateReport p) => p.Week).OrderBy((int p) => p)
                                   select p).Distinct()).ToList();
                foreach (int week in weeks)
                {
                    double rate = 0d;
                    int molecule = 0;
                    int denominator = 0;
                    // Each week filters the whole collection again, so the work grows with the
                    // number of weeks times the number of rows.
                    var groupingWeek = from p in XQualifiedRateReportCollection
                                       where p.Week == week
                                       select p;
                    molecule = (from p in groupingWeek
                                where p.DescName == "合格批次".L10N()
                                select p).Sum((XQualifiedRateReport p) => p.Qty);
                    denominator = (from p in groupingWeek
                                   where p.DescName == inspectAllBatch.L10N()
                                   select p).Sum((XQualifiedRateReport p) => p.Qty);
                    if (denominator != 0) rate = Math.Round((double)molecule / denominator, 4);
                    // The label falls back to the untranslated format when localization returns an
                    // empty string; in that case week 7 gives 第7周.
                    passedBar.Add(string.Format(weekFormat.L10N().IsNullOrEmpty() ? weekFormat : weekFormat.L10N(), week), molecule);
                    inspectedBar.Add(string.Format(weekFormat.L10N().IsNullOrEmpty() ? weekFormat : weekFormat.L10N(), week), denominator);
                    line.Add(string.Format(weekFormat.L10N().IsNullOrEmpty() ? weekFormat : weekFormat.L10N(), week), rate);
                }
                foreach (var entry in passedBar)
                {
                    this.lsBarPoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in inspectedBar)
                {
                    this.lsBar2Point.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in line)
                {
                    this.lsLinePoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                if (line.Count > 0)
                {
                    this._secondaryAxisYMinValue = line.Values.Min();
                    this._secondaryAxisYMaxValue = line.Values.Max();
                    if (this._secondaryAxisYMinValue == this._secondaryAxisYMaxValue)
                    {
                        this._secondaryAxisYMinValue = 0d;
                    }
                    if (this._secondaryAxisYMaxValue == 0.0)
                    {
                        this._secondaryAxisYMaxValue = 1d;
                    }
                }
                return;
            }
            this.lsBarPoint.Clear();
            this.lsBar2Point.Clear();
            this.lsLinePoint.Clear();
            this._secondaryAxisYMinValue = 0;
            this._secondaryAxisYMaxValue = 1;
        }

        /// <summary>
        /// 按月图表数据查询方法
        /// </summary>
        public void ChartDisplayByMonth()
        {
            if (this.ReportViewModel != null && this.ReportViewModel.XQualifiedRateReports.Any())
            {
                this.lsBarPoint.Clear();
                this.lsBar2Point.Clear();
                this.lsLinePoint.Clear();
                Dictionary<string, int> passedBar = new Dictionary<string, int>();
                Dictionary<string, int> inspectedBar = new Dictionary<string, int>();
                Dictionary<string, double> line = new Dictionary<string, double>();
                var XQualifiedRateReportCollection = this.ReportViewModel.XQualifiedRateReports;
                // Months are walked one at a time, from the month of the earliest inspection to
                // the month of the latest. Months without any rows still appear, with zero counts
                // and a rate of 0.
                DateTime minDate = XQualifiedRateReportCollection.Min((XQualifiedRateReport p) => p.InspectionDate);
                DateTime maxDate = XQualifiedRateReportCollection.Max((XQualifiedRateReport p) => p.InspectionDate);
                int year = minDate.Year;
                int month = minDate.Month;
                DateTime time = new DateTime(year, month, 1, 0, 0, 0, 0);
                // Trace with the earliest row on day 15 of month M and the latest on day 10 of
                // month M+2. time starts on day 1 of M; day 1 of M+1 and day 1 of M+2 both pass
                // time <= maxDate, and day 1 of M+3 does not, giving three points. The do-while
                // always produces at least one point.
                do
                {
                    double rate = 0d;
                    int molecule = 0;
                    int denominator = 0;
                    var group = XQualifiedRateReportCollection.Where(p => p.InspectionDate.Year == year && p.InspectionDate.Month == month);
                    molecule = group.Where(p => p.DescName == "合格批次".L10N()).Sum(p => p.Qty);
                    denominator = group.Where(p => p.DescName == inspectAllBatch.L10N()).Sum(p => p.Qty);
                    if (denominator != 0) rate = Math.Round((double)molecule / denominator, 4);
                    // Labels take the year, then the month, with the same empty-localization
                    // fallback as the week labels.
                    passedBar.Add(string.Format(yearMonthRange.L10N().IsNullOrEmpty() ? yearMonthRange : yearMonthRange.L10N(), year, month), molecule);
                    inspectedBar.Add(string.Format(yearMonthRange.L10N().IsNullOrEmpty() ? yearMonthRange : yearMonthRange.L10N(), year, month), denominator);
                    line.Add(string.Format(yearMonthRange.L10N().IsNullOrEmpty() ? yearMonthRange : yearMonthRange.L10N(), year, month), rate);
                    // Adding a month to a first-of-month DateTime rolls December into January of
                    // the next year, which is why year and month are read back from time.
                    time = time.AddMonths(1);
                    year = time.Year;
                    month = time.Month;
                } while (time <= maxDate);
                foreach (var entry in passedBar)
                {
                    this.lsBarPoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in inspectedBar)
                {
                    this.lsBar2Point.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in line)
                {
                    this.lsLinePoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                if (line.Count > 0)
                {
                    this._secondaryAxisYMinValue = line.Values.Min();
                    this._secondaryAxisYMaxValue = line.Values.Max();
                    if (this._secondaryAxisYMinValue == this._secondaryAxisYMaxValue)
                    {
                        this._secondaryAxisYMinValue = 0d;
                    }
                    if (this._secondaryAxisYMaxValue == 0.0)
                    {
                        this._secondaryAxisYMaxValue = 1d;
                    }
                }
                return;
            }
            this.lsBarPoint.Clear();
            this.lsBar2Point.Clear();
            this.lsLinePoint.Clear();
            this._secondaryAxisYMinValue = 0;
            this._secondaryAxisYMaxValue = 1;
        }

        /// <summary>
        /// 按年图表数据查询方法
        /// </summary>
        public void ChartDisplayByYear()
        {
            if (this.ReportViewModel != null && this.ReportViewModel.XQualifiedRateReports.Any())
            {
                this.lsBarPoint.Clear();
                this.lsBar2Point.Clear();
                this.lsLinePoint.Clear();
                Dictionary<string, int> passedBar = new Dictionary<string, int>();
                Dictionary<string, int> inspectedBar = new Dictionary<string, int>();
                Dictionary<string, double> line = new Dictionary<string, double>();
                var XQualifiedRateReportCollection = this.ReportViewModel.XQualifiedRateReports;
                // Every year from the earliest to the latest inspection gets a point, including
                // years with no rows, which show zero counts and a rate of 0. An earliest year Y
                // and a latest year Y+2 yield three points.
                DateTime minDate = XQualifiedRateReportCollection.Min((XQualifiedRateReport p) => p.InspectionDate);
                DateTime maxDate = XQualifiedRateReportCollection.Max((XQualifiedRateReport p) => p.InspectionDate);
                int year = minDate.Year;
                int maxYear = maxDate.Year;
                do
                {
                    double rate = 0d;
                    int molecule = 0;
                    int denominator = 0;
                    var group = XQualifiedRateReportCollection.Where(p => p.InspectionDate.Year == year);
                    molecule = group.Where(p => p.DescName == "合格批次".L10N()).Sum(p => p.Qty);
                    denominator = group.Where(p => p.DescName == inspectAllBatch.L10N()).Sum(p => p.Qty);
                    if (denominator != 0) rate = Math.Round((double)molecule / denominator, 4);
                    // Year labels use the {0}年 format and fall back to it untranslated when
                    // localization returns an empty string.
                    passedBar.Add(string.Format("{0}年".L10N().IsNullOrEmpty() ? "{0}年" : "{0}年".L10N(), year), molecule);
                    inspectedBar.Add(string.Format("{0}年".L10N().IsNullOrEmpty() ? "{0}年" : "{0}年".L10N(), year), denominator);
                    line.Add(string.Format("{0}年".L10N().IsNullOrEmpty() ? "{0}年" : "{0}年".L10N(), year), rate);
                    ++year;

                } while (year <= maxYear);
                foreach (var entry in passedBar)
                {
                    this.lsBarPoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in inspectedBar)
                {
                    this.lsBar2Point.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in line)
                {
                    this.lsLinePoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                if (line.Count > 0)
                {
                    this._secondaryAxisYMinValue = line.Values.Min();
                    this._secondaryAxisYMaxValue = line.Values.Max();
                    if (this._secondaryAxisYMinValue == this._secondaryAxisYMaxValue)
                    {
                        this._secondaryAxisYMinValue = 0d;
                    }
                    if (this._secondaryAxisYMaxValue == 0.0)
                    {
                        this._secondaryAxisYMaxValue = 1d;
                    }
                }
                return;
            }
            this.lsBarPoint.Clear();
            this.lsBar2Point.Clear();
            this.lsLinePoint.Clear();
            this._secondaryAxisYMinValue = 0;
            this._secondaryAxisYMaxValue = 1;
        }

        /// <summary>
        /// 按总计图表数据查询方法
        /// </summary>
        public void ChartDisplayByTotal()
        {
            // Total mode reduces all rows to one point per series, each labelled with the
            // localized batchPercentOfPass text.
            if (this.ReportViewModel != null && this.ReportViewModel.XQualifiedRateReports.Any())
            {
                this.lsBarPoint.Clear();
                this.lsBar2Point.Clear();
                this.lsLinePoint.Clear();
                Dictionary<string, int> passedBar = new Dictionary<string, int>();
                Dictionary<string, int> inspectedBar = new Dictionary<string, int>();
                Dictionary<string, double> line = new Dictionary<string, double>();
                var XQualifiedRateReportCollection = this.ReportViewModel.XQualifiedRateReports;
                double rate = 0d;
                int molecule = 0;
                int denominator = 0;
                molecule = (from p in XQualifiedRateReportCollection
                            where p.DescName == "合格批次".L10N()
                            select p).Sum((XQualifiedRateReport p) => p.Qty);
                denominator = (from p in XQualifiedRateReportCollection
                               where p.DescName == inspectAllBatch.L10N()
                               select p).Sum((XQualifiedRateReport p) => p.Qty);
                if (denominator != 0) rate = Math.Round((double)molecule / denominator, 4);
                passedBar.Add(string.Format(batchPercentOfPass.L10N()), molecule);
                inspectedBar.Add(string.Format(batchPercentOfPass.L10N()), denominator);
                line.Add(string.Format(batchPercentOfPass.L10N()), rate);

                foreach (var entry in passedBar)
                {
                    this.lsBarPoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in inspectedBar)
                {
                    this.lsBar2Point.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                foreach (var entry in line)
                {
                    this.lsLinePoint.Add(new SeriesPoint { Argument = entry.Key, Value = entry.Value });
                }
                // With a single rate the minimum always equals the maximum, so the rate axis
                // becomes 0 to that rate, or 0 to 1 when the rate is 0.
                if (line.Count > 0)
                {
                    this._secondaryAxisYMinValue = line.Values.Min();
                    this._secondaryAxisYMaxValue = line.Values.Max();
                    if (this._secondaryAxisYMinValue == this._secondaryAxisYMaxValue)
                    {
                        this._secondaryAxisYMinValue = 0d;
                    }
                    if (this._secondaryAxisYMaxValue == 0.0)
                    {
                        this._secondaryAxisYMaxValue = 1d;
                    }
                }
                return;
            }
            this.lsBarPoint.Clear();
            this.lsBar2Point.Clear();
            this.lsLinePoint.Clear();
            this._secondaryAxisYMinValue = 0;
            this._secondaryAxisYMaxValue = 1;
        }
		#endregion
	}
}
