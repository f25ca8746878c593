/*
 * Defines a child entity holding one online or offline operation for an employee: a parent
 * reference to the employee by id, plus an operation type. Each value is a registered managed
 * property whose accessors read and write through the base entity.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees.Enums;
using System;

namespace CYVIVO.Resources.Employees
{
	/// <summary>
	/// 员工上下线记录
	/// </summary>
	[ChildEntity]
	[Serializable]
	[Label("员工上下线记录")]
	public class EmployeeOnlineRecord : DataEntity
	{
        /// <summary>
		/// 员工
		/// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<EmployeeOnlineRecord>.RegisterRefId(e => e.EmployeeId, ReferenceType.Parent);
		public double EmployeeId
		{
			// The stored reference id is cast to double on read; the Parent reference type ties
			// each record to its owning employee.
			get { return (double)GetRefId(EmployeeIdProperty); }
			set { SetRefId(EmployeeIdProperty, value); }
		}


		public Employee Employee
		{
			get { return GetRefEntity(EmployeeProperty); }
			set { SetRefEntity(EmployeeProperty, value); }
		}

		/// <summary>
		/// Must stay below EmployeeIdProperty, because static fields initialize in textual order
		/// and this registration needs that property already set.
		/// </summary>
		public static readonly RefEntityProperty<Employee> EmployeeProperty = P<EmployeeOnlineRecord>.RegisterRef(e => e.Employee, EmployeeIdProperty);


        /// <summary>
		/// 操作类型
		/// </summary>
        [Label("操作类型")]

        public static readonly Property<OperationType> OperationTypeProperty = P<EmployeeOnlineRecord>.Register(e => e.OperationType);
        public OperationType OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { this.SetProperty(OperationTypeProperty, value); }
        }
    }
}
