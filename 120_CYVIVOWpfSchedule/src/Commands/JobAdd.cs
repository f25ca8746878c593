/*
 * Lets the user pick a job from the controller's available-job list in a modal list dialog and
 * adds the chosen one to the current list. A double-click with a row selected closes the dialog
 * with result 0, and the Closed handler uses that result to decide whether to insert.
 */
using CYVIVO.AutoUI;
using CYVIVO.Common.Schdules;
using CYVIVO.Schedule;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Schedule;

namespace CYVIVO.Wpf.Schedule.Commands
{
	/// <summary>
	/// 添加Job命令
	/// </summary>
	[Command(ImageName = "AddEntity", Label = "添加", ToolTip = "添加", GroupType = CommandGroupType.Add)]
	public class JobAdd: ListAddCommand
	{
		public override void Execute(ListLogicalView view)
		{
			var jobs = AppRuntime.Service.Resolve<JobController>().FindAvailableJob("", "");

			var listView = ViewFactory.CreateListView(typeof(JobConfig), "AddJobViewGroup", view.ModuleKey);
			listView.Data = jobs;
			ClientRuntime.Workbench.ShowDialog(listView, w =>
			{
				w.Title = "选择可添加的任务".L10N();
				listView.Control.MouseDoubleClick += (o, e) =>
				{
					if (listView.Current != null)
					{
						w.Close(0);
					}
				};
				w.Closed += (o, e) =>
				{
					if (w.Result == 0 && listView.Current != null)
					{
						var p = listView.Current as JobConfig;
						// Marking it New keeps Enable, Disable, Run and Trigger from acting on it
						// until it is saved.
						p.PersistenceStatus = CYVIVO.Domain.PersistenceStatus.New;
						view.Data.Insert(0, p);
						// Editing is turned on so the new row can be filled in; JobSave turns it
						// off again.
						view.Control.View.AllowEditing = true;
					}
				};
			});
		}
	}
}
