/*
 * Defines ActualOperator, a child row of TaskManagement stored in TASK_ACTUAL_OPERATOR. Each row
 * links one task to one Employee and can be flagged as the master operator. The task link is
 * registered as a Parent reference and the employee link as a Normal one. Each link pairs a double
 * id property with an entity property that resolves it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务的实际作业人员（作业时记录，可标记主作业人）
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("任务实际作业人员")]
    public class ActualOperator : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent makes the task the owning parent of this child row, as opposed to
        /// the Normal employee reference below.
        /// </summary>
        [Label("任务")]
        public static readonly IRefIdProperty TaskManagementIdProperty = P<ActualOperator>.RegisterRefId(e => e.TaskManagementId, ReferenceType.Parent);
        public double TaskManagementId
        {
            // GetRefId returns an untyped value, so it is cast to double. This matches the double
            // Ids used for tasks throughout the task controller.
            get { return (double)GetRefId(TaskManagementIdProperty); }
            set { SetRefId(TaskManagementIdProperty, value); }
        }
        /// <summary>
        /// The entity property reads and writes through TaskManagementIdProperty, so setting
        /// TaskManagement also changes TaskManagementId.
        /// </summary>
        public static readonly RefEntityProperty<TaskManagement> TaskManagementProperty = P<ActualOperator>.RegisterRef(e => e.TaskManagement, TaskManagementIdProperty);
        public TaskManagement TaskManagement
        {
            get { return GetRefEntity(TaskManagementProperty); }
            set { SetRefEntity(TaskManagementProperty, value); }
        }

        [Label("作业人员")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<ActualOperator>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<ActualOperator>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// Nothing in this class stops two rows of the same task from both having IsMaster set.
        /// </summary>
        [Label("是否主作业人")]
        public static readonly Property<bool> IsMasterProperty = P<ActualOperator>.Register(e => e.IsMaster);
        public bool IsMaster
        {
            get { return GetProperty(IsMasterProperty); }
            set { SetProperty(IsMasterProperty, value); }
        }
    }

    internal class ActualOperatorConfig : EntityConfig<ActualOperator>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("TASK_ACTUAL_OPERATOR").MapAllProperties();
        }
    }
}
