/*
 * Reads dispatch tasks for the scheduling board and for manual work reporting, and supplies task
 * numbers, dispatch configuration and merge/associated-task records. Board queries keep only main
 * tasks that have left the Initial status and belong to the given workshop. They narrow to one
 * resource when resourceId is supplied and usually eager-load the work order. Each PlanTaskInfo
 * variant builds its result by appending normal tasks first and then merge-row child tasks,
 * sharing the same time bounds. Reporting lookups find a task and then reject it with a
 * ValidationException when it cannot be reported, checking in a fixed order: missing,
 * auto-reported, not yet dispatched, then blocked status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Common.Configs;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.MES.TaskManagement.Configs;
using CYVIVO.MES.TaskManagement.ShowBoards.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Resources.Employees;
using CYVIVO.EventMessages.Release;
using System.Threading.Tasks;
using CYVIVO.MES.TaskManagement;
using CYVIVO.LES;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech;


using WorkOrderStatus = CYVIVO.Core.WorkOrders.WorkOrderState;
using DispatchMergedState = CYVIVO.MES.TaskManagement.Dispatchs.MergedStatus;
namespace CYVIVO.MES.TaskManagement.Dispatchs
{
	/// <summary>
	/// 任务派工：派工任务对象
	/// 
	/// </summary>
	public partial class DispatchController : DomainController, IDispatch
	{
		/// <summary>
		/// Returns overdue task rows for one resource: the plan end is at or before now, the work
		/// order is neither finished nor closed, and the task is a main task that is not a merged
		/// parent and has left Initial.
		/// </summary>
		private IList<PlanTaskInfo> GetNormalTasksByResource(double workShopId, double resourceId, DateTime now)
		{
			// Each task yields one row per DispatchTaskDetail because of the inner join, so a task
			// with three details gives three rows. A task without a work order, product or detail
			// yields none.
			return Query<DispatchTask>()
				.Where(dispatchTask => dispatchTask.WorkShopId == workShopId &&
										   dispatchTask.ResourceId == resourceId &&
										   dispatchTask.PlanEndTime <= now)
				.Join<WorkOrder>((dispatchTask, wo) => dispatchTask.WorkOrderId != null &&
											dispatchTask.WorkOrderId == wo.Id &&
											wo.State != WorkOrderStatus.Finish &&
											wo.State != WorkOrderStatus.Close&&
											dispatchTask.MergedStatus != DispatchMergedState.MergedParent &&
											dispatchTask.IsMainTask &&
											dispatchTask.TaskStatus != DispatchTaskStatus.Initial)
				.Join<CYVIVO.Items.Item>((dispatchTask, product) => dispatchTask.ProductId == product.Id)
				.Join<DispatchTaskDetail>((dispatchTask, taskDetail) => dispatchTask.Id == taskDetail.DispatchTaskId)
				.Select((dispatchTask, wo, product, taskDetail) => new
				{
					DispatchTaskId = dispatchTask.Id,
					DispatchTaskNo = dispatchTask.No,
					PlanBeginTime = dispatchTask.PlanBeginTime,
					PlanEndTime = dispatchTask.PlanEndTime,
					DispatchQty = dispatchTask.DispatchQty,
					ReportQty = dispatchTask.ReportQty,
					TaskStatus = dispatchTask.TaskStatus,
					ProductName = product.Name,
					WorkOrderNo = wo.No,
					WorkOrderType = wo.Type,
					AdoId = taskDetail.AdoId,
					AdoType = taskDetail.AdoType,
					AdoGroup = taskDetail.AdoGroup
				}).ToList<PlanTaskInfo>();
		}


		/// <summary>
		/// 获取月任务
		/// </summary>
		public virtual EntityList<DispatchTask> GetDispatchTaskOfMonth(double workShopId, double? resourceId, DateTime start, DateTime end)
		{
			// A null resourceId means every resource in the workshop; otherwise both the workshop
			// and the resource must match.
			if (resourceId != null)
			{
				// Overlap test against the window: a task beginning exactly at end is excluded,
				// while one ending exactly at start is included. For a window of day 1 00:00 to
				// day 31 00:00, a task running day 30 to day 33 is kept.
				return Query<DispatchTask>().Where(p => p.TaskStatus != DispatchTaskStatus.Initial && p.IsMainTask &&
					p.WorkShopId == workShopId && p.ResourceId == resourceId &&
					p.PlanBeginTime < end && p.PlanEndTime >= start).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
			}

			// Same overlap and status filter without the resource condition, so all resources of
			// the workshop are returned.
			return Query<DispatchTask>().Where(p => p.TaskStatus != DispatchTaskStatus.Initial && p.IsMainTask &&
				p.WorkShopId == workShopId && p.PlanBeginTime < end && p.PlanEndTime >= start)
				.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
		}

		/// <summary>
		/// 获取月任务
		/// </summary>
		public virtual List<PlanTaskInfo> GetMonthlyTaskInfos(double workShopId, double? resourceId, DateTime startDate, DateTime endDate)
		{
			// The result holds normal task rows first and merge-row child rows after them, both
			// limited to the same startDate to endDate window.
			List<PlanTaskInfo> monthlyTaskInfos    = new List<PlanTaskInfo>();
			IList<PlanTaskInfo> normalTask         = null;
			IList<PlanTaskInfo> mergeRowChildTasks = null;
			// The resource-specific and workshop-wide helpers are chosen by whether resourceId has
			// a value. Each branch must assign a list, because Count is read on the next step.
			if (resourceId != null)
				normalTask = GetNormalTasksByResource(workShopId, resourceId.Value, startDate, endDate);
			else
				normalTask = GetNormalTasks(workShopId, startDate, endDate);

			// Both lists are expected to be non-null; an empty list just adds nothing.
			if (normalTask.Count > 0) monthlyTaskInfos.AddRange(normalTask);
			if (resourceId != null)
				mergeRowChildTasks = GetMergeRowTasksByResource(workShopId, resourceId.Value, startDate, endDate);
			else
				mergeRowChildTasks = GetMergeRowTasks(workShopId, startDate, endDate);

			// Merge-row child tasks are appended after the normal rows, so callers see them in
			// that order.
			if (mergeRowChildTasks.Any()) monthlyTaskInfos.AddRange(mergeRowChildTasks);

			return monthlyTaskInfos;
		}

		/// <summary>
		/// 查询选中时间之前未完成的任务
		/// </summary>
		public virtual EntityList<DispatchTask> GetAbnormalTasks(double workShopId, double? resourceId)
		{
			// The cutoff is the database time, not the application clock, so every client sees the
			// same overdue boundary.
			var now = RepositoryFactory.Find<DispatchTask>().GetDbTime();
			if (resourceId != null)
			{
				return Query<DispatchTask>().Where(p => p.TaskStatus != DispatchTaskStatus.Initial && p.IsMainTask &&
						p.WorkShopId == workShopId && p.ResourceId == resourceId && p.PlanEndTime <= now)
					.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
			}

			return Query<DispatchTask>().Where(p => p.TaskStatus != DispatchTaskStatus.Initial && p.IsMainTask &&
					p.WorkShopId == workShopId && p.PlanEndTime <= now)
				.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
		}


		/// <summary>
		/// PlanTaskInfo form of the overdue query: it combines normal tasks and merge-row child
		/// tasks whose plan end is at or before the database time.
		/// </summary>
		public virtual List<PlanTaskInfo> GetAbnormalTasks1(double workShopId, double? resourceId)
		{
			List<PlanTaskInfo> abnormalTaskInfos   = new List<PlanTaskInfo>();
			IList<PlanTaskInfo> normalTask         = null;
			IList<PlanTaskInfo> mergeRowChildTasks = null;
			// The same database timestamp is passed to both the normal and the merge-row helpers,
			// so the two lists share one cutoff.
			var now = RepositoryFactory.Find<DispatchTask>().GetDbTime();
			if (resourceId != null)
				normalTask = GetNormalTasksByResource(workShopId, resourceId.Value, now);
			else
				normalTask = GetNormalTasks(workShopId, now);

			if (normalTask.Count > 0) abnormalTaskInfos.AddRange(normalTask);
			if (resourceId != null)
				mergeRowChildTasks = GetMergeRowTasksByResource(workShopId, resourceId.Value, now);
			else
				mergeRowChildTasks = GetMergeRowTasks(workShopId, now);

			if (mergeRowChildTasks.Any()) abnormalTaskInfos.AddRange(mergeRowChildTasks);

			return abnormalTaskInfos;
		}

		/// <summary>
		/// 获取当前选中时间当天的任务
		/// </summary>
		public virtual EntityList<DispatchTask> GetDayProduceTasks(double workShopId, double? resourceId)
		{
			// The day window is built from the database date. A database time of 14:30 gives
			// 00:00:00 through 23:59:59 of that day.
			var now    = RepositoryFactory.Find<DispatchTask>().GetDbTime();
			var sToday = new DateTime(now.Year, now.Month, now.Day);
			var eToday = sToday.AddDays(1).AddSeconds(-1);
			if (resourceId != null)
			{
				// A task is kept if it is overdue and not finished, or if its plan overlaps today.
				// The overdue check uses DateTime.Now from the application's clock, while the day
				// window comes from the database time.
				return Query<DispatchTask>().Where(p => p.TaskStatus != DispatchTaskStatus.Initial && p.IsMainTask &&
						p.WorkShopId == workShopId && p.ResourceId == resourceId &&
						((p.PlanEndTime < DateTime.Now && p.TaskStatus != DispatchTaskStatus.Finished) ||
							(p.PlanBeginTime <= eToday && p.PlanEndTime >= sToday)))
					.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
			}

			// Workshop-wide version of the same two-part condition: overdue and unfinished, or
			// overlapping today.
			return Query<DispatchTask>().Where(p => p.TaskStatus != DispatchTaskStatus.Initial && p.IsMainTask &&
					p.WorkShopId == workShopId &&
					((p.PlanEndTime < DateTime.Now && p.TaskStatus != DispatchTaskStatus.Finished) ||
						(p.PlanBeginTime <= eToday && p.PlanEndTime >= sToday)))
				.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWith(DispatchTask.WorkOrderProperty));
		}

		/// <summary>
		/// 获取当前选中时间当天的任务
		/// </summary>
		public virtual List<PlanTaskInfo> GetDayProduceTaskInfos(double workShopId, double? resourceId)
		{
			// PlanTaskInfo form of the day query: normal rows, then merge-row child rows, for the
			// current database day.
			List<PlanTaskInfo> dayTaskInfos        = new List<PlanTaskInfo>();
			IList<PlanTaskInfo> normalTask         = null;
			IList<PlanTaskInfo> mergeRowChildTasks = null;
			var now    = RepositoryFactory.Find<DispatchTask>().GetDbTime();
			var sToday = new DateTime(now.Year, now.Month, now.Day);
			// The end bound is one second before the next midnight, so comparisons against it
			// include times up to 23:59:59 of today.
			var eToday = sToday.AddDays(1).AddSeconds(-1);
			if (resourceId != null)
				normalTask = GetNormalTasksByResource(workShopId, resourceId.Value, now, sToday, eToday);
			else
				normalTask = GetNormalTasks(workShopId, now, sToday, eToday);

			if (normalTask.Count > 0)
			{
				dayTaskInfos.AddRange(normalTask);
			}

			if (resourceId != null)
			{
				mergeRowChildTasks = GetMergeRowTasksByResource(workShopId, resourceId.Value, now, sToday, eToday);
			}
			else
			{
				mergeRowChildTasks = GetMergeRowTasks(workShopId, now, sToday, eToday);
			}

			if (mergeRowChildTasks.Any())
			{
				dayTaskInfos.AddRange(mergeRowChildTasks);
			}

			return dayTaskInfos;
		}

		/// <summary>
		/// 获取工艺路线装配BOM清单
		/// </summary>
		public virtual EntityList<TaskProcessBom> GetTaskProcessBomList(List<double> dispatchTaskIds)
		{
			// Returns process BOM rows for every given dispatch task id. An empty id list gives an
			// empty result.
			return Query<TaskProcessBom>().Where(p => dispatchTaskIds.Contains(p.DispatchTaskId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
		}

		/// <summary>
		/// 获取和生成任务单号
		/// </summary>
		public virtual string GetTaskNo(DispatchTaskConfigValue config)
		{
			// Without a config there is no rule to number from, so an empty string is returned
			// instead of throwing.
			if (config == null) return string.Empty;

			var serialManager = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>();
			// Requests a segment of one number from the configured rule. NumberRuleId must be set,
			// since reading .Value on a null Nullable throws InvalidOperationException.
			return serialManager.GenerateSegment(config.NumberRuleId.Value, 1).FirstOrDefault();
		}

		/// <summary>
		/// 批量生成任务单号
		/// </summary>
		public virtual List<string> GetTaskNo(DispatchTaskConfigValue config,int qty)
		{
			// Batch form: a null config yields an empty list. Otherwise qty numbers are generated
			// from the rule in one call.
			if (config == null) return new List<string>();

			var serialManager = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>();
			return serialManager.GenerateSegment(config.NumberRuleId.Value, qty).ToList();
		}

		/// <summary>
		///  获取任务派工编码规则
		/// </summary>
		public virtual DispatchTaskConfigValue GetDispatchTaskConfig()
		{
			// Returns the configuration as stored, possibly with no number rule. Use
			// GetDispatchTaskConfigValue when a rule is required.
			return ConfigService.GetConfig(new DispatchTaskConfig());
		}

		/// <summary>
		/// 获取派工单号
		/// </summary>
		/// <returns></returns>
		public virtual string GetDispatchTaskNo()
		{
			// Goes through the validating getter, so a missing configuration or rule surfaces as a
			// ValidationException rather than a null dereference.
			var config = GetDispatchTaskConfigValue();

			var serialManager = AppRuntime.Service.Resolve<CYVIVO.Common.NumberRules.NumberRuleController>();
			return serialManager.GenerateSegment(config.NumberRule.Id, 1).FirstOrDefault();
		}

		/// <summary>
		///  获取任务派工编码规则
		/// </summary>
		public virtual DispatchTaskConfigValue GetDispatchTaskConfigValue()
		{
			// Throws unless both the configuration and its NumberRule exist, so any returned value
			// always has a rule.
			var config = ConfigService.GetConfig(new DispatchTaskConfig());
			if (config == null || config.NumberRule == null)
			{
				throw new ValidationException("未找到派工任务编码配置规则，请检查规则配置".L10N());
			}
			return config;
		}

		/// <summary>
		///  获取派工配置
		/// </summary>
		public virtual DispatchConfigValue GetDispatchConfig()
		{
			// Reads the dispatch configuration scoped to the DispatchTask type.
			return ConfigService.GetConfig(new DispatchConfig(), typeof(DispatchTask));
		}

		/// <summary>
		/// 删除工单重新生成派工任务后，之前的派工单失效 
		/// </summary>
		/// <param name="woId"></param>
		public virtual void DeleteCancelDispatchTasks(double woId)
		{
			// All dispatch tasks of the work order are marked Removed and then saved together, so
			// they are deleted in a single save call.
			var oldDispatchTasks = GetDispatchTasks(woId);
			oldDispatchTasks.ForEach(p => p.PersistenceStatus = PersistenceStatus.Removed);
			RepositoryFactory.Save(oldDispatchTasks);
		}

		/// <summary>
		/// 通过二维码获取派工任务
		/// </summary>
		/// <param name="barcode">任务单号二维码</param>
		/// <param name="reportEmployee">报工员工</param>
		/// <returns>派工任务</returns>
		public virtual DispatchTask GetDispatchTaskByBarcode(string barcode, CYVIVO.Resources.Employees.Employee reportEmployee)
		{
			// Task numbers are matched exactly, and the first match is used.
			var dispatchTask = GetDispatchTasksByExpression(p => p.No == barcode).FirstOrDefault();

			if (dispatchTask == null) throw new ValidationException("任务单号【{0}】不存在".L10nFormat(barcode));
			// Checks run in this order, so an auto-reported task is rejected before its status is
			// examined. Initial and Open both count as not yet dispatched.
			if (dispatchTask.ReportMode == ReportMode.Auto) throw new ValidationException("任务单【{0}】报工方式为自动，不允许手动报工".L10nFormat(barcode));
			if (dispatchTask.TaskStatus == DispatchTaskStatus.Initial || dispatchTask.TaskStatus == DispatchTaskStatus.Open) throw new ValidationException("任务单号【{0}】未派工".L10nFormat(barcode));
			// Unlike the work-order lookups, this barcode path also refuses Finished tasks.
			if (dispatchTask.TaskStatus == DispatchTaskStatus.Close || dispatchTask.TaskStatus == DispatchTaskStatus.Hold || dispatchTask.TaskStatus == DispatchTaskStatus.Finished) throw new ValidationException("任务单【{0}】状态为【{1}】，不允许报工".L10nFormat(barcode, dispatchTask.TaskStatus.ToLabel()));


			// reportEmployee must be non-null because its Id is read. Permission is checked
			// against the manual-mode tasks linked to that employee for the product's retrospect
			// type and the task's process; a missing process id is passed as 0.
			var batchRule = AppRuntime.Service.Resolve<ItemController>().GetBatchRule(dispatchTask.ProductId);
			var ref1      = GetEmployeeRefDispatchTasks(reportEmployee.Id, batchRule.RetrospectType, dispatchTask.ProcessId.GetValueOrDefault(), ReportMode.Manual).Select(p => p.Id).ToList();
			// A task that passed every status check is still rejected if it is not among the
			// employee's permitted tasks.
			if (!ref1.Contains(dispatchTask.Id)) throw new ValidationException("员工【{0}】没有任务单【{1}】的报工权限".L10nFormat(reportEmployee.Code, dispatchTask.No));
			return dispatchTask;
		}

		/// <summary>
		/// 通过工单号和工艺获取派发中的派工任务
		/// </summary>
		/// <param name="workOrderNo">工单号</param>
		/// <param name="processId">工艺Id</param>
		/// <param name="reportEmployee">报工人员</param>
		/// <param name="isWOSecurity">true表示限制只能查询已发布工单的派工单，默认false</param>
		/// <param name="loadOptions">Relationship load option</param>
		/// <returns>派工任务</returns>
		public virtual DispatchTask GetDispatchTaskByWorkOrderNo(string workOrderNo, double? processId, CYVIVO.Resources.Employees.Employee reportEmployee, bool isWOSecurity = false, EagerLoadOptions loadOptions = null)
		{
			// Matches by substring on AssociatedWorkOrder, so a task whose associated text
			// contains the given number is found. With isWOSecurity true, only tasks of released
			// work orders are considered.
			var dispatchTask = Query<DispatchTask>()
				.WhereIf(isWOSecurity, t => t.WorkOrder.State == WorkOrderStatus.Release)
				.Where(p => p.AssociatedWorkOrder.Contains(workOrderNo) &&
					p.ProcessId == processId).FirstOrDefault(loadOptions);

			// reportEmployee and loadOptions are not used by these checks. Finished tasks pass
			// here, unlike the barcode lookup.
			if (dispatchTask == null) throw new ValidationException("工单号:【{0}】未找到任务单号".L10nFormat(workOrderNo));
			if (dispatchTask.ReportMode == ReportMode.Auto) throw new ValidationException("任务单【{0}】报工方式为自动，不允许手动报工".L10nFormat(dispatchTask.No));
			if (dispatchTask.TaskStatus == DispatchTaskStatus.Initial || dispatchTask.TaskStatus == DispatchTaskStatus.Open) throw new ValidationException("任务单号【{0}】未派工".L10nFormat(dispatchTask.No));
			if (dispatchTask.TaskStatus == DispatchTaskStatus.Close || dispatchTask.TaskStatus == DispatchTaskStatus.Hold) throw new ValidationException("任务单【{0}】状态为【{1}】，不允许报工".L10nFormat(dispatchTask.No, dispatchTask.TaskStatus.ToLabel()));

			return dispatchTask;
		}

		/// <summary>
		/// 通过工单Id和工艺获取派发中的派工任务
		/// </summary>
		/// <param name="workOrderId">工单Id</param>
		/// <param name="processId">工艺Id</param>
		/// <param name="reportEmployee">报工人员</param>
		/// <param name="isWOSecurity">true表示限制只能查询已发布工单的派工单，默认false</param>
		/// <returns>派工任务</returns>
		public virtual DispatchTask GetDispatchTaskByWorkOrderId(double workOrderId, double? processId, CYVIVO.Resources.Employees.Employee reportEmployee, bool isWOSecurity = false)
		{
			// Exact work-order id and process match. The same status rules as the
			// work-order-number lookup apply, and reportEmployee is not read.
			var dispatchTask = Query<DispatchTask>().WhereIf(isWOSecurity, t => t.WorkOrder.State == WorkOrderStatus.Release).Where(p => p.WorkOrderId == workOrderId && p.ProcessId == processId).FirstOrDefault();
			if (dispatchTask == null) throw new ValidationException("未找到任务单号");
			if (dispatchTask.ReportMode == ReportMode.Auto) throw new ValidationException("任务单【{0}】报工方式为自动，不允许手动报工".L10nFormat(dispatchTask.No));
			if (dispatchTask.TaskStatus == DispatchTaskStatus.Initial || dispatchTask.TaskStatus == DispatchTaskStatus.Open) throw new ValidationException("任务单号【{0}】未派工".L10nFormat(dispatchTask.No));
			if (dispatchTask.TaskStatus == DispatchTaskStatus.Close || dispatchTask.TaskStatus == DispatchTaskStatus.Hold) throw new ValidationException("任务单【{0}】状态为【{1}】，不允许报工".L10nFormat(dispatchTask.No, dispatchTask.TaskStatus.ToLabel()));

			return dispatchTask;
		}

		/// <summary>
		///  获取派工任务单允许报工数量
		/// </summary>
		public virtual decimal GetDispatchTaskCanReportQty(string workOrderNo, double? processId)
		{
			// Reuses the validating lookup, so a task that is missing, auto-reported,
			// undispatched, closed or on hold throws before any quantity is computed.
			var dispatch = GetDispatchTaskByWorkOrderNo(workOrderNo, processId, null);

			// The previous step is the task of the same work order with the highest Seq below this
			// one.
			var lastNormalDispatch = Query<DispatchTask>().Where(p => p.Seq < dispatch.Seq && p.WorkOrderId == dispatch.WorkOrderId).OrderByDescending(p => p.Seq).FirstOrDefault();
			// With no previous step the limit is the task's own remaining quantity: DispatchQty
			// 100 minus ReportQty 30 gives 70. Otherwise the previous step's ReportQty caps it:
			// previous 80 minus this 30 gives 50.
			if (lastNormalDispatch == null) return dispatch.DispatchQty - dispatch.ReportQty;
			return lastNormalDispatch.ReportQty - dispatch.ReportQty;
		}

		/// <summary>
		/// 校验工单的入库数是否超过了最后一道工序派工单的累计报工合格数
		///  ErpSuccessQty代表累计报工数
		/// </summary>
		public virtual bool ValidateWOInstorageQty(double woId, decimal qty)
		{
			// Throws for an unknown work order, and also for a work order with no dispatch tasks.
			var wo = RF.GetById<WorkOrder>(woId);
			if (wo == null) throw new ValidationException("工单Id{0}不存在".L10nFormat(woId));

			var lastDispatchTask = Query<DispatchTask>().Where(p => p.WorkOrderId == woId).OrderByDescending(p => p.Seq).FirstOrDefault();
			if (lastDispatchTask == null) throw new ValidationException("工单{0}不存在任务单".L10nFormat(wo.No));

			// Never returns false: either true or an exception. With ErpSuccessQty 100 and
			// InStorageQty 60, qty 30 gives 90 and passes, while qty 50 gives 110 and throws.
			if (lastDispatchTask.ErpSuccessQty >= wo.InStorageQty + qty) return true;
			throw new ValidationException("累计入库数大于最后一道工序ERP报工数，不允许入库，请先手动报工".L10N());
		}

		/// <summary>
		/// 获取下一个在制派工任务
		/// 排除派工单跳过预约中查询
		/// </summary>
		/// <param name="task"></param>
		/// <returns></returns>
		public virtual DispatchTask GetNextDispatchTask(DispatchTask task)
		{
			// Returns the task of the same work order with the smallest Seq above the given one,
			// or null for the last step.
			return Query<DispatchTask>().Where(p => p.Seq > task.Seq && p.WorkOrderId == task.WorkOrderId).OrderBy(p => p.Seq)
				.FirstOrDefault();
		}

		/// <summary>
		/// 获取平排工序任务
		/// </summary>
		/// <returns></returns>
		public virtual EntityList<DispatchTask> GetParallelDispatchTaskList(DispatchTask task)
		{
			// Returns the other tasks of the same work order whose process is flagged parallel.
			// The given task itself is excluded by Id.
			return Query<DispatchTask>().LeftJoin<Process>((a, b) => a.ProcessId == b.Id).
							   Where<Process>((a, b) => a.WorkOrderId == task.WorkOrderId && a.Id != task.Id && b.IsParallel).ToList();
		}

		/// <summary>
		/// 获取派工任务累积报工数
		/// </summary>
		/// <param name="workOrderNo"></param>
		/// <param name="processId"></param>
		/// <returns></returns>
		public virtual decimal GetDispatchTaskReportQtyByWorkOrderNo(string workOrderNo, double processId)
		{
			// Returns 0 when no task matches, so callers cannot tell "no task" from "nothing
			// reported". The work-order number is matched by substring.
			var dispatch = Query<DispatchTask>().Where(p => p.AssociatedWorkOrder.Contains(workOrderNo) && p.ProcessId == processId).FirstOrDefault();
			if (dispatch == null) return 0;
			return dispatch.ReportQty;
		}


		#region 拼单

		/// <summary>
		/// 通过任务获取合并记录表
		/// </summary>
		/// <param name="taskId">实报作业单Id</param>
		/// <returns></returns>
		private MergeTaskRecord GetMergeTaskRecord(double taskId)
		{
			// Assumes at most one record per task; if several exist, the first one returned is
			// used.
			return Query<MergeTaskRecord>().Where(p => p.TaskId == taskId).FirstOrDefault();
		}

		/// <summary>
		/// 工单计划是否已合并
		/// </summary>
		/// <param name="workOrder"></param>
		/// <returns>True:已合并,False:未合并</returns>
		public virtual bool IsWorkOrderTaskMerge(string workOrder)
		{
			// Any record whose MergeWorkOrder text contains the given number counts as merged.
			return Query<MergeTaskRecord>().Where(p => p.MergeWorkOrder.Contains($"{workOrder}")).Count() > 0;
		}

		/// <summary>
		/// 根据任务Id删除合并记录表
		/// </summary>
		/// <param name="taskId"></param>
		private void DeleteTaskMergeRecord(double taskId)
		{
			// Nothing to do when the task has no record; otherwise the record is marked Removed
			// and saved.
			var mergeTaskRecord = GetMergeTaskRecord(taskId);
			if (mergeTaskRecord == null) return;
			mergeTaskRecord.PersistenceStatus = PersistenceStatus.Removed;
			RepositoryFactory.Save(mergeTaskRecord);
		}

		/// <summary>
		/// 实报业务工单保存合并工单数据
		/// </summary>
		/// <param name="workOrderId"></param>
		/// <param name="taskId"></param>
		/// <param name="mergeWorkOrder"></param>
		/// <returns></returns>
		private void AddMergeTaskRecord(double workOrderId, double taskId, string mergeWorkOrder)
		{
			// Upsert keyed by task id: a new record is created if none exists, otherwise the work
			// order and merged-order text are overwritten and saved.
			var mergeTaskRecord = GetMergeTaskRecord(taskId);
			if (mergeTaskRecord == null)
			{
				RepositoryFactory.Save(new MergeTaskRecord
				{
					WorkOrderId    = workOrderId,
					TaskId         = taskId,
					MergeWorkOrder = mergeWorkOrder,
				});
			}
			else
			{
				mergeTaskRecord.WorkOrderId    = workOrderId;
				mergeTaskRecord.MergeWorkOrder = mergeWorkOrder;
				RepositoryFactory.Save(mergeTaskRecord);
			}
		}
		#endregion End 拼单
		#region 关联任务

		/// <summary>
		/// 获取关联任务
		/// </summary>
		/// <returns></returns>
		public virtual EntityList<AssociatedTask> GetAssociatedTasks (System.Linq.Expressions.Expression<Func<AssociatedTask, bool>> exp)
		{
			// The query is materialised with view properties loaded.
			var query = Query<AssociatedTask>();
			if (exp != null)
			{
				query.Where(exp);
			}
			return query.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
		}
		/// <summary>
		/// 获取拼做子单对应的关联任务
		/// </summary>
		/// <returns></returns>
		public virtual EntityList<AssociatedTask> GetMergeChildDispatchTask(double dispatchTaskId)
		{

			// Returns associated-task rows under the given parent whose TaskId points at a
			// dispatch task in the MergedChild state.
			return Query<AssociatedTask>()
				.Join<DispatchTask>((a, d) => a.TaskId == d.Id && d.MergedStatus == DispatchMergedState.MergedChild)
				.Where(p => p.DispatchTaskId == dispatchTaskId)
				.ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
		}


		/// <summary>
		/// 获取关联任务子任务(拼单子单)
		/// </summary>
		/// <param name="dispatchTaskId">派工任务ID</param>
		/// <returns></returns>
		public virtual EntityList<DispatchTask> GetChildDispatchTaskNew(double dispatchTaskId)
		{

			// Selects dispatch tasks linked as merged children of the given parent. Only the four
			// projected fields are loaded onto each returned entity.
			return Query<DispatchTask>()
				.Join<AssociatedTask>((a, b) => a.Id == b.TaskId && b.MergedStatus == DispatchMergedState.MergedChild)
				.Where<AssociatedTask>((a, b) => b.DispatchTaskId == dispatchTaskId)
				.Select(t => new
				{
					Dispatch_Qty = t.DispatchQty,
					Report_Qty   = t.ReportQty,
					Id           = t.Id,
					WorkOrder_Id = t.WorkOrderId
				})
				.ToList();
		}

		/// <summary>
		/// 获取任务工艺装配清单
		/// </summary>
		public virtual EntityList<AssociatedTask> GetAssociatedTaskList(List<double> dispatchTaskIds)
		{
			// Returns associated tasks for every given dispatch task id, with view properties
			// loaded. An empty id list gives an empty result.
			return Query<AssociatedTask>().Where(p => dispatchTaskIds.Contains(p.DispatchTaskId)).ToList(eagerLoadOptions: new EagerLoadOptions().LoadWithViewProperty());
		}
		#endregion End 关联任务
	}
}
