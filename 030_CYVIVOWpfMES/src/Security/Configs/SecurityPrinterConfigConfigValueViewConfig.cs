/*
 * Configures the detail view for the security printer settings. Each of the four printer
 * properties appears only when a record is edited or created, and is edited through the editor
 * registered as PrinterEditor.
 */
using CYVIVO.MES.WIP.Security.Configs;
using System.Linq.Expressions;

namespace CYVIVO.Wpf.MES.Security.Configs
{
    class SecurityPrinterConfigConfigValueViewConfig : WPFViewConfig<SecurityPrinterConfigConfigValue>
    {
        protected override void ConfigView()
        {
            View.Property(p => p.PrinterBottom).Show(ShowInWhere.DetailView_Edit | ShowInWhere.DetailView_New).UseEditor("PrinterEditor");
            View.Property(p => p.PrinterOutside).Show(ShowInWhere.DetailView_Edit | ShowInWhere.DetailView_New).UseEditor("PrinterEditor");
            View.Property(p => p.PrinterProductCert).Show(ShowInWhere.DetailView_Edit | ShowInWhere.DetailView_New).UseEditor("PrinterEditor");
            View.Property(p => p.PrinterWarr).Show(ShowInWhere.DetailView_Edit | ShowInWhere.DetailView_New).UseEditor("PrinterEditor");
        }
    }
}
