/*
 * Releases task-management records whose release date has arrived. Each due task becomes
 * PartlyOperator if it already has operators, otherwise Release, and the whole list is then saved
 * in one call. Any exception is logged and ends the run.
 */
using CYVIVO.Common.Schdules;
using CYVIVO.Inventory.Task;
using CYVIVO.Services;
using System;
using System.Threading;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Job
{
	[Job("任务管理执行Job", typeof(JobParameter))]
	public class TaskManagementRunJob : JobBase
	{
		protected override void ExecuteJob(object param)
		{
			AddLog(string.Format("当前组织[{0}],当前身份[{1}]\r\n", AppRuntime.InvOrg, AppRuntime.IdentityId));

			var tasks = AppRuntime.Service.Resolve<TaskController>().GetTaskManagementsForJob();

			if (tasks != null && tasks.Count > 0)
			{
				try
				{
					// Captured once so every task is compared against the same instant.
					var now = DateTime.Now;
					//如果当前时间>=发布时间
					//循环发布时间点和执行数据
					tasks.ForEach(p =>
					{
						if (now >= p.ReleaseDate)
						{
							if (p.OperatorList.Count > 0)
							{
								p.State = TaskState.PartlyOperator;
							}
							else
							{
								p.State = TaskState.Release;
							}
						}
					});

					// The full list is saved, including tasks that are not yet due.
					RepositoryFactory.Save(tasks);
					AddLog("执行任务成功!".L10N());
				}
				catch (Exception ex)
				{
					AddLog("执行任务失败，错误信息:{0}".L10nFormat(ex.Message));
					return;
				}
				finally
				{
					Thread.Sleep(10);
				}
			}
			else
			{
				AddLog("未找到可执行的任务数据!".L10N());
			}
		}
	}
}
