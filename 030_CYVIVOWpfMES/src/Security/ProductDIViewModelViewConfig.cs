/*
 * Configures the ProductDIViewModel selection view to show its DiCode property.
 */
using CYVIVO;
using CYVIVO.Packages;

namespace CYVIVO.Wpf.MES.Security
{
    public class ProductDIViewModelViewConfig : WPFViewConfig<ProductDIViewModel>
    {
        protected override void ConfigSelectionView()
        {
            this.View.Property(p => p.DiCode).Show();
        }
    }
}
