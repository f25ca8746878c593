/*
 * Root link entity assigning employees to processes; the controller reads it to answer assignment
 * questions and to list an employee's processes. Both ids are nullable, so a row may lack either
 * side, and the controller queries skip such rows or never match them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 工序指派员工（员工的工序权限）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("工序员工")]
    public class ProcessEmployee : DataEntity
    {
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessEmployee>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        /// <summary>
        /// Nullable; GetProcesssByUserId drops rows where this has no value before loading
        /// processes.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessEmployee>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<ProcessEmployee>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        /// <summary>
        /// Nullable employee id; EmployeeHasProcess and GetProcessEmployees compare against it, so
        /// a row with null here is never found by them.
        /// </summary>
        public double? EmployeeId
        {
            get { return (double?)GetRefNullableId(EmployeeIdProperty); }
            set { SetRefNullableId(EmployeeIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<ProcessEmployee>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }
    }

    /// <summary>
    /// MapTable() without an argument, so the table name comes from the framework default.
    /// </summary>
    internal class ProcessEmployeeConfig : EntityConfig<ProcessEmployee>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
