/*
 * Attaches to a detail view and hooks DataChanged with a handler that only reads the sender. A
 * separate handler takes a SecurityViewModel and asks the security controller for the top record
 * of its work order. It then asks the package controller for the product DI view model that
 * matches the order's product and that record's DiCode.
 */
using CYVIVO.Services;
using CYVIVO.MES.Securitys;
using CYVIVO.Packages;
using System;

namespace CYVIVO.Wpf.MES.Security.Behaviors
{
    public class SecurityBehavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            var view = this.View as DetailLogicalView;
            view.DataChanged += (o, s) =>
            {
                var vm = o;
            };
        }

        private void SecurityViewModel_CurrentChanged(object sender, EventArgs e)
        {
            var securityViewModel = sender as SecurityViewModel;
            CYVIVO.MES.WOSecuritys.WOSecurity wOSecurity = null;
            if (securityViewModel.WorkOrder != null)
                wOSecurity = AppRuntime.Service.Resolve<WOSecurityController>().GetTop1ByWorkOrder(securityViewModel.WorkOrder.Id);

            ProductDIViewModel productDIViewModel = AppRuntime.Service.Resolve<PackageController>()
                                                                   .GetProductDIViewModel(securityViewModel.WorkOrder.ProductId, wOSecurity.DiCode);

            // A null lookup leaves the model's existing ProductDIViewModel unchanged.
            if (productDIViewModel != null)
            {
                securityViewModel.ProductDIViewModel = productDIViewModel;
            }
        }
    }
}
