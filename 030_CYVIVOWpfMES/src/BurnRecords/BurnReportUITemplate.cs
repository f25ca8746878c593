/*
 * Binds BurnReportViewModel to the DetailsUITemplate base with the view name "DetailsView".
 */
using CYVIVO.Wpf.Common;
namespace CYVIVO.Wpf.MES.BurnRecords
{
    class BurnReportUITemplate : DetailsUITemplate
    {
        public BurnReportUITemplate()
            : base(typeof(BurnReportViewModel), "DetailsView", null)
        {
        }
    }
}
