/*
 * Read-only queries for the first-inspection dashboard, one per report entity; each returns the
 * full matching list. Only the pass-rate report is limited to a time window; the others differ
 * only in sort order.
 */
using CYVIVO.Domain;
using CYVIVO.MI.QMS.WorkBench.Report_FirstInspBill;
using System;

namespace CYVIVO.MI.QMS.WorkBench.FirstInspBillBench
{
    public class FirstlnspBillReportController : DomainController
    {
        public virtual EntityList<FirstInspBillReport> GetFirstlnspBillReport()
        {
            var qry = Query<FirstInspBillReport>();
            // The window is a rolling seven days from the current local time, e.g. at 14:00 on the
            // 10th it starts at 14:00 on the 3rd.
            var starttime = DateTime.Now.AddDays(-7);
            return qry.Where(p => p.Time >= starttime).OrderBy(p => p.Time).ToList();
        }

        public virtual EntityList<FirstInspBillDefectReport> GetFirstInspBillDefectReport()
        {
            var qry = Query<FirstInspBillDefectReport>();
            // Sorted from lowest rate to highest.
            return qry.OrderBy(p => p.Rate).ToList();
        }

        public virtual EntityList<FirstInspBillItemReport> GetFirstInspBillItemReport()
        {
            var qry = Query<FirstInspBillItemReport>();
            // Sorted by quantity, largest first.
            return qry.OrderByDescending(p => p.Qty).ToList();
        }

        public virtual EntityList<FirstInspBillLineReport> GetFirstInspBillLineReport()
        {
            var qry = Query<FirstInspBillLineReport>();
            return qry.OrderBy(p => p.Rate).ToList();
        }
        /// <summary>
        /// Returns the daily status rows, sorted from lowest rate to highest.
        /// </summary>
        public virtual EntityList<FirstInspBillStatusReport> GetFirstConfirmRate()
        {
            var qry = Query<FirstInspBillStatusReport>();
            return qry.OrderBy(p => p.Rate).ToList();
        }
    }
}
