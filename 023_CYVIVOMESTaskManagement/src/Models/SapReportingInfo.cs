/*
 * Serializable holder of the reported and scrapped quantities for the dispatch task given by
 * DispatchTaskId.
 */
using System;

namespace CYVIVO.MES.TaskManagement.Models
{
    [Serializable]
    public class SapReportingInfo
    {
        public double DispatchTaskId { get; set; }

        public decimal ReportingQty { get; set; }

        public decimal ScrappedQty { get; set; }
    }
}
