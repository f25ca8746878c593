/*
 * Places one employee in one department as a root record, with a main-department flag and the
 * positions held there. The department and employee are kept as double ids with entity properties
 * registered over them: the department link is Strong and the employee link Weak. Getter-only view
 * properties read the employee name, the employee's user code and the department name along
 * reference paths. Positions held are kept two ways. They appear as Org2Emp2Position child rows
 * and as two text fields, Positions and PositionIds. The config gives only Positions a table
 * column.
 */
using CYVIVO.Common.Employees;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    /// 部门人员
    /// </summary>
    [LabelAttribute("部门人员")]
    [Serializable]
    [RootEntity]
    public class Org2Employee : DataEntity
    {
        /// <summary>
        /// 部门-外键关联属性
        /// </summary>
        [LabelAttribute("部门")]
        public static readonly IRefIdProperty OrganizationIdProperty = P<Org2Employee>.RegisterRefId<double>(e => e.OrganizationId, ReferenceType.Strong);

        /// <summary>
        /// 部门-外键关联属性
        /// </summary>
        public double OrganizationId
        {
            // The untyped value from GetRefId is cast to double, the type passed to RegisterRefId.
            get { return (double)this.GetRefId(OrganizationIdProperty); }
            set { this.SetRefId(OrganizationIdProperty, value); }
        }
        /// <summary>
        /// 部门-实体关联属性
        /// </summary>
        public static readonly RefEntityProperty<Organization> OrganizationProperty = P<Org2Employee>.RegisterRef<Organization>(e => e.Organization, OrganizationIdProperty);

        /// <summary>
        /// 部门-实体关联属性
        /// </summary>
        public Organization Organization
        {
            get { return GetRefEntity(OrganizationProperty); }
            set { this.SetRefEntity(OrganizationProperty, value); }
        }

        /// <summary>
        /// 员工-非映射属性
        /// </summary>
        [LabelAttribute("员工名称")]
        public static readonly Property<string> EmployeeNameProperty = P<Org2Employee>.RegisterView(e => e.EmployeeName, p => p.Employee.Name);
        /// <summary>
        /// 员工-映射属性
        /// </summary>
        public string EmployeeName
        {
            // Computed from the Employee.Name path registered above, which is why there is no
            // setter.
            get { return GetProperty(EmployeeNameProperty); }
        }
        /// <summary>
        /// 用户帐户-非映射属性
        /// </summary>
        [LabelAttribute("登录帐户")]
        public static readonly Property<string> UserCodeProperty = P<Org2Employee>.RegisterView(e => e.UserCode, p => p.Employee.User.Code);
        /// <summary>
        /// 用户帐户-映射属性
        /// </summary>
        public string UserCode
        {
            // Reads two references deep, from the employee to its User and then to that User's
            // Code, so it needs both links to resolve.
            get { return GetProperty(UserCodeProperty); }
        }
        /// <summary>
        /// 部门名称-非映射属性
        /// </summary>
        [LabelAttribute("部门名称")]
        public static readonly Property<string> OrganizationNameProperty = P<Org2Employee>.RegisterView(e => e.OrganizationName, p => p.Organization.Name);
        /// <summary>
        /// 部门名称-映射属性
        /// </summary>
        public string OrganizationName
        {
            // Follows the Organization reference, so it reflects whichever department
            // OrganizationId points at.
            get { return GetProperty(OrganizationNameProperty); }
        }

        /// <summary>
        /// 是否主部门-属性
        /// </summary>
        [LabelAttribute("是否主部门")]
        public static readonly Property<bool> IsMainDepartmentProperty = P<Org2Employee>.Register(e => e.IsMainDepartment);
        /// <summary>
        /// 是否主部门-属性
        /// </summary>
        public bool IsMainDepartment
        {
            // A plain registered flag, stored in its own column under MapAllProperties.
            get { return GetProperty(IsMainDepartmentProperty); }
            set { SetProperty(IsMainDepartmentProperty, value); }
        }

        /// <summary>
        /// 员工-外键关联属性
        /// </summary>
        [LabelAttribute("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<Org2Employee>.RegisterRefId<double>(e => e.EmployeeId, ReferenceType.Weak);

        /// <summary>
        /// 员工-外键关联属性
        /// </summary>
        public double EmployeeId
        {
            // Registered as a Weak reference, in contrast to the Strong department reference
            // above.
            get { return (double)this.GetRefId(EmployeeIdProperty); }
            set { this.SetRefId(EmployeeIdProperty, value); }
        }
        /// <summary>
        /// 员工-实体关联属性
        /// </summary>
        [LabelAttribute("员工")]
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<Org2Employee>.RegisterRef<Employee>(e => e.Employee, EmployeeIdProperty);

        /// <summary>
        /// 员工-实体关联属性
        /// </summary>
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { this.SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 岗位-实体关联列表属性
        /// </summary>
        public static readonly ListProperty<EntityList<Org2Emp2Position>> Org2Emp2PositionListProperty = P<Org2Employee>.RegisterList<EntityList<Org2Emp2Position>>(e => e.Org2Emp2PositionList);

        /// <summary>
        /// 岗位-实体关联列表属性
        /// </summary>
        public EntityList<Org2Emp2Position> Org2Emp2PositionList
        {
            // GetLazyList loads the child Org2Emp2Position rows on first access rather than with
            // this record. With no setter, callers work on the returned list itself.
            get { return GetLazyList(Org2Emp2PositionListProperty); }
        }

        /// <summary>
        /// 多岗位名称
        /// </summary>
        [LabelAttribute("多岗位")]
        [MaxLength(2000)]
        public static readonly Property<string> PositionsProperty = P<Org2Employee>.Register(e => e.Positions);
        /// <summary>
        /// 多岗位名称
        /// </summary>
        public string Positions
        {
            // Holds position names as one text value of up to 2000 characters. Nothing in this
            // class derives it from Org2Emp2PositionList, so the two are set separately.
            get { return this.GetProperty(PositionsProperty); }
            set { this.SetProperty(PositionsProperty, value); }
        }
        /// <summary>
        /// 多岗位Id
        /// </summary>
        [LabelAttribute("多岗位")]
        [MaxLength(2000)]
        public static readonly Property<string> PositionIdsProperty = P<Org2Employee>.Register(e => e.PositionIds);
        /// <summary>
        /// 多岗位Id
        /// </summary>
        public string PositionIds
        {
            // Has the same 2000-character limit, but the config excludes it with DontMapColumn.
            // Its value therefore lives only on the in-memory entity and has no table column.
            get { return this.GetProperty(PositionIdsProperty); }
            set { this.SetProperty(PositionIdsProperty, value); }
        }
    }

    /// <summary>
    /// Configures Org2Employee despite the different name in the class name.
    /// </summary>
    internal class OrganizationUserConfig : EntityConfig<Org2Employee>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
        }
        protected override void ConfigMeta()
        {
            // Maps every registered property to RES_ORG2EMPLOYEE, including the derived view
            // properties' declarations and Positions.
            Meta.MapTable("RES_ORG2EMPLOYEE").MapAllProperties();
            // Comes after MapAllProperties, which maps every registered property, and takes
            // PositionIds back out of that set.
            Meta.DontMapColumn(Meta.Property(Org2Employee.PositionIdsProperty));
            //无库存组织限制
            Meta.DisableInvOrg();
            //启用业务模型树
            Meta.EnablePhantoms();
        }
    }
}
