/*
 * Sets up the selection view for ProductDIViewModel so that its DiCode property is shown when a
 * record is being picked.
 */
using CYVIVO.Wpf.Controls;
using CYVIVO.MES;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.Editors;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Domain;
using static CYVIVO.AppRuntime;

namespace CYVIVO.Wpf.MES.Security
{
    public class ProductDIViewModelViewConfig : WPFViewConfig<ProductDIViewModel>
    {
        protected override void ConfigSelectionView()
        {
            base.View
                .Property(vm => vm.DiCode).Show();
        }
    }
}
