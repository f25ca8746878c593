/*
 * Lists the registered reports from ReportFactory. Label printing may use all of them, while bill
 * printing omits the entry keyed by the BarTenderReport type name.
 */
using CYVIVO.Common.Prints;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.Common.Prints
{
    class WpfPrinterReport : IWpfPrinterReport
    {
        public Dictionary<string, string> GetAllBillReport()
        {
            //移除BarTender报表
            return ReportFactory.Current.GetAllReport().Where(p => p.Key != nameof(BarTenderReport))
                .ToDictionary(p => p.Key, p => p.Value);
        }

        public Dictionary<string, string> GetAllLabelReport()
        {
            return ReportFactory.Current.GetAllReport();
        }
    }
}
