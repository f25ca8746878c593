/*
 * Enables the selected jobs after asking the user to confirm, then re-runs the list's query. Only
 * jobs that are disabled and not New count, both for whether the command is available and for what
 * is sent to the controller.
 */
using System.Linq;
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Schedule;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Schedule.Commands
{
	/// <summary>
	/// 启用Job命令
	/// </summary>
	[Command(ImageName = "Play", Label = "启用", ToolTip = "启用选中的任务", GroupType = CommandGroupType.About)]
	public class JobEnable: ListAddCommand
	{
		/// <summary>
		/// 判断是否可以执行
		/// </summary>
		public override bool CanExecute(ListLogicalView view)
		{
			return view.SelectedEntities.OfType<JobConfig>().Any(p => p.State == State.Disable && p.PersistenceStatus != PersistenceStatus.New);
		}

		public override void Execute(ListLogicalView view)
		{
			// The same filter as CanExecute, so the count shown matches what is sent: selecting 4
			// jobs where 3 are disabled asks about 3.
			var jobs = view.SelectedEntities.OfType<JobConfig>().Where(p => p.State == State.Disable && p.PersistenceStatus != PersistenceStatus.New).ToList();
			if (!ClientRuntime.MessageService.AskQuestion("确认启用选中的[{0}]任务?".L10N().FormatArgs(jobs.Count))) return;
			AppRuntime.Service.Resolve<JobController>().Enable(jobs);
			ClientRuntime.MessageService.ShowInstantMessage("保存成功".L10N());
			// Re-querying reloads the list so the new states show.
			View.QueryView.TryExecuteQuery();
		}
	}
}
