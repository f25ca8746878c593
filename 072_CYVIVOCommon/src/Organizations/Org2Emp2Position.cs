/*
 * Links one department-employee record to one position and is declared a child entity. Rows are
 * stored in RES_ORG2EMP2POSITION. Each link is kept as a double id property, with an entity
 * property registered over that id so both name the same reference. The owning Org2Employee is
 * registered as a Strong reference and the position as a Weak one.
 */
using CYVIVO.Common.Positions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    /// 部门员工岗位
    /// </summary>
    [LabelAttribute("部门员工岗位")]
    [Serializable]
    [ChildEntity]
    public class Org2Emp2Position : DataEntity
    {
        /// <summary>
        /// 岗位-外键关联属性
        /// </summary>
        public static readonly IRefIdProperty PositionIdProperty = P<Org2Emp2Position>.RegisterRefId<double>(e => e.PositionId, ReferenceType.Weak);

        /// <summary>
        /// 岗位-外键关联属性
        /// </summary>
        public double PositionId
        {
            // GetRefId hands back an untyped value, which is cast here to the double type the id
            // was registered with.
            get { return (double)this.GetRefId(PositionIdProperty); }
            set { this.SetRefId(PositionIdProperty, value); }
        }
        /// <summary>
        /// 岗位-实体关联属性
        /// </summary>
        public static readonly RefEntityProperty<Position> PositionProperty = P<Org2Emp2Position>.RegisterRef<Position>(e => e.Position, PositionIdProperty);

        /// <summary>
        /// 岗位-实体关联属性
        /// </summary>
        public Position Position
        {
            get { return GetRefEntity(PositionProperty); }
            set { this.SetRefEntity(PositionProperty, value); }
        }

        /// <summary>
        /// 部门员工-外键关联属性
        /// </summary>
        public static readonly IRefIdProperty Org2EmployeeIdProperty = P<Org2Emp2Position>.RegisterRefId<double>(e => e.Org2EmployeeId, ReferenceType.Strong);

        /// <summary>
        /// 部门员工-外键关联属性
        /// </summary>
        public double Org2EmployeeId
        {
            // Points at the Org2Employee parent, which exposes these rows through its lazily
            // loaded Org2Emp2PositionList.
            get { return (double)this.GetRefId(Org2EmployeeIdProperty); }
            set { this.SetRefId(Org2EmployeeIdProperty, value); }
        }
        /// <summary>
        /// 部门员工-实体关联属性
        /// </summary>
        public static readonly RefEntityProperty<Org2Employee> Org2EmployeeProperty = P<Org2Emp2Position>.RegisterRef<Org2Employee>(e => e.Org2Employee, Org2EmployeeIdProperty);

        /// <summary>
        /// 部门员工-实体关联属性
        /// </summary>
        public Org2Employee Org2Employee
        {
            get { return GetRefEntity(Org2EmployeeProperty); }
            set { this.SetRefEntity(Org2EmployeeProperty, value); }
        }
    }

    internal class Org2Emp2PositionConfig : EntityConfig<Org2Emp2Position>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties gives every registered property a column. Unlike the Org2Employee
            // config, nothing is taken back out afterwards.
            Meta.MapTable("RES_ORG2EMP2POSITION").MapAllProperties();
            // DisableInvOrg is called the same way in each config of these organization entities.
            Meta.DisableInvOrg();
            //启用业务模型树
            Meta.EnablePhantoms();
        }
    }
}
