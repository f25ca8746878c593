/*
 * Builds and runs queries over workflow tasks joined to their flow instances, definitions and
 * starters, and can cancel the open tasks of an instance in bulk. There are two query paths. On
 * the API model path, GetWorkflowTasksCount and GetWorkflowTasks share the filter built by
 * CreateQuery, so the total and the pages agree. QueryFlowTasks serves FlowTaskCriteria.Fetch: it
 * limits results to tasks handled by the current identity, applies a default ordering, then fills
 * CurrentHandleNames for active tasks with one extra query. The remaining methods look tasks up by
 * instance, activity, handler or id, or mark an instance's open tasks as canceled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.WorkFlow.Base.FlowInstances.ApiModels;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.Services;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
	/// <summary>
	/// 工作流任务
	/// </summary>
	public class FlowTaskController : DomainController
	{
        #region 工作流任务查询
        /// <summary>
        /// 获取工作流任务总记录数
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual int GetWorkflowTasksCount(FlowTaskApiCriteriaModel criteria) {
            // Uses the same filter as GetWorkflowTasks, so a page count derived from this total
            // lines up with the pages returned there.
            IEntityQueryer<FlowTask> q = CreateQuery(criteria);
            return q.Count();
        }

        /// <summary>
        /// 获取工作流任务
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual List<FlowTask> GetWorkflowTasks(FlowTaskApiCriteriaPageModel criteria){
            IEntityQueryer<FlowTask> q = CreateQuery(criteria);

            // Paging applies only when both PageNumber and PageSize are given; otherwise
            // pagingInfo stays null and the whole filtered set is loaded.
            PagingInfo pagingInfo = null;
            if(criteria.PageNumber.HasValue){
                if(criteria.PageSize.HasValue){
                    pagingInfo =  new PagingInfo{ PageNumber = criteria.PageNumber.Value, PageSize = criteria.PageSize.Value};
                }
            }

            // LoadWithViewProperty eager-loads view properties, and the entity list is then copied
            // into a plain List.
            return q.ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty()).ToList();
        }

        private IEntityQueryer<FlowTask> CreateQuery(FlowTaskApiCriteriaModel criteria){
            // Every criterion is optional; each filter below narrows the same queryer, so the
            // conditions combine with AND.
            IEntityQueryer<FlowTask> q = Query<FlowTask>();

            if (criteria.HandlerId.HasValue)
            {
                q.Where(p=>p.HandlerId == criteria.HandlerId);
            }

            if (criteria.WorkFlowHandleStatusList.IsNotEmpty())
            {              
                // A one-element status list is matched with plain equality instead of a Contains
                // over the list.
                if (criteria.WorkFlowHandleStatusList.Count == 1)
                {
                    q.Where(p => p.WorkFlowHandleStatus == criteria.WorkFlowHandleStatusList[0]);
                }
                else
                {
                    q.Where(p => criteria.WorkFlowHandleStatusList.Contains(p.WorkFlowHandleStatus));
                }
            }

            //提交人名
            q.Join<FlowInstance>((t, i) => t.FlowInstanceId == i.Id);
            // The FlowInstance join above is always added; the Employee join on the starter is
            // added only when a starter name is given, and then it also drops tasks whose starter
            // does not match.
            if (criteria.StarterName.IsNotEmpty()){
                q.Join<FlowInstance, Employee>((i, e) => i.StarterId == e.Id && e.Name.Contains("%" + criteria.StarterName + "%"));
            }
            // FromTime and ToTime are inclusive bounds on the task's CreateDate, and either may be
            // given alone.
            if (criteria.FromTime.HasValue){
                q.Where(p => p.CreateDate >= criteria.FromTime);
            }
            if (criteria.ToTime.HasValue){
                q.Where(p => p.CreateDate <= criteria.ToTime);
            }

            // FlowDefinition is joined once, and only when category or keyword filtering needs its
            // columns.
            if (criteria.CategoryNameList.IsNotEmpty() || criteria.Keyword.IsNotEmpty()){
                q.Join<FlowInstance, FlowDefinition>((i, d) => i.FlowDefinitionId == d.Id);
                if(criteria.CategoryNameList.IsNotEmpty()){
                    q.Where<FlowInstance, FlowDefinition>((t,i,d) => criteria.CategoryNameList.Contains(d.CategoryName));
                }

                if (criteria.Keyword.IsNotEmpty())
                {
                    // A task matches if the keyword occurs in any one of: instance remark,
                    // definition name, task activity type name, instance code or instance source.
                    string keywordCondition = "%" + criteria.Keyword + "%";
                    q.Where<FlowInstance, FlowDefinition>((t, i, d) =>
                        i.Remark.Contains(keywordCondition) ||
                        d.Name.Contains(keywordCondition) ||
                        t.ActivityTypeName.Contains(keywordCondition) ||
                        i.Code.Contains(keywordCondition) ||
                        i.Source.Contains(keywordCondition)
                        );
                }
            }

            return q;
        }

        /// <summary>
        /// 查询工作流任务
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        public virtual EntityList QueryFlowTasks(FlowTaskCriteria criteria)
		{
			// The joins come first so that the later Where overloads can refer to instance and
			// definition columns.
			IEntityQueryer<FlowTask> q = this.Query<FlowTask>()
                .Join<FlowInstance>((task, instance) => task.FlowInstanceId == instance.Id)
                .Join<FlowInstance, FlowDefinition>((instance, definition) => instance.FlowDefinitionId == definition.Id);

			// Only tasks whose handler is the current identity are returned, whatever the criteria
			// hold.
			q.Where(p => p.HandlerId == AppRuntime.IdentityId);

            if (criteria.Code.IsNotEmpty())
            {
                q.Where<FlowInstance>((task, instance) => instance.Code.Contains(criteria.Code));
            }
            if (criteria.Name.IsNotEmpty())
            {
                q.Where<FlowInstance,FlowDefinition>((task, instance,definition) => definition.Name.Contains(criteria.Name));
            }
            if (criteria.CategoryName.IsNotEmpty())
            {
                q.Where<FlowInstance, FlowDefinition>((task, instance, definition) => definition.CategoryName == criteria.CategoryName);
            }

            if (criteria.Remark.IsNotEmpty())
            {
                q.Where<FlowInstance>((task, instance) => instance.Remark.Contains(criteria.Remark));
            }
            if (criteria.ActivityTypeName.IsNotEmpty())
            {
                q.Where(task => task.ActivityTypeName.Contains(criteria.ActivityTypeName));
            }
            if (criteria.WorkFlowHandleStatus.HasValue)
            {
                if (criteria.WorkFlowHandleStatus == WorkFlowHandleStatusCriteria.TodoOrDoing)
                {
                    q.Where(task => task.WorkFlowHandleStatus == WorkFlowHandleStatus.Todo || task.WorkFlowHandleStatus == WorkFlowHandleStatus.Doing);
                }
                else
                {
                    // Any other criteria value is compared by its integer value, which relies on
                    // WorkFlowHandleStatusCriteria and WorkFlowHandleStatus sharing the same
                    // numbers.
                    int? status = (int?)criteria.WorkFlowHandleStatus;
                    q.Where(task => (int?)task.WorkFlowHandleStatus == status);
                }
            }
            if (criteria.StarterId.HasValue)
            {
                q.Where<FlowInstance, FlowDefinition>((task, instance,definition) => instance.StarterId == criteria.StarterId);
            }

            // CreateDate is a range whose ends are each optional and inclusive.
            if (criteria.CreateDate != null)
            {
                if (criteria.CreateDate.BeginValue.HasValue)
                {
                    q.Where(p => p.CreateDate >= criteria.CreateDate.BeginValue);
                }
                if (criteria.CreateDate.EndValue.HasValue)
                {
                    q.Where(p => p.CreateDate <= criteria.CreateDate.EndValue);
                }
            }

            // When no ordering is given, tasks sort by handle status ascending, then by update
            // date newest first. The defaults are added to the criteria object itself, so they
            // remain on it after the call.
            if (criteria.OrderInfoList.IsNullOrEmpty())
            {
                criteria.OrderInfoList.Add(new OrderInfo
                {
                    Property = FlowTask.WorkFlowHandleStatusProperty.Name,
                    SortIndex = 1,
                    SortOrder = System.ComponentModel.ListSortDirection.Ascending
                });
                criteria.OrderInfoList.Add(new OrderInfo
                {
                    Property = DataEntity.UpdateDateProperty.Name,
                    SortIndex = 2,
                    SortOrder = System.ComponentModel.ListSortDirection.Descending
                });
            }
            q.OrderBy(criteria.OrderInfoList);
            
            // Paging comes from criteria.PagingInfo, and the ordering set above is applied before
            // the page is cut.
            var fTasks= q.ToList(criteria.PagingInfo, new EagerLoadOptions().LoadWithViewProperty());

            //为每个流程实例附加处理人名称，用单个Query一次加载避免n+1查询
            if (fTasks.IsNotEmpty())
            {
                var toHandlingTasks = fTasks.Where(p => p.WorkFlowStatus == WorkFlowStatus.Todo || p.WorkFlowStatus == WorkFlowStatus.Flowing);
                var tmpIds = toHandlingTasks.Select(p => p.FlowInstanceId).ToList();

                if (tmpIds.Count > 0)
                {
                    var handings = tmpIds.SplitContains(ids => this.Query<FlowTask>()
                    .Where(p => p.WorkFlowHandleStatus == WorkFlowHandleStatus.Todo || p.WorkFlowHandleStatus == WorkFlowHandleStatus.Doing)
                    .Where(p => ids.Contains(p.FlowInstanceId))
                    .ToList(null, new EagerLoadOptions().LoadWith(FlowTask.HandlerProperty)));

                    foreach (var ins in toHandlingTasks)
                    {
                        // For example, an instance with open tasks for handlers A and B gets
                        // "A;B", and an instance with no open task gets an empty string.
                        var handlerNames = handings.Where(p => p.FlowInstanceId == ins.FlowInstanceId).Select(p => p.Handler.Name);
                        ins.CurrentHandleNames = handlerNames.Any() ? String.Join(";", handlerNames) : "";
                    }
                }
            }

            return fTasks;
		}
        #endregion

        #region 任务通用查询

        /// <summary>
        /// 根据流程实例Id查询任务
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public virtual FlowTask GetFlowTaskByInstanceId(double instanceId, string activityId = null)
        {
            // Returns the earliest-created task of the instance, optionally at one activity, or
            // null if there is none.
            IEntityQueryer<FlowTask> q = DB.Query<FlowTask>()
                .Where(p => p.FlowInstanceId == instanceId);

            if (activityId.IsNotEmpty())
            {
                q.Where(p => p.ActivityId == activityId);
            }
            q.OrderBy(p => p.CreateDate);

            return q.FirstOrDefault();
        }

        /// <summary>
        /// 根据流程实例Id查询任务
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="activityId"></param>
        /// <returns></returns>
        public virtual EntityList<FlowTask> GetFlowTasksByInstanceId(double instanceId, string activityId = null)
        {
            // Returns all tasks of the instance in no set order, optionally limited to one
            // activity.
            IEntityQueryer<FlowTask> q = DB.Query<FlowTask>()
                .Where(p => p.FlowInstanceId == instanceId);

            if (activityId.IsNotEmpty())
            {
                q.Where(p => p.ActivityId == activityId);
            }

            return q.ToList();
        }


        /// <summary>
        /// 根据id查询任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="eagerLoadOptions"></param>
        /// <returns></returns>
        public virtual FlowTask GetTaskById(double taskId, EagerLoadOptions eagerLoadOptions = null)
        {
            // A null eagerLoadOptions leaves loading at its default.
            return RF.GetById<FlowTask>(taskId, eagerLoadOptions);
        }

        /// <summary>
        /// 上述处理人存在同一个工作流节点的任务列表
        /// </summary>
        /// <param name="instanceId"></param>
        /// <param name="activityId"></param>
        /// <param name="handlerId"></param>
        /// <param name="statusList"></param>
        /// <returns></returns>
        public virtual bool ExistSameTask(double instanceId,string activityId,double handlerId, List<WorkFlowHandleStatus> statusList)
        {
            // Instance, activity and handler must all match, and statusList narrows the match
            // further.
            IEntityQueryer<FlowTask> query = DB.Query<FlowTask>()
                .Where(p => p.FlowInstanceId == instanceId);
            query.Where(p => p.ActivityId == activityId && p.HandlerId == handlerId);

            // A null or empty statusList means a task in any status counts as existing.
            if (statusList.IsNotEmpty())
            {
                query.Where(p => statusList.Contains(p.WorkFlowHandleStatus));
            }
            int count =query.Count() ;
            return count > 0;
        }
        #endregion

        #region 任务取消
        /// <summary>
		/// 取消实例取消待办和在办任务
		/// </summary>
		/// <param name="instanceId"></param>
		public virtual void CancelTasksByFlowInstanceId(double instanceId)
        {
            DB.Update<FlowTask>()
                .Set(p=>p.WorkFlowHandleStatus, WorkFlowHandleStatus.Canceled)
                .Where(p=>p.FlowInstanceId == instanceId && (p.WorkFlowHandleStatus == WorkFlowHandleStatus.Todo || p.WorkFlowHandleStatus == WorkFlowHandleStatus.Doing))
                .Execute();            
        }
        #endregion
    }
}
