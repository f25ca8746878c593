/*
 * Configures the repair task list under the repair view model's permissions and with no commands.
 * An editable IsSelect column comes first, followed by read-only columns for the index, the
 * process name and the process step name.
 */
using CYVIVO.MES.TaskManagement.Repairs.ViewModels;
using CYVIVO.Services;
using System;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.WIP.Repairs
{
	internal class EvtatroRepairTaskViewModelViewConfig : WPFViewConfig<EvtatroRepairTaskViewModel>
	{
		protected override void ConfigView()
		{
			View.AssignAuthorize(typeof(EvtatroRepairViewModel));
		}
		protected override void ConfigListView()
		{
			View.ClearCommands(true);
			using (View.OrderProperties())
			{
				View.Property(p => p.IsSelect).Show(ShowInWhere.All);
				View.Property(p => p.Index).Readonly().Show(ShowInWhere.All);
				View.Property(p => p.Process.Name).HasLabel("工序").Readonly().Show(ShowInWhere.All);
				View.Property(p => p.ProcessStep.Name).HasLabel("工步").Readonly().Show(ShowInWhere.All);
			}
		}
	}
}
