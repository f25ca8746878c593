/*
 * Runs the view's query once its WPF control has loaded, so the list fills when it is first shown
 * rather than when the behavior attaches.
 */
using CYVIVO.ESop.Documents;
using CYVIVO.Wpf.Command;
using System.Windows;

namespace CYVIVO.Wpf.ESOP.Documents.Behaviors
{
    public class DocumentCollectionBehavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            var mainView = View as ListLogicalView;
            mainView.Control.Loaded += (s, e) =>
            {
                mainView.QueryView?.TryExecuteQuery();
            };
        }
    }
}
