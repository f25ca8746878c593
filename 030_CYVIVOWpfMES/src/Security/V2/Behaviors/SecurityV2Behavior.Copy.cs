/*
 * Detail-view behavior for the V2 security page: on attach it hooks the view's DataChanged event,
 * and it holds a handler that fills a SecurityV2ViewModel's ProductDIViewModel from the record
 * GetTop1ByWorkOrder returns for its work order.
 */
using CYVIVO.Services;
using CYVIVO.MES.Securitys;
using CYVIVO.Packages;
using CYVIVO.Wpf.MES.Security.V2;

namespace CYVIVO.Wpf.MES.Security.V2.Behaviors
{
    /// <summary>
    /// V2报工单行为 - 简洁版
    /// </summary>
    public class SecurityV2Behavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            var view = this.View as DetailLogicalView;
            if (view != null)
            {
                view.DataChanged += (o, s) =>
                {
                };
            }
        }

        private void SecurityV2ViewModel_CurrentChanged(object sender, System.EventArgs e)
        {
            var securityViewModel = sender as SecurityV2ViewModel;
            if (securityViewModel?.WorkOrder == null) return;

            var wOSecurity = AppRuntime.Service.Resolve<WOSecurityController>()
                .GetTop1ByWorkOrder(securityViewModel.WorkOrder.Id);
            // Stops when there is no such record or it has no DI code, leaving the current
            // ProductDIViewModel unchanged.
            if (wOSecurity?.DiCode == null) return;

            var productDIViewModel = AppRuntime.Service.Resolve<PackageController>()
                .GetProductDIViewModel(securityViewModel.WorkOrder.ProductId, wOSecurity.DiCode);

            // A null lookup result also leaves the existing value in place.
            if (productDIViewModel != null)
            {
                securityViewModel.ProductDIViewModel = productDIViewModel;
            }
        }
    }
}
