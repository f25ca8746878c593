/*
 * Builds four bar-based rankings of finished-goods inspection failures: by line, customer, defect
 * and item. Each GetData asks ShippingInspBillReportController for its report rows, collects their
 * ids into one batch lookup against another controller to get display names, and fills DataTables.
 * The "Time" column of those tables holds that name rather than a time. Rates become percentages,
 * rounded to three decimals before scaling. Rows whose id finds no matching record are dropped, so
 * a chart may show fewer bars than the report returned.
 */
using DevExpress.Xpf.Charts;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using System;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.WorkBenchChartBase.ViewModels;
using CYVIVO.Services;
using CYVIVO.WorkBenchChartBase.Commons;
using CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_ShippingInspBill
{
    [Category("绩效透视")]
    public class InspBillLineReportChart : BarSeriesReportChart
    {
        /// <summary>
        /// Looked up from the bound template in InitControl, and null until then.
        /// </summary>
        protected XYDiagram2D diagram;
        /// <summary>
        /// 构造函数
        /// </summary>
        public InspBillLineReportChart()
        {
            DiagramDesigner.SetToolBarTitle(this, StringExtension.L10N("品质-(成品)不良产线TOP10"));
        }

        /// <summary>
        /// 取得图表数据
        /// </summary>
        protected override void GetData(out DataTable barSeriesTable)
        {

            // This chart has a single series, and its bar height is the rate, not a quantity.
            var datas = AppRuntime.Service.Resolve<ShippingInspBillReportController>().GetShippingInspBillLineReport();

            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("Time", typeof(string));
            // count1 is a double here because it holds the percentage computed below, unlike the
            // integer quantity columns of the other charts.
            barSeriesTable.Columns.Add("count1", typeof(double));

            // Gathering every id first lets the resources come back in one call instead of one
            // call per report row.
            var resourceIds = datas.Select(p => p.ResourceId).ToList();
            var resources = AppRuntime.Service.Resolve<CYVIVO.Resources.WipResources.WipResourceController>().GetResourceList(resourceIds);

            foreach (ShippingInspBillLineReport inspBillLineReport in datas)
            {
                // Each row scans the fetched list, so the work grows with rows times resources; if
                // an id appears twice, the first match wins.
                var resource = resources.FirstOrDefault(p => p.Id == inspBillLineReport.ResourceId);

                if (resource != null)
                {
                    // Example: a Rate of 0.4567 rounds to 0.457 and becomes about 45.7; Math.Round
                    // here sends exact midpoints to the even digit.
                    double rate = Math.Round((double)inspBillLineReport.Rate, 3) * 100;

                    barSeriesTable.Rows.Add(resource.Name, rate);
                }
            }

        }

        /// <summary>
        /// 控件初始化
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();
            // Needs base.InitControl to have set Content to a ComponentItem that is also a
            // FrameworkElement with a child named "diagram"; otherwise a null reaches FindName or
            // Rotated and throws.
            ComponentItem bindObj = Content as ComponentItem;
            diagram = (bindObj as FrameworkElement).FindName("diagram") as XYDiagram2D;
            // Rotated false keeps the category axis horizontal so the bars stand upright.
            diagram.Rotated = false;
        }
    }
    [Category("绩效透视")]
    public class InspBillCustomerReportChart : BarLineSeriesReportChart
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InspBillCustomerReportChart()
        {
            DiagramDesigner.SetToolBarTitle(this, StringExtension.L10N("品质-(成品)不良客户TOP10"));
        }

        /// <summary>
        /// 取得图表柱状图形与折线图数据
        /// </summary>
        protected override void GetData(out DataTable barSeriesTable, out DataTable lineSeriesTable)
        {
            // The bar and line tables share the customer name in "Time", so each customer's
            // quantity bar and rate point sit on the same category.
            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("Time", typeof(string));
            barSeriesTable.Columns.Add("count1", typeof(int));

            lineSeriesTable = new DataTable();
            lineSeriesTable.Columns.Add("Time", typeof(string));
            lineSeriesTable.Columns.Add("count2", typeof(double));



            var datas = AppRuntime.Service.Resolve<ShippingInspBillReportController>().GetShippingInspBillCustomerReport();

            var customerIds = datas.Select(p=>p.CustomerId).ToList();
            var customers = AppRuntime.Service.Resolve<CYVIVO.CSM.Customers.CustomerController>().GetCustomerList(customerIds);

            foreach (ShippingInspBillCustomerReport shippingInspBillCustomerReport in datas)
            {
                var customer = customers.FirstOrDefault(p => p.Id == shippingInspBillCustomerReport.CustomerId);

                if (customer != null)
                {
                    // Both rows are added inside the same check, so the two tables stay the same
                    // length and in the same order.
                    barSeriesTable.Rows.Add(customer.Name, shippingInspBillCustomerReport.Qty);

                    double rate = Math.Round((double)shippingInspBillCustomerReport.Rate, 3) * 100;
                    lineSeriesTable.Rows.Add(customer.Name, rate);
                }
            }

        }

    }
    [Category("绩效透视")]
    public class InspBillDefectReportChart : BarLineSeriesReportChart
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InspBillDefectReportChart()
        {
            DiagramDesigner.SetToolBarTitle(this, StringExtension.L10N("品质-(成品)主要故障TOP10"));
        }
        /// <summary>
        /// 取得图表柱状图形与折线图数据
        /// </summary>
        protected override void GetData(out DataTable barSeriesTable, out DataTable lineSeriesTable)
        {
            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("Time", typeof(string));
            barSeriesTable.Columns.Add("count1", typeof(int));

            lineSeriesTable = new DataTable();
            lineSeriesTable.Columns.Add("Time", typeof(string));
            lineSeriesTable.Columns.Add("count2", typeof(double));

            var datas = AppRuntime.Service.Resolve<ShippingInspBillReportController>().GetInspBillDefectReport();

            var defectIds = datas.Select(p => p.DefectId).ToList();
            var defects = AppRuntime.Service.Resolve<CYVIVO.Defects.DefectController>().GetDefectList(defectIds);


            foreach (ShippingInspBillDefectReport shippingInspBillDefectReport in datas)
            {
                var defect = defects.FirstOrDefault(p => p.Id == shippingInspBillDefectReport.DefectId);

                if (defect != null)
                {
                    // Defects are labelled by Description rather than a name, so two defects with
                    // equal descriptions show the same category text.
                    barSeriesTable.Rows.Add(defect.Description, shippingInspBillDefectReport.Qty);

                    double rate = Math.Round((double)shippingInspBillDefectReport.Rate, 3) * 100;
                    lineSeriesTable.Rows.Add(defect.Description, rate);
                }
            }
        }

    }
    [Category("绩效透视")]
    public class InspBillItemReportChart : BarLineSeriesReportChart
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public InspBillItemReportChart()
        {
            DiagramDesigner.SetToolBarTitle(this, StringExtension.L10N("品质-(成品)不良产品TOP10"));
        }

        /// <summary>
        /// 取得图表柱状图形与折线图数据
        /// </summary>
        protected override void GetData(out DataTable barSeriesTable, out DataTable lineSeriesTable)
        {
            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("Time", typeof(string));
            barSeriesTable.Columns.Add("count1", typeof(int));

            lineSeriesTable = new DataTable();
            lineSeriesTable.Columns.Add("Time", typeof(string));
            lineSeriesTable.Columns.Add("count2", typeof(double));

            
            var datas = AppRuntime.Service.Resolve<ShippingInspBillReportController>().GetInspBillItemReport();

            var itemIds = datas.Select(p => p.ItemId).ToList();
            var items = AppRuntime.Service.Resolve<CYVIVO.Items.ItemController>().GetItemList(itemIds, null);

            foreach (ShippingInspBillItemReport shippingInspBillItemReport in datas)
            {
                var item = items.FirstOrDefault(p => p.Id == shippingInspBillItemReport.ItemId);

                if (item != null)
                {
                    barSeriesTable.Rows.Add(item.Name, shippingInspBillItemReport.Qty);

                    // Same rate scaling as the other charts: 0.0512 rounds to 0.051 and becomes
                    // about 5.1.
                    double rate = Math.Round((double)shippingInspBillItemReport.Rate, 3) * 100;
                    lineSeriesTable.Rows.Add(item.Name, rate);
                }
            }
        }

    }
}
