/*
 * Associates a department with a position as its own root record in RES_ORG2POSITION. Both links
 * are double ids with entity properties registered over them. The organization link is Strong and
 * the position link Weak. Three getter-only view properties read the position code, the position
 * name and the organization name through those references.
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
    /// 组织关联岗位
    /// </summary>
    [LabelAttribute("组织关联岗位")]
    [Serializable]
    [RootEntity]
    public class Org2Position : DataEntity
    {
        /// <summary>
        /// 组织-外键关联属性
        /// </summary>
        public static readonly IRefIdProperty OrganizationIdProperty = P<Org2Position>.RegisterRefId<double>(e => e.OrganizationId, ReferenceType.Strong);

        /// <summary>
        /// 组织-外键关联属性
        /// </summary>
        public double OrganizationId
        {
            // GetRefId returns an untyped value that is cast to the double the id was registered
            // with.
            get { return (double)this.GetRefId(OrganizationIdProperty); }
            set { this.SetRefId(OrganizationIdProperty, value); }
        }
        /// <summary>
        /// 组织-实体关联属性
        /// </summary>
        public static readonly RefEntityProperty<Organization> OrganizationProperty = P<Org2Position>.RegisterRef<Organization>(e => e.Organization, OrganizationIdProperty);

        /// <summary>
        /// 组织-实体关联属性
        /// </summary>
        public Organization Organization
        {
            get { return GetRefEntity(OrganizationProperty); }
            set { this.SetRefEntity(OrganizationProperty, value); }
        }

        /// <summary>
        /// 岗位-外键关联属性
        /// </summary>
        public static readonly IRefIdProperty PositionIdProperty = P<Org2Position>.RegisterRefId<double>(e => e.PositionId, ReferenceType.Weak);
        /// <summary>
        /// 岗位-外键关联属性
        /// </summary>
        public double PositionId
        {
            // Registered as a Weak reference, while the organization link above is Strong.
            get { return (double)this.GetRefId(PositionIdProperty); }
            set { this.SetRefId(PositionIdProperty, value); }
        }
        /// <summary>
        /// 岗位-实体关联属性
        /// </summary>
        public static readonly RefEntityProperty<Position> PositionProperty = P<Org2Position>.RegisterRef<Position>(e => e.Position, PositionIdProperty);

        /// <summary>
        /// 岗位-实体关联属性
        /// </summary>
        public Position Position
        {
            get { return GetRefEntity(PositionProperty); }
            set { this.SetRefEntity(PositionProperty, value); }
        }
        /// <summary>
        /// 岗位编码
        /// </summary>
        [LabelAttribute("岗位编码")]
        public static readonly Property<string> PositionCodeProperty = P<Org2Position>.RegisterView(e => e.PositionCode, p => p.Position.Code);

        /// <summary>
        /// 岗位编码
        /// </summary>
        public string PositionCode
        {
            // Derived from Position.Code along the Position reference, so it follows whichever
            // position PositionId currently points at.
            get { return GetProperty(PositionCodeProperty); }
        }

        /// <summary>
        /// 岗位名称
        /// </summary>
        [LabelAttribute("岗位名称")]
        public static readonly Property<string> PositionNameProperty = P<Org2Position>.RegisterView(e => e.PositionName, p => p.Position.Name);

        /// <summary>
        /// 岗位名称
        /// </summary>
        public string PositionName
        {
            // Read along the Position reference, like PositionCode, and likewise has no setter.
            get { return GetProperty(PositionNameProperty); }
        }

        /// <summary>
        /// Unlike the two view properties above, this one reads from the Organization side of the
        /// link.
        /// </summary>
        [LabelAttribute("组织名称")]
        public static readonly Property<string> OrganizationNameProperty = P<Org2Position>.RegisterView(e => e.OrganizationName, p => p.Organization.Name);
        /// <summary>
        /// 组织名称
        /// </summary>
        public string OrganizationName
        {
            get { return GetProperty(OrganizationNameProperty); }
        }
    }

    internal class Org2PositionConfig : EntityConfig<Org2Position>
    {
        protected override void ConfigMeta()
        {
            // A separate root table, unlike Org2Emp2Position, which is declared a child entity.
            Meta.MapTable("RES_ORG2POSITION").MapAllProperties();
            Meta.DisableInvOrg();
            //启用业务模型树
            Meta.EnablePhantoms();
        }
    }
}
