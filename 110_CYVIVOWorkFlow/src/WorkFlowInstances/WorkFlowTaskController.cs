/*
 * Exposes the workflow-task operations that callers use around Elsa workflow instances: resuming a
 * pending activity with a model, building the data a task or instance page shows, and reading or
 * changing FlowTask handling statuses. The read paths load the FlowInstance, fetch the Elsa
 * WorkflowInstance from its store and the blueprint at the instance's own version, then build an
 * ordered list of WorkflowPanelInfo. That list holds at most one read-only panel per executed
 * activity, taken from process records and sorted by each activity's displayIndex, followed by an
 * editable panel for the current task when its activity is still blocking. The mobile variant then
 * resolves each panel's entity or entity list through activity entity providers or list queryers.
 * Every asynchronous Elsa call here is waited on synchronously through .Result.
 */
using Elsa;
using Elsa.Services;
using Elsa.Services.Models;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Elsa.Models;
using Elsa.Persistence;
using Elsa.Persistence.Specifications;
using Elsa.Persistence.Specifications.WorkflowExecutionLogRecords;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WorkFlow.Base.Common;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowInstances;
using CYVIVO.WorkFlow.Core;
using CYVIVO.WorkFlow.Core.ActivityEntity;
using CYVIVO.WorkFlow.Models;
using RepositoryFactory = CYVIVO.Domain.RepositoryFactory;
using Entity = CYVIVO.Domain.Entity;

namespace CYVIVO.WorkFlow.WorkFlowInstances
{
    /// <summary>
    /// 工作流任务实例领域
    /// </summary>
    public class WorkFlowTaskController :DomainController
    {
        /// <summary>
        /// Kept so that Elsa stores, the registry and the activity type service are resolved on
        /// demand in each method, not held as fields.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Maps an entity type name to the provider that loads a single panel entity in
        /// GetActivityEntity.
        /// </summary>
        private readonly ActivityEntityProviderFactory _activityEntityProviderFactory;
        /// <summary>
        /// Resolved once in the constructor with GetService, so it is null if IWorkflowLaunchpad is
        /// not registered in the container.
        /// </summary>
        private readonly IWorkflowLaunchpad _workflowLaunchpad;
        /// <summary>
        /// Supplies the process records that decide which executed activities become read-only
        /// panels and in what order they are first met.
        /// </summary>
        private readonly FlowProcessRecordController _flowProcessRecordController;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <param name="activityEntityProviderFactory"></param>
        /// <param name="flowProcessRecordController"></param>
        public WorkFlowTaskController(IServiceProvider serviceProvider,
            ActivityEntityProviderFactory activityEntityProviderFactory,
            FlowProcessRecordController flowProcessRecordController)
        {
            _serviceProvider = serviceProvider;
            _activityEntityProviderFactory = activityEntityProviderFactory;
            // GetService returns null instead of throwing when the service is missing, so a
            // missing registration only surfaces later, when ExecutePendingWorkflow runs.
            _workflowLaunchpad = serviceProvider.GetService<IWorkflowLaunchpad>();
            _flowProcessRecordController = flowProcessRecordController;
        }

        /// <summary>
        /// 处理当前流程待办任务，方法上需要增加执行权限限制
        /// 在页面里面，将model的值变化，然后传入这里，启动流程
        /// </summary>
        /// <param name="instanceId">流程实例id</param>
        /// <param name="activityId">当前活动指导id</param>
        /// <param name="model">传入模型</param>
        public virtual void ExecutePendingWorkflow(string instanceId, string activityId, object model)
        {
            //启动流程
            var result = _workflowLaunchpad.ExecutePendingWorkflowAsync(instanceId, activityId, new WorkflowInput(model)).Result;
            //如果执行失败，那么会抛异常，这里先进行处理
            if (result.Executed && result.WorkflowInstance.Fault != null)
            {
                // The Elsa fault message is rethrown as a ValidationException so callers see a
                // validation error. When the launchpad reports Executed as false, nothing is
                // thrown and the method returns quietly.
                throw new ValidationException(result.WorkflowInstance.Fault.Message);
            }
        }
        /// <summary>
        /// 获取流程实例Info
        /// </summary>
        /// <param name="instanceId">流程实例id</param>
        /// <returns>返回info实例</returns>
        /// <exception cref="ValidationException"></exception>
        public virtual FlowInstanceInfo GetFlowInstanceInfo(double instanceId)
        {
            // Builds the read-only view of a whole instance: every executed activity's panel, with
            // no editable panel for a current task.
            FlowInstanceInfo result = new FlowInstanceInfo();
            //通过流程实例找出流程分类，流程定义，流程实例
            var flowInstance = RF.GetById<FlowInstance>(instanceId, new EagerLoadOptions().LoadWithViewProperty());
            // 防御代码，有可能实例已被删除，但前端还停留在实例列表
            if (flowInstance == null)
            {
                throw new ValidationException("工作流程不存在".L10N());
            }
            var flowDefinition = flowInstance.FlowDefinition;
            // 防御代码，有可能实例对应流程相关流程定义已被删除，但前端还停留在实例列表
            if (flowDefinition == null)
            {
                throw new ValidationException("工作流定义已不存在".L10N());
            }

            result.FlowInstance = flowInstance;
            // Links the application FlowInstance to the Elsa workflow instance that actually runs
            // it.
            var currentWorkflowInstanceId = flowInstance.WorkflowInstanceId;
            var workflowInstanceStore = _serviceProvider.GetService<IWorkflowInstanceStore>();
            var workflowInstance = workflowInstanceStore.FindByIdAsync(currentWorkflowInstanceId).Result;
            // The Elsa instance is handed to the client as a JSON string, not as an object.
            result.WorkflowInstance = JsonConvert.SerializeObject(workflowInstance);
            var workflowRegistry = _serviceProvider.GetService<IWorkflowRegistry>();
            // Requesting the blueprint at the instance's own version keeps panel titles and types
            // in line with the definition the instance started on, even after newer definition
            // versions are published.
            var workflowBlueprint = workflowRegistry.GetAsync(flowDefinition.DefinitionId, null, VersionOptions.SpecificVersion(flowInstance.Version)).Result;

            var workflowPanelInfoList = new List<WorkflowPanelInfo>();
            var flowProcessRecordList = _flowProcessRecordController.GetFlowProcessRecordsByInstanceId(flowInstance.Id);
            // Unlike AddPanelsInfo, no records are excluded here, so the current activity also
            // appears read-only if it has a record.
            AddExecutedPanelInfo(flowInstance, workflowInstance, workflowBlueprint, workflowPanelInfoList, flowProcessRecordList?.ToList());

            result.WorkflowPanelInfos = workflowPanelInfoList;
            return result;
        }

        /// <summary>
        /// 获取工作流执行日志
        /// </summary>
        /// <param name="instanceId">流程实例id</param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public virtual List<WorkflowExecutionLogRecord> GetWorkFlowExecutionLogs(string instanceId,
            int? page = null, int? pageSize = null, System.Threading.CancellationToken cancellationToken = default)
        {
            var specification = new WorkflowInstanceIdSpecification(instanceId);
            var logStore = _serviceProvider.GetService<IWorkflowExecutionLogStore>();

            // Paging only applies when a page number is given; pageSize then defaults to 100. For
            // example, page 2 with no pageSize asks for page 2 in pages of 100 records, and no
            // page returns all records.
            var paging = page == null ? null : Paging.Page(page.Value, pageSize ?? 100);
            // Ascending timestamp order gives the log in the order the activities executed.
            var orderBy = OrderBySpecification.OrderBy<WorkflowExecutionLogRecord>(x => x.Timestamp);
            var logs = logStore.FindManyAsync(specification, orderBy, paging, cancellationToken).Result;
            return logs.ToList();
        }

        /// <summary>
        /// 获取待办或在办任务信息
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual FlowTaskInfo GetFlowTaskInfo(double taskId)
        {
            // Unlike GetFlowInstanceInfo, there is no explicit check for a missing task, instance
            // or definition here before their members are read.
            FlowTaskInfo result = new FlowTaskInfo();

            var currentFlowTask = RF.GetById<FlowTask>(taskId, new EagerLoadOptions().LoadWithViewProperty());
            result.FlowTask = currentFlowTask;
            var currentWorkflowInstanceId = currentFlowTask.FlowInstance.WorkflowInstanceId;
            var flowInstance = currentFlowTask.FlowInstance;
            var flowDefinition = flowInstance.FlowDefinition;

            var workflowInstanceStore = _serviceProvider.GetService<IWorkflowInstanceStore>();
            var workflowInstance = workflowInstanceStore.FindByIdAsync(currentWorkflowInstanceId).Result;

            // The Elsa instance may have been removed independently of the FlowTask row that still
            // points to it.
            if (workflowInstance == null)
            {
                throw new ValidationException("工作流实例不存在。".L10N());
            }

            result.WorkflowInstance = JsonConvert.SerializeObject(workflowInstance);

            // Fills result.WorkflowPanelInfos with the executed panels and then the current task's
            // editable panel.
            AddPanelsInfo(result, currentFlowTask, flowInstance, flowDefinition, workflowInstance);

            return result;
        }

        /// <summary>
        /// 获取待办或在办任务信息、及工作流所有活动数据
        /// 适用于移动端场景
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual FlowTaskInfoFullActivity GetFlowTaskInfoWithData(double taskId)
        {
            FlowTaskInfoFullActivity result = new FlowTaskInfoFullActivity();

            var currentFlowTask = RF.GetById<FlowTask>(taskId, new EagerLoadOptions().LoadWithViewProperty());
            result.FlowTask = currentFlowTask;
            var currentWorkflowInstanceId = currentFlowTask.FlowInstance.WorkflowInstanceId;
            var flowInstance = currentFlowTask.FlowInstance;
            var flowDefinition = flowInstance.FlowDefinition;

            var workflowInstanceStore = _serviceProvider.GetService<IWorkflowInstanceStore>();
            var workflowInstance = workflowInstanceStore.FindByIdAsync(currentWorkflowInstanceId).Result;

            if (workflowInstance == null)
            {
                throw new ValidationException("工作流实例不存在。".L10N());
            }

            result.WorkflowInstance = JsonConvert.SerializeObject(workflowInstance);

            // Passing true drops Audit activities from the executed panels, so the data loaded
            // below covers only business panels.
            AddPanelsInfo(result, currentFlowTask, flowInstance, flowDefinition, workflowInstance, true);
            //加载工作流所有活动数据
            result.ActivityDatas = LoadAllActivityData(result.WorkflowPanelInfos, workflowInstance);

            return result;
        }
        /// <summary>
        /// 加载活动列表数据
        /// </summary>
        /// <param name="workflowPanelInfoList"></param>
        /// <param name="workflowInstance"></param>
        /// <returns></returns>
        private Dictionary<string,object> LoadAllActivityData(List<WorkflowPanelInfo> workflowPanelInfoList, WorkflowInstance workflowInstance)
        {
            Dictionary<string,object> datas = new Dictionary<string, object>();
            // The instance variables are serialized once and the same JSON is shared by every
            // provider and queryer call in the loop.
            string instanceVariables = JsonConvert.SerializeObject(workflowInstance.Variables.Data);
            foreach (var panelInfo in workflowPanelInfoList)
            {
                // List panels get an EntityList keyed by ActivityId; other panels get a single
                // Entity loaded for the panel's FlowTaskId and entity type name.
                if (panelInfo.IsListView)
                {
                    var entityList = GetActivityEntityList(instanceVariables, panelInfo.ActivityType);
                    // Dictionary.Add throws on a repeated key, so this relies on the panel list
                    // holding each ActivityId only once, which AddExecutedPanelInfo's duplicate
                    // filter and AddPanelsInfo's exclusion of the current activity provide.
                    datas.Add(panelInfo.ActivityId,entityList);
                }
                else
                {
                    //获取实体
                    var entity = GetActivityEntity(instanceVariables, panelInfo.FlowTaskId, panelInfo.ActivityType, panelInfo.EntityTypeName);
                    datas.Add(panelInfo.ActivityId,entity);
                }
            }

            return datas;
        }

        /// <summary>
        /// 添加活动数据
        /// </summary>
        /// <param name="result"></param>
        /// <param name="currentFlowTask"></param>
        /// <param name="flowInstance"></param>
        /// <param name="flowDefinition"></param>
        /// <param name="workflowInstance"></param>
        /// <param name="ignoreExcutedAudit"></param>
        private void AddPanelsInfo(FlowTaskInfo result, FlowTask currentFlowTask, FlowInstance flowInstance,
            FlowDefinition flowDefinition, WorkflowInstance workflowInstance, bool ignoreExcutedAudit = false)
        {
            // Both overloads of the page-data path share this step: pick the process records,
            // build the executed panels, then append the executing one.
            var workflowRegistry = _serviceProvider.GetService<IWorkflowRegistry>();
            var workflowBlueprint =
                workflowRegistry.GetAsync(flowDefinition.DefinitionId, null, VersionOptions.SpecificVersion(flowInstance.Version)).Result;

            var workflowPanelInfoList = new List<WorkflowPanelInfo>();
            // Fetches all records of the instance; which of them are used depends on whether the
            // task's activity is still waiting.
            var flowProcessRecordList = _flowProcessRecordController.GetFlowProcessRecordsByInstanceId(currentFlowTask.FlowInstanceId);

            //任务活动的上一次运营记录如果是小循环也在这里，此时可能存在连续n次的小循环
            if (workflowInstance.BlockingActivities.Any(k => k.ActivityId == currentFlowTask.ActivityId))
            {
                // When the current activity is still blocking, its earlier records (possibly
                // several from repeated loops) are dropped, so it shows only once, as the editable
                // panel added next, instead of as a read-only panel.
                AddExecutedPanelInfo(flowInstance, workflowInstance, workflowBlueprint, workflowPanelInfoList,
                    flowProcessRecordList?.Where(p => p.ActivityId != currentFlowTask.ActivityId).ToList(), ignoreExcutedAudit);
            }
            else
            {
                // Here the activity is no longer blocking, so its own records stay in and it
                // appears read-only. This branch calls ToList without a null-conditional operator.
                AddExecutedPanelInfo(flowInstance, workflowInstance, workflowBlueprint, workflowPanelInfoList,
                    flowProcessRecordList.ToList(), ignoreExcutedAudit);
            }
            // Runs after the executed panels have already been sorted, so the editable panel, when
            // added, always ends the list.
            AddExecutingPanelInfo(result, currentFlowTask, workflowInstance, workflowBlueprint, workflowPanelInfoList);
        }

        private void AddExecutingPanelInfo(FlowTaskInfo result, FlowTask currentFlowTask, WorkflowInstance workflowInstance,
            IWorkflowBlueprint workflowBlueprint, List<WorkflowPanelInfo> workflowPanelInfoList)
        {
            // An editable panel is added only while Elsa still waits on the task's activity. A
            // task whose activity has moved on gets only read-only panels, but
            // result.WorkflowPanelInfos is set in both cases.
            if (workflowInstance.BlockingActivities.ToList().Exists(c => c.ActivityId == currentFlowTask.ActivityId))
            {
                // The activity's stored properties supply the entity type, the list flag and the
                // edit view group for the panel.
                var activityDataDictionary = (IDictionary<string, object>) workflowInstance.ActivityData[currentFlowTask.ActivityId];
                var activityBlueprint = workflowBlueprint.GetActivity(currentFlowTask.ActivityId);

                // CreateTime is left null because the activity has not finished. ViewGroup comes
                // from editViewGroup, where executed panels use readonlyViewGroup. A null
                // isListView converts to false through Convert.ToBoolean.
                var panelInfo = new WorkflowPanelInfo
                {
                    ActivityId = currentFlowTask.ActivityId,
                    ActivityType = activityBlueprint.Type,
                    EntityTypeName = (activityDataDictionary["entityTypeName"] ?? "").ToString(),
                    CreateTime = null,
                    FlowTaskId = currentFlowTask.Id,
                    IsListView = Convert.ToBoolean(activityDataDictionary["isListView"]),
                    ViewGroup = activityDataDictionary["editViewGroup"].ToString(),
                    Title = activityBlueprint.DisplayName ?? activityBlueprint.Name,
                };
                // The panel is appended to the same list object that already holds the executed
                // panels, not to a copy.
                workflowPanelInfoList.Add(panelInfo);
            }

            result.WorkflowPanelInfos = workflowPanelInfoList;
        }

        private void AddExecutedPanelInfo(FlowInstance flowInstance, WorkflowInstance workflowInstance,
            IWorkflowBlueprint workflowBlueprint, List<WorkflowPanelInfo> workflowPanelInfoList, List<FlowProcessRecord> processRecords, bool ignoreExcutedAudit = false)
        {
            // Nothing is added or sorted when there are no records, which leaves the caller's list
            // unchanged.
            if (processRecords.IsNotEmpty())
            {
                foreach (var processRecord in processRecords)
                {
                    // Hidden records produce no panel at all.
                    if (processRecord.IsHide)
                        continue;

                    //如果当前工作流包含跳转或者重办流程的话，会导致有多个活动id，重复，所以这里要加个过滤
                    if (workflowPanelInfoList.Exists(c => c.ActivityId == processRecord.ActivityId))
                        continue;

                    // ActivityData and the blueprint are both keyed by the activity id recorded in
                    // the process record.
                    var activityDataDictionary = (IDictionary<string, object>) workflowInstance.ActivityData[processRecord.ActivityId];
                    var activityBlueprint = workflowBlueprint.GetActivity(processRecord.ActivityId);

                    //审计节点不参与移动端业务
                    if (ignoreExcutedAudit && activityBlueprint.Type == "Audit")
                        continue;

                    string entityTypeName = "";
                    // Only the part before the first comma is kept, so an assembly-qualified name
                    // shortens to the type name. For example, "Demo.Orders.OrderEntity,
                    // Demo.Orders" becomes "Demo.Orders.OrderEntity", while a name with no comma
                    // is kept whole. A null value leaves an empty string.
                    if (activityDataDictionary["entityTypeName"] != null)
                    {
                        string strEntity = activityDataDictionary["entityTypeName"].ToString();
                        if (strEntity.Contains(','))
                        {
                            entityTypeName = strEntity.Substring(0, strEntity.IndexOf(','));
                        }
                        else
                        {
                            entityTypeName = strEntity;
                        }
                    }


                    var panelInfo = new WorkflowPanelInfo
                    {
                        ActivityId = processRecord.ActivityId,
                        ActivityType = activityBlueprint.Type,
                        EntityTypeName = entityTypeName,
                        CreateTime = processRecord.CreateDate,
                        FlowTaskId = processRecord.FlowTaskId,
                        IsListView = Convert.ToBoolean(activityDataDictionary["isListView"]),
                        ViewGroup = activityDataDictionary["readonlyViewGroup"].ToString(),
                        Title = activityBlueprint.DisplayName ?? activityBlueprint.Name,
                    };
                    workflowPanelInfoList.Add(panelInfo);
                }

                //设置排序
                SetWorkflowPanelDisplayOrder(workflowPanelInfoList, flowInstance, workflowInstance);
            }
        }

        /// <summary>
        /// Reorders panels in place by the displayIndex each activity carries in ActivityData;
        /// panels without one are not ranked.
        /// </summary>
        private void SetWorkflowPanelDisplayOrder(List<WorkflowPanelInfo> workflowPanelInfoList, FlowInstance flowInstance, WorkflowInstance workflowInstance)
        {
            List<ActivityOrderInfo> orderList = new List<ActivityOrderInfo>();
            // Only positive displayIndex values take part; zero, negative or absent values leave
            // that activity unranked.
            if (workflowInstance.ActivityData.IsNotEmpty())
            {
                try
                {
                    foreach (var data in workflowInstance.ActivityData)
                    {
                        if (data.Value.HasKey("displayIndex"))
                        {
                            double displayIndex = Convert.ToDouble(data.Value["displayIndex"]);
                            if (displayIndex > 0)
                            {
                                orderList.Add(new ActivityOrderInfo()
                                {
                                    ActivityId = data.Key,
                                    Order = displayIndex
                                });
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // A value that cannot convert to double stops the scan, and the error is
                    // logged. Orders collected before the failure are still used, so the sort can
                    // be partial.
                    AppRuntime.Logger.Error(e);
                }
            }

            if (orderList.IsNullOrEmpty())
                return;

            // Works as a selection sort over ranked panels. For each ranked position i, it
            // searches later ranked panels for the smallest order below the current one and swaps
            // it into position i. Unranked panels are skipped at i but can be moved by a swap. For
            // example, A(3), B(none), C(1) becomes C, B, A: at i=0, C's 1 beats A's 3 and they
            // swap, B stays, and A ends last.
            for (var i = 0; i < workflowPanelInfoList.Count; i++)
            {
                var order = orderList.FirstOrDefault(p => p.ActivityId == workflowPanelInfoList[i].ActivityId);
                if (order != null)
                {
                    var index = i;
                    double maxOrder = order.Order;
                    for (int j = i + 1; j < workflowPanelInfoList.Count; j++)
                    {
                        // A later panel is compared only if it has an order; a strictly smaller
                        // value is needed, so equal orders keep their current relative position.
                        var neOrder = orderList.FirstOrDefault(p => p.ActivityId == workflowPanelInfoList[j].ActivityId)?.Order;
                        if (neOrder != null && neOrder < maxOrder)
                        {
                            index = j;
                            maxOrder = neOrder.Value;
                        }
                    }

                    if (index != i)
                    {
                        (workflowPanelInfoList[index], workflowPanelInfoList[i]) =
                            (workflowPanelInfoList[i], workflowPanelInfoList[index]);
                    }
                }
            }
        }

        /// <summary>
        /// 获取单个实体
        /// </summary>
        /// <param name="variablesJson"></param>
        /// <param name="flowTaskId"></param>
        /// <param name="activityType"></param>
        /// <param name="entityTypeName"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual Entity GetActivityEntity(string variablesJson, double? flowTaskId, string activityType, string entityTypeName)
        {
            // Both entity loaders first check that the Elsa activity type derives from
            // PanelActivity, so only panel activities can be asked for entities.
            var activityTypeService = _serviceProvider.GetService<IActivityTypeService>();
            var activityTypeResult = activityTypeService.GetActivityTypeAsync(activityType).Result;
            //如果不是面板节点，则弹异常
            if (typeof(PanelActivity).IsAssignableFrom(activityTypeResult.Type) == false)
            {
                throw new ValidationException("该节点{0}不是实体节点".L10nFormat(activityType));
            }

            // The provider is chosen by entity type name, which for executed panels is the
            // comma-trimmed name built in AddExecutedPanelInfo.
            var activityEntityProvider = _activityEntityProviderFactory.GetActivityEntityProvider(entityTypeName);

            if (activityEntityProvider == null)
            {
                throw new ValidationException("实体{0}未找到或者未实现IActivityEntityProvider".L10nFormat(entityTypeName));
            }

            GetActivityEntityInput input = new GetActivityEntityInput()
            {
                VariablesJson = variablesJson,
                FlowTaskId = flowTaskId
            };
            // The provider runs inside the scope returned by DataAuths.LoadAll(); the using block
            // disposes it when the entity is returned or the provider throws.
            using (DataAuths.LoadAll())
            {
                return activityEntityProvider.GetActivityEntity(input);
            }
        }

        /// <summary>
        /// 获取实体列表
        /// </summary>
        /// <param name="variablesJson"></param>
        /// <param name="activityType"></param>
        /// <returns></returns>
        /// <exception cref="ValidationException"></exception>
        public virtual EntityList GetActivityEntityList(string variablesJson, string activityType)
        {
            var activityTypeService = _serviceProvider.GetService<IActivityTypeService>();
            var activityTypeResult = activityTypeService.GetActivityTypeAsync(activityType).Result;
            //如果不是面板节点，则弹异常
            if (typeof(PanelActivity).IsAssignableFrom(activityTypeResult.Type) == false)
            {
                throw new ValidationException("该节点{0}不是实体节点".L10nFormat(activityType));
            }

            //去获取节点类型的特性
            var activityListAttribute = activityTypeResult.Type.GetCustomAttribute<ActivityListAttribute>(false);
            if (activityListAttribute == null)
            {
                throw new ValidationException("{0}类型是列表节点，但未配置ActivityList特性".L10nFormat(activityTypeResult.Type));
            }
            //查询提供者的类型
            var activityListQueryer = Activator.CreateInstance(activityListAttribute.QueryerType) as IActivityListQueryerBase;
            if (activityListQueryer == null)
            {
                throw new ValidationException("无法创建{0}对象实例".L10nFormat(activityTypeResult.Type));
            }
            GetEntityListInput input = new GetEntityListInput()
            {
                VariablesJson = variablesJson,
            };
            // Unlike GetActivityEntity, the list query runs without a DataAuths.LoadAll() scope.
            return activityListQueryer.GetEntityList(input);
        }

        /// <summary>
        /// 手动完成单个任务
        /// </summary>
        public virtual void FinishFlowTask(double flowTaskId)
        {
            // Sets the status regardless of the task's current state, unlike SetFlowTaskDoing,
            // which leaves finished or cancelled tasks alone.
            Update(flowTaskId, WorkFlowHandleStatus.Finished);
        }

        /// <summary>
        /// 手动完成任务
        /// </summary>
        public virtual void FinishToDoOrDoingFlowTaskInActivitiId(double flowInstanceId, string activityId)
        {
            // Finishes every to-do or doing task of the activity within the instance, which can be
            // several parallel tasks, not just one.
            DB.Update<FlowTask>()
                .Set(p => p.WorkFlowHandleStatus, WorkFlowHandleStatus.Finished)
                .Where(p => p.ActivityId == activityId && p.FlowInstanceId == flowInstanceId &&
                            ((int) p.WorkFlowHandleStatus == (int) WorkFlowHandleStatus.ToDo ||
                             (int) p.WorkFlowHandleStatus == (int) WorkFlowHandleStatus.Doing)).Execute();
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="status"></param>
        public virtual void Update(double flowTaskId, WorkFlowHandleStatus status)
        {
            // A single UPDATE statement by id; a task id that matches no row changes nothing and
            // raises no error.
            DB.Update<FlowTask>()
                .Set(p => p.WorkFlowHandleStatus, status)
                .Where(p => p.Id == flowTaskId).Execute();
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="flowInstanceId"></param>
        /// <param name="activityId"></param>
        /// <param name="status"></param>
        public virtual void Update(double flowInstanceId, string activityId, WorkFlowHandleStatus status)
        {
            // Unlike FinishToDoOrDoingFlowTaskInActivitiId, this updates every task of the
            // activity in the instance whatever its current status, including finished or
            // cancelled ones.
            DB.Update<FlowTask>()
                .Set(p => p.WorkFlowHandleStatus, status)
                .Where(p => p.ActivityId == activityId && p.FlowInstanceId == flowInstanceId).Execute();
        }

        /// <summary>
        /// 设置任务为处理中
        /// </summary>
        /// <param name="taskId"></param>
        public virtual void SetFlowTaskDoing(double taskId)
        {
            // The task is read first so its current status can be checked before the update below.
            var task = RF.GetById<FlowTask>(taskId);
            if (task == null)
            {
                throw new ValidationException("该工作流任务不存在。".L10N());
            }

            //这几个状态的不需要改变
            List<WorkFlowHandleStatus> excludeStatus =
                new List<WorkFlowHandleStatus>() {WorkFlowHandleStatus.Finished, WorkFlowHandleStatus.WillCancled, WorkFlowHandleStatus.Cancled};

            // Finished, about-to-be-cancelled and cancelled tasks keep their status. Any other
            // status, including Doing itself, is set to Doing.
            if (excludeStatus.Contains(task.WorkFlowHandleStatus))
            {
                return;
            }

            DB.Update<FlowTask>()
                .Set(p => p.WorkFlowHandleStatus, WorkFlowHandleStatus.Doing)
                .Where(p => p.Id == taskId).Execute();
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="flowTask"></param>
        public virtual void Save(FlowTask flowTask)
        {
            // Persists the entity through the repository factory rather than through the direct
            // update statements used by the status methods.
            RepositoryFactory.Save(flowTask);
        }

        /// <summary>
        /// 是否已存在待办或在办状态任务
        /// </summary>
        /// <param name="flowInstanceId"></param>
        /// <param name="activityId"></param>
        /// <param name="besidesFlowTaskId"></param>
        /// <returns></returns>
        public virtual bool ExistToDoOrDoingTask(double flowInstanceId, string activityId, double? besidesFlowTaskId = null)
        {
            // Used to tell whether an activity still has open work. besidesFlowTaskId lets a
            // caller leave out its own task, so a count of 1 from other open tasks still returns
            // true.
            return FlowTaskCount(flowInstanceId, activityId, besidesFlowTaskId,
                WorkFlowHandleStatus.ToDo, WorkFlowHandleStatus.Doing) > 0;
        }

        /// <summary>
        /// 获取符合分配状态的任务数
        /// </summary>
        /// <param name="flowInstanceId"></param>
        /// <param name="activityId"></param>
        /// <param name="besidesFlowTaskId"></param>
        /// <param name="workFlowHandleStatuses"></param>
        /// <returns></returns>
        public virtual int FlowTaskCount(double flowInstanceId, string activityId, double? besidesFlowTaskId,
            params WorkFlowHandleStatus[] workFlowHandleStatuses)
        {
            // The base query is limited to one activity within one instance.
            var query = Query<FlowTask>().Where(c => c.FlowInstanceId == flowInstanceId && c.ActivityId == activityId);
            if (besidesFlowTaskId != null)
            {
                // The Where result here is not assigned back to query.
                query.Where(c => c.Id != besidesFlowTaskId);
            }

            if (workFlowHandleStatuses != null && workFlowHandleStatuses.Length > 0)
            {
                System.Linq.Expressions.Expression<Func<FlowTask, bool>> exp = null;
                // Each requested status adds an OR clause to exp, starting from null, so the built
                // expression matches a task whose status equals any listed status. With no
                // statuses given, no status expression is built.
                workFlowHandleStatuses.ForEach(c => { exp = exp.Or(p => (int) p.WorkFlowHandleStatus == (int) c); });

                query.Where(exp);
            }

            return query.Count();
        }
    }

    /// <summary>
    /// Pairs an activity id with the positive displayIndex read from its activity data;
    /// SetWorkflowPanelDisplayOrder builds a list of these and uses it to reorder panels.
    /// </summary>
    [Serializable]
    public class ActivityOrderInfo
    {
        public string ActivityId { get; set; }
        public double Order { get; set; }
    }
}
