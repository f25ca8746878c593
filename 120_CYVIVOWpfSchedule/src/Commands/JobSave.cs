/*
 * Saves the job list through the controller instead of the base save path, marks the list saved,
 * and turns grid editing back off.
 */
using CYVIVO.AutoUI;
using DevExpress.Xpf.Grid;
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Schedule;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Schedule;

namespace CYVIVO.Wpf.Schedule.Commands
{
	/// <summary>
	/// 保存Job命令
	/// </summary>
	[Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存", GroupType = CommandGroupType.Add)]
	public class JobSave: ListSaveCommand
	{
		
		public override bool CanExecute(ListLogicalView view)
		{
			return base.CanExecute(view);
		}
		protected override void DoSave(EntityList data)
		{
			AppRuntime.Service.Resolve<JobController>().Save(data as EntityList<JobConfig>);
			// Marking the list saved after the controller call clears its pending changes.
			data.MarkSaved();
			View.Control.View.AllowEditing = false;
		}

	}
}
