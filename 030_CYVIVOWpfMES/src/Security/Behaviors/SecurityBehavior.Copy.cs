/*
 * Attaches to a detail view and subscribes an empty handler to its DataChanged event, so data
 * changes trigger no work here.
 */
using CYVIVO.Domain;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Packages;
using CYVIVO.Services;
using CYVIVO.Wpf.MES.Security.V2;
using System.Windows;

namespace CYVIVO.Wpf.MES.Security.Behaviors
{
    public class SecurityBehavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            var view = this.View as DetailLogicalView;
            view.DataChanged += (o, s) =>
            {
            };

        }
    }
}
