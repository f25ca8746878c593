/*
 * Reads a workflow instance's processing history and turns it into a timeline for display. Stored
 * records are loaded by task or by instance and copied into FlowProcessActivityViewModel rows
 * marked done. Rows for open tasks are then appended marked not done, so finished steps come
 * before pending ones in both activity methods. Save writes a single record through the repository
 * factory.
 */
using Newtonsoft.Json.Linq;
using System.Linq;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
	using CYVIVO.Common;
	using CYVIVO.Domain;
	using CYVIVO.ObjectModel;
	using CYVIVO.Domain.Validation;
	public class FlowProcessRecordController : DomainController
	{
		/// <summary>
		/// 检索流程处理记录
		/// </summary>
		public virtual EntityList<FlowProcessRecord> GetFlowProcessRecordsByTaskId(double taskId)
		{
			// Joins through the task only to find its instance, so the result holds every record
			// of that instance, not just those written by this task. An unknown taskId gives an
			// empty list.
			return Query<FlowProcessRecord>()
				.Join<FlowTask>((rec, task) => rec.FlowInstanceId == task.FlowInstanceId && task.Id == taskId)
				.OrderBy(p => p.CreateDate)
				.ToList();
		}

		/// <summary>
		/// 检索流程处理记录
		/// </summary>
		public virtual EntityList<FlowProcessRecord> GetFlowProcessRecordsByInstanceId(double instanceId)
		{
			return Query<FlowProcessRecord>().Where(c=>c.FlowInstanceId==instanceId)
				.OrderBy(p => p.CreateDate)
				.OrderBy(p => p.Id)
				.ToList();
		}

		public virtual EntityList<FlowProcessActivityViewModel> GetFlowProcessActivitiesByInstance(double instanceId)
		{
			var activityList = new EntityList<FlowProcessActivityViewModel>();
			foreach (var record in GetFlowProcessRecordsByInstanceId(instanceId))
			{
				// Example: an instance with two records and one Doing task yields three rows. The
				// two records come first, in the query's date order, with IsDone true; the task
				// comes last with IsDone false and no message, date or record id.
				activityList.Add(new FlowProcessActivityViewModel
				{
					FlowProcessRecordId = record.Id,
					ActivityName = record.ActivityName,
					ActivityId = record.ActivityId,
					Message = record.Message,
					Processors = record.Processors,
					CreateDate = record.CreateDate,
					IsDone = true,
				});
			}

			var tasks = Query<FlowTask>()
				.Where(c => c.FlowInstanceId == instanceId && (c.WorkFlowHandleStatus == WorkFlowHandleStatus.Todo || c.WorkFlowHandleStatus == WorkFlowHandleStatus.Doing))
				.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());

			if (tasks.IsNotEmpty())
			{
				tasks.ForEach(task =>
				{
					activityList.Add(new FlowProcessActivityViewModel
					{
						ActivityId = task.ActivityId,
						ActivityName = task.ActivityTypeName,
						Processors = task.Handler.Name,
						IsDone = false,
					});
				});
			}

			return activityList;
		}

		public virtual EntityList<FlowProcessActivityViewModel> GetFlowProcessActivities(double taskId)
		{
			var activityList = new EntityList<FlowProcessActivityViewModel>();
			foreach (var record in GetFlowProcessRecordsByTaskId(taskId))
            {
				activityList.Add(new FlowProcessActivityViewModel
				{
					FlowProcessRecordId = record.Id,
					ActivityName = record.ActivityName,
					ActivityId = record.ActivityId,
					Message = record.Message,
					Processors = record.Processors,
					CreateDate = record.CreateDate,
					IsDone = true,
				});
            }

			// The history is built before this lookup, so a missing task throws only after the
			// record query has run.
			var task = RF.GetById<FlowTask>(taskId);
			if (task == null)
				throw new ValidationException("处理任务不能为空".L10N());

			// Unlike the per-instance method, any status other than Done counts as open. Only this
			// task is appended, not other open tasks of the same instance.
			if (task.WorkFlowHandleStatus != WorkFlowHandleStatus.Done)
			{
				activityList.Add(new FlowProcessActivityViewModel
				{
					ActivityId = task.ActivityId,
					ActivityName = task.ActivityTypeName,
					Processors = task.Handler.Name,
					IsDone = false,
				});
			}

			return activityList;
		}

		public virtual void Save(FlowProcessRecord flowProcessRecord)
		{
			// Hands persisting straight to the repository, with no checks made in this method.
			RepositoryFactory.Save(flowProcessRecord);
		}
	}
}
