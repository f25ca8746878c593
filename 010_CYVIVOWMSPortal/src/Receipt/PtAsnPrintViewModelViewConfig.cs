/*
 * Sets up the detail view of PtAsnPrintViewModel: the PrintTemplateId picker lists only the
 * WarehouseController templates registered for the qualified type name of PtAsnPrintable with
 * PrintType.SingleTag, and the lambda's last two arguments are passed on.
 */
using CYVIVO.Common.Prints;
using CYVIVO.WMS.Common;
using CYVIVO.Domain;
using CYVIVO.WMS.Receipt;
using CYVIVO.Services;
using CYVIVO.WMS.Labels;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.Portal.Receipt
{
    public class PtAsnPrintViewModelViewConfig : WebViewConfig<PtAsnPrintViewModel>
    {
        protected override void ConfigDetailsView()
        {
            //打印模板
            View.Property(p => p.PrintTemplateId).UseDataSource((o, c, r) =>
            {
                var type = typeof(PtAsnPrintable).GetQualifiedName();
                return AppRuntime.Service.Resolve<WarehouseController>().GetPrintTemplatesByType(type, r, c, PrintType.SingleTag);
            });
        }
    }
}
