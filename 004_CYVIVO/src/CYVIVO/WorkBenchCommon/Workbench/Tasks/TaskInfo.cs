/*
 * Defines a workbench task. A task has a title, content and a free-form parameter string, an
 * optional task type and assignee, an importance, a status, and planned and actual start and end
 * times. TaskType and Employee are both held as nullable references, so a task can exist without
 * either one. The entity is a criteria-queryable root shown by its Title. Its config maps every
 * property to the table but, unlike the EMS entities, does not enable phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WorkBenchCommon.Workbench.Tasks
{
    /// <summary>
    /// 工作台任务
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("工作任务")]
    [DisplayMember(nameof(Title))]
    public class TaskInfo : DataEntity
    {
        [Label("标题")]
        public static readonly Property<string> TitleProperty = P<TaskInfo>.Register(e => e.Title);
        public string Title
        {
            get { return GetProperty(TitleProperty); }
            set { SetProperty(TitleProperty, value); }
        }

        [Label("内容")]
        public static readonly Property<string> ContentProperty = P<TaskInfo>.Register(e => e.Content);
        public string Content
        {
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }

        /// <summary>
        /// 任务参数（如检验单号），由任务类型的业务界面解析
        /// </summary>
        [Label("参数")]
        public static readonly Property<string> ParameterProperty = P<TaskInfo>.Register(e => e.Parameter);
        public string Parameter
        {
            get { return GetProperty(ParameterProperty); }
            set { SetProperty(ParameterProperty, value); }
        }

        /// <summary>
        /// The task type is optional: TaskTypeId is a nullable double read through
        /// GetRefNullableId, so both the id and TaskType may be null.
        /// </summary>
        [Label("任务类型")]
        public static readonly IRefIdProperty TaskTypeIdProperty = P<TaskInfo>.RegisterRefId(e => e.TaskTypeId, ReferenceType.Normal);
        public double? TaskTypeId
        {
            get { return (double?)GetRefNullableId(TaskTypeIdProperty); }
            set { SetRefNullableId(TaskTypeIdProperty, value); }
        }
        public static readonly RefEntityProperty<TaskType> TaskTypeProperty = P<TaskInfo>.RegisterRef(e => e.TaskType, TaskTypeIdProperty);
        public TaskType TaskType
        {
            get { return GetRefEntity(TaskTypeProperty); }
            set { SetRefEntity(TaskTypeProperty, value); }
        }

        /// <summary>
        /// The assignee is an optional Employee reference, and a null AssignToId means the task has
        /// no assigned employee.
        /// </summary>
        [Label("执行人")]
        public static readonly IRefIdProperty AssignToIdProperty = P<TaskInfo>.RegisterRefId(e => e.AssignToId, ReferenceType.Normal);
        public double? AssignToId
        {
            get { return (double?)GetRefNullableId(AssignToIdProperty); }
            set { SetRefNullableId(AssignToIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> AssignToProperty = P<TaskInfo>.RegisterRef(e => e.AssignTo, AssignToIdProperty);
        public Employee AssignTo
        {
            get { return GetRefEntity(AssignToProperty); }
            set { SetRefEntity(AssignToProperty, value); }
        }

        /// <summary>
        /// Importance is stored as a TaskImportance value from Low (0) to High (2).
        /// </summary>
        [Label("重要程度")]
        public static readonly Property<TaskImportance> ImportanceProperty = P<TaskInfo>.Register(e => e.Importance);
        public TaskImportance Importance
        {
            get { return GetProperty(ImportanceProperty); }
            set { SetProperty(ImportanceProperty, value); }
        }

        /// <summary>
        /// Status is stored as a TaskStatus value. Done and Completed share the value 2, so setting
        /// either one reads back as the same status.
        /// </summary>
        [Label("状态")]
        public static readonly Property<TaskStatus> StatusProperty = P<TaskInfo>.Register(e => e.Status);
        public TaskStatus Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// The four time fields are nullable and are set independently of Status and of each other.
        /// For example, a NotStarted task may have PlanStart and PlanEnd set while ActualStart and
        /// ActualEnd remain null.
        /// </summary>
        [Label("计划开始")]
        public static readonly Property<DateTime?> PlanStartProperty = P<TaskInfo>.Register(e => e.PlanStart);
        public DateTime? PlanStart
        {
            get { return GetProperty(PlanStartProperty); }
            set { SetProperty(PlanStartProperty, value); }
        }

        [Label("计划完成")]
        public static readonly Property<DateTime?> PlanEndProperty = P<TaskInfo>.Register(e => e.PlanEnd);
        public DateTime? PlanEnd
        {
            get { return GetProperty(PlanEndProperty); }
            set { SetProperty(PlanEndProperty, value); }
        }

        /// <summary>
        /// ActualStart and ActualEnd record the real execution times, separate from the planned
        /// pair.
        /// </summary>
        [Label("实际开始")]
        public static readonly Property<DateTime?> ActualStartProperty = P<TaskInfo>.Register(e => e.ActualStart);
        public DateTime? ActualStart
        {
            get { return GetProperty(ActualStartProperty); }
            set { SetProperty(ActualStartProperty, value); }
        }

        [Label("实际完成")]
        public static readonly Property<DateTime?> ActualEndProperty = P<TaskInfo>.Register(e => e.ActualEnd);
        public DateTime? ActualEnd
        {
            get { return GetProperty(ActualEndProperty); }
            set { SetProperty(ActualEndProperty, value); }
        }
    }

    /// <summary>
    /// This config only maps the table and its properties; phantom support is not enabled for
    /// tasks.
    /// </summary>
    internal class TaskInfoConfig : EntityConfig<TaskInfo>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
