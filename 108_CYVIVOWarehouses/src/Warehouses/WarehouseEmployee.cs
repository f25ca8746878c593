/*
 * Records that an employee may work in a warehouse. Each row is a child of its Warehouse and
 * refers to an Employee. Every reference has an id property plus an entity property built on it.
 * Read-only view properties show the employee code and name and the warehouse code by following
 * those references. GetEmployeeWarehouseIds and GetEmployeesByWarehouse read these rows, and the
 * config maps them to WH_EMPLOYEE.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 仓库人员：人员可操作的仓库（数据权限按仓库过滤时用）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("仓库人员")]
    [DisplayMember(nameof(EmployeeCode))]
    public class WarehouseEmployee : DataEntity
    {
        /// <summary>
        /// 仓库
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<WarehouseEmployee>.RegisterRefId(e => e.WarehouseId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, which makes the warehouse this row's owning
        /// parent.
        /// </summary>
        public double WarehouseId
        {
            // GetRefId's result is cast to double on read, matching the double ids that the
            // controller queries with.
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// The entity reference is bound to WarehouseIdProperty, so the Warehouse here and
        /// WarehouseId describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<WarehouseEmployee>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// 人员
        /// </summary>
        [Label("人员")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<WarehouseEmployee>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        /// <summary>
        /// A Normal reference: the employee is referred to but does not own this row.
        /// </summary>
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<WarehouseEmployee>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 人员编码
        /// </summary>
        [Label("人员编码")]
        public static readonly Property<string> EmployeeCodeProperty = P<WarehouseEmployee>.RegisterView(e => e.EmployeeCode, p => p.Employee.Code);
        /// <summary>
        /// There is no setter, because the value is derived from Employee.Code. It is also the
        /// DisplayMember for this entity.
        /// </summary>
        public string EmployeeCode
        {
            get { return GetProperty(EmployeeCodeProperty); }
        }

        /// <summary>
        /// 人员名称
        /// </summary>
        [Label("人员名称")]
        public static readonly Property<string> EmployeeNameProperty = P<WarehouseEmployee>.RegisterView(e => e.EmployeeName, p => p.Employee.Name);
        public string EmployeeName
        {
            get { return GetProperty(EmployeeNameProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<WarehouseEmployee>.RegisterView(e => e.WarehouseCode, p => p.Warehouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

    }

    /// <summary>
    /// 仓库人员映射到表 WH_EMPLOYEE
    /// </summary>
    internal class WarehouseEmployeeConfig : EntityConfig<WarehouseEmployee>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property to WH_EMPLOYEE, with no column
            // excluded.
            Meta.MapTable("WH_EMPLOYEE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
