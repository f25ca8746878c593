/*
 * Keeps the parent InspectionViewModel's CurrentSn in step with whichever serial-number row is
 * current in the attached list view.
 */
using System;
using CYVIVO;
using System.Windows;

namespace CYVIVO.Wpf.MES.TaskManagement.Reports
{
	/// <summary>
	/// 序列号列表当前记录变化时，同步更新InspectionViewModel.CurrentSn。
	/// </summary>
	public class InspectionSnCurrentBehavior : ViewBehavior
	{
		protected override void OnAttach()
		{
		    var view = this.View as ListLogicalView;
            if(view == null) return;
            // Removing the handler before adding it keeps it subscribed once if OnAttach runs
            // again.
            view.CurrentChanged -= Sn_CurrentChanged;
            view.CurrentChanged += Sn_CurrentChanged;
		}

		private void Sn_CurrentChanged(object sender, System.EventArgs e)
		{
			// Nothing changes when the parent's current record is not an InspectionViewModel. If
			// the current row is not an InspectionSnViewModel, CurrentSn becomes null.
			var vm = this.View.Parent?.Current as InspectionViewModel;
			if(vm != null)
				vm.CurrentSn = (sender as ListLogicalView)?.Current as InspectionSnViewModel;
		}
	}
}
