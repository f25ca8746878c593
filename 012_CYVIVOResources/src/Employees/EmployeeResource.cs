/*
 * Defines the permission row that lets an employee work on a production resource, stored in
 * RES_EMP_RESOURCE. UserHasResource checks for a row matching both employee and resource.
 * GetEmployeeResources loads every row for a set of employees.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 员工的生产资源权限：一行表示员工可在该生产资源上作业
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("员工资源权限")]
    public class EmployeeResource : DataEntity
    {
        /// <summary>
        /// 员工
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<EmployeeResource>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        /// <summary>
        /// The stored reference id is cast to a non-nullable double, so every row names one
        /// employee. UserHasResource only asks whether at least one row exists, so repeated pairs
        /// give the same answer.
        /// </summary>
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<EmployeeResource>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        [Label("生产资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<EmployeeResource>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// Refers to a WipResource; UserHasResource compares this id with its resourceId argument.
        /// </summary>
        public double ResourceId
        {
            get { return (double)GetRefId(ResourceIdProperty); }
            set { SetRefId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<EmployeeResource>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }
    }

    internal class EmployeeResourceConfig : EntityConfig<EmployeeResource>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_EMP_RESOURCE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
