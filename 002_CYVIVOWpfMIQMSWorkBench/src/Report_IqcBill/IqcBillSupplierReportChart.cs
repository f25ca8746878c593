/*
 * Fills the table consumed by BarSeriesReportChart with one row per supplier record. Each row
 * holds the supplier's name in the Time column and its rate, rounded to three places and
 * multiplied by 100, in value1.
 */
using DevExpress.Xpf.Charts;
using CYVIVO.CSM;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.MI.QMS.WorkBench;
using CYVIVO.MI.QMS.WorkBench.Report_IqcBill;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Diagram;
using CYVIVO.Wpf.WorkBenchChartBase;
using CYVIVO.Wpf.WorkBenchChartBase.Commons;
using CYVIVO.WorkBenchChartBase.Commons;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace CYVIVO.Wpf.MI.QMS.WorkBench.Report_IqcBill
{
    [Category("绩效透视")]
    public class IqcBillSupplierReportChart : BarSeriesReportChart
    {
        public IqcBillSupplierReportChart():base()
        {
            DiagramDesigner.SetToolBarTitle(this, "品质-近7天来料最差供应商排名".L10N());
        }

        protected override void GetData(out DataTable barSeriesTable)
        {
            barSeriesTable = new DataTable();
            barSeriesTable.Columns.Add("Time", typeof(string));
            barSeriesTable.Columns.Add("value1", typeof(double));
            var data = AppRuntime.Service.Resolve<IqcBillReportController>().GetIqcBillSupplierReport();
            // Suppliers are fetched in one call using the records' ids. A record whose id is not
            // in the returned list is left out of the table.
            var supIds = data.Select(p => p.SupplierId).ToList();
            var suppliers = AppRuntime.Service.Resolve<SupplierController>().GetEanbleSupplierList(supIds);
            foreach (var item in data)
            {
                var sup = suppliers.FirstOrDefault(p => p.Id == item.SupplierId);
                if (sup != null)
                {
                    double zvalue = (double)Math.Round(item.Rate, 3) * 100;
                    barSeriesTable.Rows.Add(new object[] { sup.Name, zvalue});
                }

            }

        }
    }
}
