/*
 * Query methods for the shipping-inspection reports. Each one builds a query over one report type,
 * filters it where needed and materialises an EntityList. The batch report is limited to the last
 * seven days and the process report to the current month; the other four return all rows of their
 * type, sorted by Rate ascending.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MI.QMS.WorkBench.Report_ShippingInspBill
{
    #region ShippingInspBillReportController

    public class ShippingInspBillReportController : DomainController
    {
        public virtual EntityList<ShippingInspBillReport> GetInspBillReport()
        {
            var query = Query<ShippingInspBillReport>();

            // Subtracting seven days keeps the time of day: a call at 15:00 drops rows stamped
            // before 15:00 seven days earlier. Results are ordered oldest first.
            var startTime = DateTime.Now.AddDays(-7);

            return query.Where(p => p.Time >= startTime).OrderBy(p => p.Time).ToList();
        }

        public virtual EntityList<ShippingInspBillItemReport> GetInspBillItemReport()
        {
            var query = Query<ShippingInspBillItemReport>();

            return query.OrderBy(p => p.Rate).ToList();
        }

        public virtual EntityList<ShippingInspBillDefectReport> GetInspBillDefectReport()
        {
            var query = Query<ShippingInspBillDefectReport>();

            return query.OrderBy(p => p.Rate).ToList();
        }

        public virtual EntityList<ShippingInspBillLineReport> GetShippingInspBillLineReport()
        {
            var query = Query<ShippingInspBillLineReport>();

            return query.OrderBy(p => p.Rate).ToList();
        }

        public virtual EntityList<ShippingInspBillCustomerReport> GetShippingInspBillCustomerReport()
        {
            var query = Query<ShippingInspBillCustomerReport>();

            return query.OrderBy(p => p.Rate).ToList();
        }

        public virtual EntityList<ShippingInspBillProcessReport> GetFailModeRate()
        {
            var query = Query<ShippingInspBillProcessReport>();
            // A call at 10:30 on the 17th gives 00:00 on the 1st of that month.
            var currMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            query = query.Where(p => p.Month == currMonth);

            // Descending by the enum's underlying values.
            return query.OrderByDescending(p => p.ProcessMode).ToList();
        }
    }

    #endregion
}
