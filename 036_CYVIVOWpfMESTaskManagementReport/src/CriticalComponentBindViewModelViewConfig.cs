/*
 * Lays out the bind dialog's detail form. Authorization follows TaskReportViewModel, the form has
 * two columns with its commands cleared, and the product and component SN fields use barcode
 * editors spanning both columns, so each sits on its own row in scan order.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Common;
using CYVIVO.Wpf.Editors;
using CYVIVO.MES;
using CYVIVO;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    internal class CriticalComponentBindViewModelViewConfig : WPFViewConfig<CriticalComponentBindViewModel>
    {
        protected override void ConfigView()
        {
            View.AssignAuthorize(typeof(TaskReportViewModel));
        }

        protected override void ConfigDetailsView()
        {
            View.AssignAuthorize(typeof(TaskReportViewModel));
            View.HasDetailColumnsCount(2);
            View.ClearCommands(true);

            View.Property(p => p.ProductSn).UseBarcodeEditor().ShowInDetail(colSpan: 2).HasLabel("扫描成品SN");

            View.Property(p => p.ComponentSn).UseBarcodeEditor().ShowInDetail(colSpan: 2).HasLabel("扫描关重件SN");
        }
    }
}
