/*
 * Defines the permission row that links an employee to an enterprise-model node, stored in
 * RES_EMP_ENTERPRISE. EmployeeController and EmployeeEnterpriseSelectController use Exists
 * subqueries over these rows to decide which employees belong to which factories.
 */
using System;
using CYVIVO.DataAuth;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 员工的企业模型（工厂）权限：一行表示员工可操作该企业节点的数据
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("员工企业权限")]
    [EmployeeAuth(nameof(EmployeeId), nameof(EnterpriseId))]
    public class EmployeeEnterprise : DataEntity
    {
        /// <summary>
        /// 员工
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<EmployeeEnterprise>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        /// <summary>
        /// The getter casts the stored reference id to a non-nullable double, so each row is
        /// treated as always naming one employee. The same holds for EnterpriseId.
        /// </summary>
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }
        /// <summary>
        /// Paired with EmployeeIdProperty; the entity and the id describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<EmployeeEnterprise>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 企业模型节点
        /// </summary>
        [Label("企业模型")]
        public static readonly IRefIdProperty EnterpriseIdProperty = P<EmployeeEnterprise>.RegisterRefId(e => e.EnterpriseId, ReferenceType.Normal);
        public double EnterpriseId
        {
            get { return (double)GetRefId(EnterpriseIdProperty); }
            set { SetRefId(EnterpriseIdProperty, value); }
        }
        public static readonly RefEntityProperty<Enterprise> EnterpriseProperty = P<EmployeeEnterprise>.RegisterRef(e => e.Enterprise, EnterpriseIdProperty);
        public Enterprise Enterprise
        {
            get { return GetRefEntity(EnterpriseProperty); }
            set { SetRefEntity(EnterpriseProperty, value); }
        }
    }

    internal class EmployeeEnterpriseConfig : EntityConfig<EmployeeEnterprise>
    {
        protected override void ConfigMeta()
        {
            // An employee with no rows in this table gets no factories from the factory permission
            // queries.
            Meta.MapTable("RES_EMP_ENTERPRISE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
