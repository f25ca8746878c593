/*
 * Hands the current job to the scheduler's queue through the controller after confirmation. Like
 * JobRun, it needs a current job that is enabled and not New.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Schedule;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Schedule.Commands
{
	/// <summary>
	/// 触发Job命令
	/// </summary>
	[Command(ImageName = "AddEntity", Label = "触发", ToolTip = "触发当前任务，进入调度的队列中", GroupType = CommandGroupType.About)]
	public class JobTrigger: ListAddCommand
	{
		/// <summary>
		/// 判断是否可以执行
		/// </summary>
		public override bool CanExecute(ListLogicalView view)
		{
			var job = view.Current as JobConfig;
			return job != null && job.State == State.Enable && job.PersistenceStatus != PersistenceStatus.New;
		}

		public override void Execute(ListLogicalView view)
		{
			var job = view.Current as JobConfig;
			if (!ClientRuntime.MessageService.AskQuestion("确认触发当前任务[{0}]?".L10N().FormatArgs(job.Name))) return;
			// Unlike JobRun, the call is made directly, and the list is not re-queried afterwards.
			AppRuntime.Service.Resolve<JobController>().Trigger(job);
			ClientRuntime.MessageService.ShowInstantMessage("任务[{0}]已触发调度".L10N().FormatArgs(job.Name));
		}
	}
}
