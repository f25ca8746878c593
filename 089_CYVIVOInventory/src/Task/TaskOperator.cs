/*
 * Records one person assigned to a task: each row points to a TaskManagement through a Tight
 * reference and to an Employee through a Normal one. It also carries two flags, one for the main
 * operator and one for whoever actually did the work. TaskOperatorConfig stores the rows in the
 * TASK_OPERATOR table.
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
    /// 任务的作业人员
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("任务作业人员")]
    public partial class TaskOperator : DataEntity
    {
        /// <summary>
        /// Link to the owning task, registered as Tight. The id is held as a double and cast back
        /// on read, and TaskManagementProperty below is the navigation built on this id.
        /// </summary>
        [Label("任务")]
        public static readonly IRefIdProperty TaskManagementIdProperty = P<TaskOperator>.RegisterRefId(e => e.TaskManagementId, ReferenceType.Tight);
        public double TaskManagementId
        {
            get { return (double)GetRefId(TaskManagementIdProperty); }
            set { SetRefId(TaskManagementIdProperty, value); }
        }
        public static readonly RefEntityProperty<TaskManagement> TaskManagementProperty = P<TaskOperator>.RegisterRef(e => e.TaskManagement, TaskManagementIdProperty);
        public TaskManagement TaskManagement
        {
            get { return GetRefEntity(TaskManagementProperty); }
            set { SetRefEntity(TaskManagementProperty, value); }
        }

        /// <summary>
        /// Employee link, registered as Normal unlike the Tight task link above. EmployeeProperty
        /// below is registered against this id, so the id and the Employee navigation describe one
        /// reference.
        /// </summary>
        [Label("作业人员")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<TaskOperator>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<TaskOperator>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// IsMaster and IsActual are independent booleans; this class does not tie one to the
        /// other, so a row may have either flag without the other.
        /// </summary>
        [Label("是否主作业人")]
        public static readonly Property<bool> IsMasterProperty = P<TaskOperator>.Register(e => e.IsMaster);
        public bool IsMaster
        {
            get { return GetProperty(IsMasterProperty); }
            set { SetProperty(IsMasterProperty, value); }
        }

        [Label("是否实际作业人")]
        public static readonly Property<bool> IsActualProperty = P<TaskOperator>.Register(e => e.IsActual);
        public bool IsActual
        {
            get { return GetProperty(IsActualProperty); }
            set { SetProperty(IsActualProperty, value); }
        }
    }

    internal class TaskOperatorConfig : EntityConfig<TaskOperator>
    {
        protected override void ConfigMeta()
        {
            // One chained call: the table name is set first, then MapAllProperties is applied to
            // that mapping, so the reference ids and both flags are not mapped one by one.
            Meta.MapTable("TASK_OPERATOR").MapAllProperties();
        }
    }
}
