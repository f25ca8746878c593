/*
 * Keeps the parent InspectionViewModel's CurrentSn in step with the SN list view's current item.
 * Each CurrentChanged copies the item to the parent, or null when it is not an
 * InspectionSnViewModel.
 */
using System;
using CYVIVO.Wpf.Util;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
    /// <summary>
    /// 检测SN页签当前项与检测视图CurrentSn同步
    /// </summary>
    public class InspectionSnCurrentBehavior : ViewBehavior
    {
        protected override void OnAttach()
        {
            var snView = View as ListLogicalView;
            if (snView == null) return;

            // 先解绑确保只订阅一次，防止重复激活导致事件被多次订阅
            snView.CurrentChanged -= Sn_CurrentChanged;
            snView.CurrentChanged += Sn_CurrentChanged;
        }

        private void Sn_CurrentChanged(object sender, EventArgs e)
        {
            // Changes are ignored when the parent's current item is not an InspectionViewModel.
            var viewModel = View.Parent?.Current as InspectionViewModel;
            if (viewModel != null)
                viewModel.CurrentSn = (sender as ListLogicalView)?.Current as InspectionSnViewModel;
        }
    }
}
