/*
 * Declares the employee and employee-group root entities and maps each one to its database table.
 * CustomEmployee only adds entity attributes to Employee. EmployeeGroup defines two string
 * properties, Code and Name, through registered Property fields, so reads and writes go through
 * GetProperty and SetProperty. Each config class overrides ConfigMeta to map its entity's
 * properties to columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Common.Organizations;

namespace CYVIVO.Common.Employees
{
    /// <summary>
    /// 员工实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery(typeof(OrgCriteriaProvider))]
    [Label("员工")]
    public class CustomEmployee : Employee
    {
    }

    /// <summary>
    /// 员工实体配置
    /// </summary>
    class EmployeeConfig : EntityConfig<Employee>
    {
        /// <summary>
        /// The config targets the base type Employee, not CustomEmployee. All properties are mapped
        /// by convention first; the Property calls that follow then set options on single columns.
        /// </summary>
        protected override void ConfigMeta()
        {
            //每个属性映射到表中的某个字段,使用惯例命名字段的可以通过下面的方法进行快捷配置,不需要特殊命名的字段可以通过MapProperty方法进行配置，
            Meta.MapTable("RES_EMP").MapAllProperties();
            //忽略用户外键关联，用户看具体业务场景判断是否需要建立用户关联
            Meta.Property(Employee.UserIdProperty).MapColumn().IgnoreFK();
            // CreateBy and UpdateBy, inherited from DataEntity, keep their columns but get no
            // foreign key, the same as UserId.
            Meta.Property(DataEntity.CreateByProperty).MapColumn().IgnoreFK();
            Meta.Property(DataEntity.UpdateByProperty).MapColumn().IgnoreFK();
            // Email values are limited to a 200-length column.
            Meta.Property(Employee.EmailProperty).MapColumn().HasLength(200);

            this.Meta.DisableInvOrg();
            this.Meta.EnablePhantoms();
        }
    }


    /// <summary>
    /// 员工组实体类
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("员工")]
    [DisplayMember(nameof(EmployeeGroup.Code))]
    [QueryMembers(nameof(EmployeeGroup.Name))]
    public class EmployeeGroup : DataEntity
    {
        #region 编码
        /// <summary>
        /// Code must be present, unique and at most 80 characters long. It is also the entity's
        /// display member.
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<EmployeeGroup>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }
        #endregion

        #region 名称
        /// <summary>
        /// Name has the same rules as Code: it is required, unique and at most 80 characters. It is
        /// the member used for queries.
        /// </summary>
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<EmployeeGroup>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }
        #endregion
    }
    /// <summary>
    /// 员工组实体配置
    /// </summary>
    class EmployeeGroupConfig : EntityConfig<EmployeeGroup>
    {
        protected override void ConfigMeta()
        {

            //每个属性映射到表中的某个字段,使用惯例命名字段的可以通过下面的方法进行快捷配置,不需要特殊命名的字段可以通过MapProperty方法进行配置，
            Meta.MapTable("RES_EMP_GROUP").MapAllProperties();
            // The group table gets convention mapping only, with no per-column overrides.
            this.Meta.EnablePhantoms();
        }
    }
}
