/*
 * A behavior for the security V2 detail view that attaches a DataChanged handler performing no
 * work. It also holds a helper that loads the product DI view model for a work order.
 */
using CYVIVO.MES.Securitys;
using CYVIVO.MES.WIP.Security;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Packages;
using CYVIVO.Wpf.MES.Security.V2.Models;
using System;
using System.Windows;

namespace CYVIVO.Wpf.MES.Security.V2.Behaviors
{
    public class SecurityV2Behavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            if (View is DetailLogicalView detailView)
            {
                detailView.DataChanged += (o, s) =>
                {
                };
            }
        }
        /// <summary>
        /// Uses the DiCode of the first record returned for the work order and replaces
        /// ProductDIViewModel only when a match is found. Any missing step leaves the view model
        /// unchanged.
        /// </summary>
        private void SecurityV2ViewModel_CurrentChanged(object sender, EventArgs e)
        {
            var vm = sender as SecurityV2ViewModel;
            if (vm?.WorkOrder == null) return;

            var securitys = AppRuntime.Service.Resolve<WOSecurityController>().GetTop1ByWorkOrder(vm.WorkOrder.Id);
            if (securitys?.DiCode == null) return;

            var diVm = AppRuntime.Service.Resolve<PackageController>().GetProductDIViewModel(vm.WorkOrder.ProductId, securitys.DiCode);
            if (diVm != null)
            {
                vm.ProductDIViewModel = diVm;
            }
        }

    }
}
