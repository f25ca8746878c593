/*
 * Produces the two tables behind a bar-and-line chart of production resources with
 * first-inspection failures. The resource report rows are fetched and the matching resources are
 * loaded in one call. Each resolved row adds its quantity to the bar table and its rate, as a
 * percentage, to the line table, under the resource name.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

using CYVIVO.Services;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.Resources.WipResources;
using CYVIVO.MI.QMS.WorkBench.FirstInspBillBench;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.FirstInspBillBench
{
    /// <summary>
    /// 首检不良产线图表
    /// </summary>
    [Category("绩效透视")]
    internal class FirstInspBillLineReportChart : BarLineSeriesReportChart
    {
        /// <summary>
        /// 首检不良产线图表
        /// </summary>
        public FirstInspBillLineReportChart()
        {
            CYVIVO.Wpf.Common.Diagram.DiagramDesigner.SetToolBarTitle(this, "品质-(首检)不良产线TOP10".L10N());
        }

        protected override void GetData(out DataTable barSeriesTable, out DataTable lineSeriesTable)
        {
            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("class", typeof(string));
            barSeriesTable.Columns.Add("count1", typeof(int));
            lineSeriesTable = new DataTable();
            lineSeriesTable.Columns.Add("class", typeof(string));
            lineSeriesTable.Columns.Add("count2", typeof(double));
            var reports = AppRuntime.Service.Resolve<FirstlnspBillReportController>().GetFirstInspBillLineReport();
            var resourceIds = reports.Select(p => p.ResourceId).ToList();
            var resources = AppRuntime.Service.Resolve<WipResourceController>().GetResourceList(resourceIds);
            foreach (var report in reports)
            {
                // FirstOrDefault scans the loaded list once for each report, so matching costs
                // reports times resources. A resource that cannot be found skips that report in
                // both tables.
                var resource = resources.FirstOrDefault(p => p.Id == report.ResourceId);
                if (resource != null)
                {
                    barSeriesTable.Rows.Add(resource.Name, report.Qty);
                    // Rounding happens before scaling, so a rate of 0.0456 is plotted as 4.6.
                    var rate = Math.Round((double)report.Rate, 3) * 100;
                    lineSeriesTable.Rows.Add(resource.Name, rate);
                }
            }
        }
    }
}
