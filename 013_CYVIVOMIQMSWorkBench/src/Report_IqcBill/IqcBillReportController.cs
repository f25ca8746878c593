/*
 * Read-only queries for the incoming-inspection dashboard. The pass-rate report uses a rolling
 * seven-day window. The monthly supplier report and the process report are restricted to rows for
 * the current month. The remaining reports are returned whole, each in its own sort order.
 */
using CYVIVO.Domain;
using System;

namespace CYVIVO.MI.QMS.WorkBench.Report_IqcBill
{
    public class IqcBillReportController : DomainController
    {
        public virtual EntityList<IqcBillReport> GetIqcBillReport()
        {
            var qry = Query<IqcBillReport>();
            // A rolling window of seven days back from the current local time.
            var starttime = DateTime.Now.AddDays(-7);
            return qry.Where(p => p.Time >= starttime).OrderBy(p => p.Time).ToList();
        }

        public virtual EntityList<IqcBillItemReport> GetIqcBillItemReport()
        {
            var qry = Query<IqcBillItemReport>();
            return qry.OrderBy(p => p.Rate).ToList();
        }

        /// <summary>
        /// Highest rate first, whereas the item report is sorted lowest rate first.
        /// </summary>
        public virtual EntityList<IqcBillSupplierReport> GetIqcBillSupplierReport()
        {
            var qry = Query<IqcBillSupplierReport>();
            return qry.OrderByDescending(p => p.Rate).ToList();
        }

        public virtual EntityList<IqcBillSupplierMReport> GetCurrIqcBillSupplierMReport()
        {
            var qry = Query<IqcBillSupplierMReport>();
            // Month rows match only if stored as midnight on the 1st, so a date on any other day
            // is never returned.
            var currMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            qry = qry.Where(p => p.Month == currMonth);
            // Rows with SupplierId 0 are left out of the ranking.
            qry = qry.Where(p => p.SupplierId != 0);
            return qry.OrderByDescending(p => p.Rate).ToList();
        }

        public virtual EntityList<IqcBillProcessReport> GetFailModeRate()
        {
            var qry = Query<IqcBillProcessReport>();
            var currMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            qry = qry.Where(p => p.Month == currMonth);
            // Sorted by ProcessMode descending, not by rate.
            return qry.OrderByDescending(p => p.ProcessMode).ToList();
        }
    }
}
