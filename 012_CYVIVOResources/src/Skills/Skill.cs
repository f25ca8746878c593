/*
 * Defines Skill, an entity with a code and a name, and EmployeeSkill, whose rows each link one
 * Employee id to one Skill id. Each entity has a config class that maps it to its own table.
 * SkillController reads EmployeeSkill rows by employee id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Resources.Skills
{
    /// <summary>
    /// 技能
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("技能")]
    [DisplayMember("Name")]
    [QueryMembers("Code", "Name")]
    public class Skill : DataEntity
    {
        /// <summary>
        /// Required and NotDuplicate, so skill codes are unique by attribute, while names are only
        /// required.
        /// </summary>
        [Label("编码")]
        [Required]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<Skill>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        public static readonly Property<string> NameProperty = P<Skill>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    internal class SkillConfig : EntityConfig<Skill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_SKILL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// 员工技能：一行表示员工具备该技能
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("员工技能")]
    public class EmployeeSkill : DataEntity
    {
        /// <summary>
        /// Both ids are non-nullable doubles cast from GetRefId, so each row names exactly one
        /// employee and one skill. No attribute here prevents the same pair from being stored
        /// twice.
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<EmployeeSkill>.RegisterRefId(e => e.EmployeeId, ReferenceType.Normal);
        public double EmployeeId
        {
            get { return (double)GetRefId(EmployeeIdProperty); }
            set { SetRefId(EmployeeIdProperty, value); }
        }
        /// <summary>
        /// Navigation for EmployeeIdProperty. SkillProperty below pairs with SkillIdProperty in the
        /// same way.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<EmployeeSkill>.RegisterRef(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        [Label("技能")]
        public static readonly IRefIdProperty SkillIdProperty = P<EmployeeSkill>.RegisterRefId(e => e.SkillId, ReferenceType.Normal);
        public double SkillId
        {
            get { return (double)GetRefId(SkillIdProperty); }
            set { SetRefId(SkillIdProperty, value); }
        }
        public static readonly RefEntityProperty<Skill> SkillProperty = P<EmployeeSkill>.RegisterRef(e => e.Skill, SkillIdProperty);
        public Skill Skill
        {
            get { return GetRefEntity(SkillProperty); }
            set { SetRefEntity(SkillProperty, value); }
        }
    }

    internal class EmployeeSkillConfig : EntityConfig<EmployeeSkill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RES_EMP_SKILL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
