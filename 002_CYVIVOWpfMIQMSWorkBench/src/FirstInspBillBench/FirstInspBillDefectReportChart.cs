/*
 * Builds the data for a bar-and-line chart of first-inspection defects. It fetches the defect
 * report rows and looks up every defect's description in one batch call. It then fills a count
 * table for the bars and a percentage table for the line, both keyed by that description.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.MI.QMS.WorkBench.FirstInspBillBench;
using CYVIVO.Defects;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.FirstInspBillBench
{
    /// <summary>
    /// 首检不良故障图表
    /// </summary>
    [Category("绩效透视")]
    internal class FirstInspBillDefectReportChart : BarLineSeriesReportChart
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public FirstInspBillDefectReportChart()
        {
            DiagramDesigner.SetToolBarTitle(this, "品质-(首检)主要故障TOP10".L10N());
        }

        /// <summary>
        /// Both out tables get a row only when the report's defect is found. The two series
        /// therefore have the same categories, in the same order as the report list.
        /// </summary>
        protected override void GetData(out DataTable barSeriesTable, out DataTable lineSeriesTable)
        {
            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("class", typeof(string));
            barSeriesTable.Columns.Add("count1", typeof(int));
            lineSeriesTable = new DataTable();
            lineSeriesTable.Columns.Add("class", typeof(string));
            lineSeriesTable.Columns.Add("count2", typeof(double));
            var reports = AppRuntime.Service.Resolve<FirstlnspBillReportController>().GetFirstInspBillDefectReport();
            var defectIds = reports.Select(p => p.DefectId).ToList();
            var defects = AppRuntime.Service.Resolve<DefectController>().GetDefectList(defectIds);
            foreach (var report in reports)
            {
                var defect = defects.FirstOrDefault(p => p.Id == report.DefectId);
                if (defect != null)
                {
                    barSeriesTable.Rows.Add(defect.Description, report.Qty);
                    // The rate is rounded to three decimals and then scaled to a percentage, so
                    // 0.12345 becomes 0.123 and then 12.3.
                    var rate = Math.Round((double)report.Rate, 3) * 100;
                    lineSeriesTable.Rows.Add(defect.Description, rate);
                }
            }
        }
    }
}
