/*
 * Builds the two tables a bar-plus-line chart draws from: for each report record it looks up the
 * item by ItemId and writes the item name with its quantity into the bar table, and the item name
 * with its rate as a percentage into the line table. Item details are fetched in one batch call
 * before the loop, and records are then matched to them by Id.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Items;
using CYVIVO.MI.QMS.WorkBench.Report_IqcBill;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.Commons;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_IqcBill
{
    /// <summary>
    /// 不良来料TOP10产品统计（不良来料PPM）图表
    /// </summary>
    [Category("绩效透视")]
    public class IqcBillItemReportChart : BarLineSeriesReportChart
    {
        public IqcBillItemReportChart()
        {
            DiagramDesigner.SetToolBarTitle(this, ("品质-不良来料TOP10").L10N());
        }

        /// <summary>
        /// Both tables use the "Time" column as their category key, but here it holds the item
        /// name. Rows are added in the order the controller returns the records.
        /// </summary>
        protected override void GetData(out System.Data.DataTable barSeriesTable, out System.Data.DataTable lineSeriesTable)
        {
            //第一项：柱状图+line
            barSeriesTable = new System.Data.DataTable();
            barSeriesTable.Columns.Add("Time", typeof(string));
            barSeriesTable.Columns.Add("value1", typeof(int));

            lineSeriesTable = new System.Data.DataTable();
            lineSeriesTable.Columns.Add("Time", typeof(string));
            lineSeriesTable.Columns.Add("value2", typeof(double));

            //不良CASE数据
            var source = AppRuntime.Service.Resolve<IqcBillReportController>().GetIqcBillItemReport();

            //料号Id
            var itemIds = source.Select(p => (double)p.ItemId).ToList();

            //料号列表
            var itemList = AppRuntime.Service.Resolve<ItemController>().GetItemList(itemIds);

            #region //数据计算
            foreach (var iqcBillItemReport in source)
            {
                //料号Id
                var itemId = iqcBillItemReport.ItemId;

                //料号
                var item = itemList.FirstOrDefault(p => p.Id == itemId);

                // A record whose ItemId has no match in the fetched list is dropped from both
                // tables, so the bar and line series keep the same categories.
                if (item != null)
                {
                    //不良数量
                    barSeriesTable.Rows.Add(new object[] { item.Name, iqcBillItemReport.Qty });

                    //不良品占比
                    var value2 = Math.Round((double)iqcBillItemReport.Rate, 3) * 100;
                    // The rate is rounded to three decimals before it is scaled to a percentage,
                    // e.g. 0.01234 becomes 0.012 and then about 1.2.
                    lineSeriesTable.Rows.Add(new object[] { item.Name, value2 });
                }
            }
            #endregion


        }
    }
}
