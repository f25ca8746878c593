/*
 * Returns the improvement report for the current month, or null if no row exists.
 */
using CYVIVO.Domain;
using System;

namespace CYVIVO.MI.QMS.WorkBench.Report_Improvement
{
    public class ImprovementReportController : DomainController
    {
        public virtual ImprovementReport GetClosedRate()
        {
            var qry = Query<ImprovementReport>();
            // Matches only a Time that is exactly midnight on the 1st of the current month, e.g.
            // 2024-05-01 00:00.
            var currMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            qry = qry.Where(p => p.Time == currMonth);
            return qry.FirstOrDefault();
        }
    }
}
