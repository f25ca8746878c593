/*
 * Query entity holding the search fields for workflow tasks: code, definition name, category,
 * activity type, remark, handle status, starter, handler and creation date range. Each field is a
 * registered managed property, read and written through GetProperty/SetProperty or the
 * reference-id helpers. When fetched, it resolves FlowTaskController from the service container
 * and passes itself to QueryFlowTasks. That method reads these values, may add a default ordering
 * to OrderInfoList, and returns one page of tasks.
 */
using System;
using CYVIVO;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;

namespace CYVIVO.WorkFlow.Base.FlowInstances
{
	/// <summary>
	/// 工作流任务查询实体
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("工作流任务查询实体")]
	public class FlowTaskCriteria : Criteria
	{
        #region 属性

        /// <summary>
        /// 流程编码
        /// </summary>
        [Label("流程编码")]
        public static readonly Property<string> CodeProperty = P<FlowTaskCriteria>.Register(e => e.Code);
        /// <summary>
        /// 流程编码
        /// </summary>
        public string Code
        {
            // Matched as a substring of the flow instance code; an empty value adds no filter.
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 流程名称
        /// </summary>
        [Label("流程名称")]
        public static readonly Property<string> NameProperty = P<FlowTaskCriteria>.Register(e => e.Name);
        /// <summary>
        /// 流程名称
        /// </summary>
        public string Name
        {
            // Matched as a substring of the flow definition name; an empty value adds no filter.
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 工作流分类
        /// </summary>
        [Label("工作流分类")]
        public static readonly Property<string> CategoryNameProperty = P<FlowTaskCriteria>.Register(e => e.CategoryName);
        /// <summary>
        /// 工作流分类
        /// </summary>
        public string CategoryName
        {
            // Matched exactly against the definition's category name, unlike the substring-matched
            // text fields.
            get { return GetProperty(CategoryNameProperty); }
            set { SetProperty(CategoryNameProperty, value); }
        }

        /// <summary>
        /// 流程节点
        /// </summary>
        [Label("流程节点")]
        public static readonly Property<string> ActivityTypeNameProperty = P<FlowTaskCriteria>.Register(e => e.ActivityTypeName);
        /// <summary>
        /// 流程节点
        /// </summary>
        public string ActivityTypeName
        {
            // Matched as a substring of the task's own activity type name.
            get { return GetProperty(ActivityTypeNameProperty); }
            set { SetProperty(ActivityTypeNameProperty, value); }
        }

        /// <summary>
        /// 流程描述
        /// </summary>
        [Label("流程描述")]
        public static readonly Property<string> RemarkProperty = P<FlowTaskCriteria>.Register(e => e.Remark);
        /// <summary>
        /// 流程描述
        /// </summary>
        public string Remark
        {
            // Matched as a substring of the flow instance remark.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 处理状态
        /// </summary>
        [Label("处理状态")]
        public static readonly Property<WorkFlowHandleStatusCriteria?> WorkFlowHandleStatusProperty = P<FlowTaskCriteria>.Register(e => e.WorkFlowHandleStatus);
        /// <summary>
        /// 处理状态
        /// </summary>
        public WorkFlowHandleStatusCriteria? WorkFlowHandleStatus
        {
            get { return GetProperty(WorkFlowHandleStatusProperty); }
            set { SetProperty(WorkFlowHandleStatusProperty, value); }
        }

        /// <summary>
        /// 发起人
        /// </summary>
        [Label("发起人")]
        public static readonly IRefIdProperty StarterIdProperty = P<FlowTaskCriteria>.RegisterRefId(e => e.StarterId, ReferenceType.Normal);
        /// <summary>
        /// 发起人标识
        /// </summary>
        public double? StarterId
        {
            // Stored as a nullable reference id; null means any starter, otherwise the flow
            // instance's StarterId must equal it.
            get { return GetRefNullableId(StarterIdProperty); }
            set { SetRefNullableId(StarterIdProperty, value); }
        }
        /// <summary>
        /// Employee reference registered against StarterIdProperty, which holds the id behind it.
        /// </summary>
        public static readonly RefEntityProperty<Resources.Employees.Employee> StarterProperty = P<FlowTaskCriteria>.RegisterRef(e => e.Starter, StarterIdProperty);
        /// <summary>
        /// 发起人
        /// </summary>
        public Resources.Employees.Employee Starter
        {
            get { return GetRefEntity(StarterProperty); }
            set { SetRefEntity(StarterProperty, value); }
        }

        /// <summary>
        /// 处理人
        /// </summary>
        [Label("处理人")]
        public static readonly IRefIdProperty HandlerIdProperty = P<FlowTaskCriteria>.RegisterRefId(e => e.HandlerId, ReferenceType.Normal);
        /// <summary>
        /// 处理人标识
        /// </summary>
        public double? HandlerId
        {
            get { return GetRefNullableId(HandlerIdProperty); }
            set { SetRefNullableId(HandlerIdProperty, value); }
        }
        /// <summary>
        /// Employee reference registered against HandlerIdProperty, which holds the id behind it.
        /// </summary>
        public static readonly RefEntityProperty<Resources.Employees.Employee> HandlerProperty = P<FlowTaskCriteria>.RegisterRef(e => e.Handler, HandlerIdProperty);
        /// <summary>
        /// 处理人
        /// </summary>
        public Resources.Employees.Employee Handler
        {
            get { return GetRefEntity(HandlerProperty); }
            set { SetRefEntity(HandlerProperty, value); }
        }

        /// <summary>
        /// 时间
        /// </summary>
        [Label("时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<FlowTaskCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// 时间
        /// </summary>
        public DateRange CreateDate
        {
            // Either bound may be null, and a null range adds no date filter; both bounds compare
            // inclusively against the task's CreateDate.
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }
        #endregion


        protected override EntityList Fetch()
        {
            // Filtering, ordering and paging are all done by the controller, which is resolved
            // anew on each fetch.
            return AppRuntime.Service.Resolve<FlowTaskController>().QueryFlowTasks(this);
        }
    }
}
