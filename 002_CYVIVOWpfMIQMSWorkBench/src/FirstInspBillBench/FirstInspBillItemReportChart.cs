/*
 * Fills the bar and line tables for a chart of items found defective at first inspection. The item
 * report rows are fetched and their items are loaded in one call by id. Each row then gives its
 * quantity for the bars and its rate, as a percentage, for the line, labelled by item name.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

using CYVIVO.Items;
using CYVIVO.Services;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.MI.QMS.WorkBench.FirstInspBillBench;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.FirstInspBillBench
{
    /// <summary>
    /// 首检不良品图表
    /// </summary>
    [Category("绩效透视")]
    internal class FirstInspBillItemReportChart : BarLineSeriesReportChart
    {
        /// <summary>
        /// 首检不良品图表
        /// </summary>
        public FirstInspBillItemReportChart()
        {
            CYVIVO.Wpf.Common.Diagram.DiagramDesigner.SetToolBarTitle(this, "品质-(首检)不良产品TOP10".L10N());
        }

        protected override void GetData(out DataTable barSeriesTable, out DataTable lineSeriesTable)
        {
            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("class", typeof(string));
            barSeriesTable.Columns.Add("count1", typeof(int));
            lineSeriesTable = new DataTable();
            lineSeriesTable.Columns.Add("class", typeof(string));
            lineSeriesTable.Columns.Add("count2", typeof(double));
            var reports = AppRuntime.Service.Resolve<FirstlnspBillReportController>().GetFirstInspBillItemReport();
            var itemIds = reports.Select(p => p.ItemId).ToList();
            var items = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds);
            foreach (var report in reports)
            {
                // A report whose item id is not in the loaded list is left out of both tables, so
                // the bar and line rows stay paired. If two reports share an item, both rows are
                // added under the same name.
                var item = items.FirstOrDefault(p => p.Id == report.ItemId);
                if (item != null)
                {
                    barSeriesTable.Rows.Add(item.Name, report.Qty);
                    var rate = Math.Round((double)report.Rate, 3) * 100;
                    lineSeriesTable.Rows.Add(item.Name, rate);
                }
            }
        }
    }
}
