using DevExpress.Xpf.Editors.Filtering;
using CYVIVO.Common.Packages;
using CYVIVO.MES;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Wpf.Common.Controls;
using CYVIVO.Wpf.Common.Prints;
using CYVIVO.Wpf.Common.ViewModels;
using CYVIVO.Wpf.Controls;
using CYVIVO.Wpf.Editors;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Domain;
using CYVIVO.AppRuntime;

namespace CYVIVO.Wpf.MES.Security
{
    public class ProductDIViewModelViewConfig : WPFViewConfig<ProductDIViewModel>
    {
        /// <summary>
        /// The selection view shows only DiCode, so it is the single column users pick by.
        /// </summary>
        protected override void ConfigSelectionView()
        {
            base.View
                .Property(vm => vm.DiCode).Show();
        }
    }
}
