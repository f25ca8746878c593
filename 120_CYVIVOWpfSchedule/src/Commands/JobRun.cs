/*
 * Runs the current job at once through the controller after confirmation, without placing it in
 * the schedule queue. It is available only for a current job that is enabled and already saved.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Domain;
using CYVIVO.Schedule;
using CYVIVO.Services;
using CYVIVO.Threading;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Schedule.Commands
{
	/// <summary>
	/// 运行Job命令
	/// </summary>
	[Command(ImageName = "AddEntity", Label = "运行", ToolTip = "立刻执行当前任务，不进入调度的队列中", GroupType = CommandGroupType.About)]
	public class JobRun: ListAddCommand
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
			// Execute relies on CanExecute having held, since job is dereferenced here without a
			// null check.
			if (!ClientRuntime.MessageService.AskQuestion("确认立刻执行当前任务[{0}]?".L10N().FormatArgs(job.Name))) return;
			// The run goes through AsyncHelper.InvokeSafe; the message below reports only that the
			// job has started, not how it ended.
			AsyncHelper.InvokeSafe(() =>
			{
				AppRuntime.Service.Resolve<JobController>().Run(job);
			});
			ClientRuntime.MessageService.ShowInstantMessage("任务[{0}]已开始执行".L10N().FormatArgs(job.Name));
			view.QueryView.TryExecuteQuery();
		}
	}
}
