/*
 * Sets up the repair serial-number list under the repair view model's permissions, with all list
 * commands removed and only the Sn column shown, left editable.
 */
using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
	internal class EvtatroRepairSnViewModelViewConfig : WPFViewConfig<EvtatroRepairSnViewModel>
	{
		protected override void ConfigView()
		{
			// Shares the permissions of EvtatroRepairViewModel.
			View.AssignAuthorize(typeof(EvtatroRepairViewModel));
		}
		protected override void ConfigListView()
		{
			View.ClearCommands(true);
			using (View.OrderProperties())
			{
				View.Property(p => p.Sn).Show(ShowInWhere.All);
			}
		}
	}
}
