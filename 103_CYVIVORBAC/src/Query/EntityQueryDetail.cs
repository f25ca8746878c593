/*
 * Defines one row of a saved user query as a child entity of EntityQuery. A row is either a
 * condition group or a single condition, and a condition carries an operator, a comparison value
 * and its relation to the other conditions. Every value is read and written through a registered
 * managed property, so each static Property field and its instance accessor must stay paired.
 * EntityQueryDtlConfig maps the rows to SYS_USER_QUERY_DTL and enables tree support on them.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.Common.Signature;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Query;

namespace CYVIVO.RBAC.Query
{
     [Serializable]
    /// <summary>
    /// 查询条件详情
    /// </summary>
    [ChildEntity]
    [Label("查询条件详情")]
    public class EntityQueryDetail:DataEntity
    {
        /// <summary>
        /// 树ID
        /// </summary>
        [Label("树ID")]
        public static readonly Property<double> TreeIdProperty = P<EntityQueryDetail>.Register(e => e.TreeId);
        public double TreeId
        {
            get { return GetProperty(TreeIdProperty); }
            set { SetProperty(TreeIdProperty, value); }
        }

        /// <summary>
        /// 条件名
        /// </summary>
        [Label("条件名")]
        [Required]
        public static readonly Property<string> NameProperty = P<EntityQueryDetail>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 条件组类型
        /// </summary>
        [Label("条件组类型")]
        [Required]
        public static readonly Property<ConditionType> ConditionTypeProperty = P<EntityQueryDetail>.Register(e => e.ConditionType);
        /// <summary>
        /// ConditionType and Name are required. OperatorType and RelationType are nullable, so a
        /// row can be saved with neither set.
        /// </summary>
        public ConditionType ConditionType
        {
            get { return GetProperty(ConditionTypeProperty); }
            set { SetProperty(ConditionTypeProperty, value); }
        }

        /// <summary>
        /// 比较类型
        /// </summary>
        [Label("比较类型")]
        public static readonly Property<OperatorType?> OperatorTypeProperty = P<EntityQueryDetail>.Register(e => e.OperatorType);
        public OperatorType? OperatorType
        {
            get { return GetProperty(OperatorTypeProperty); }
            set { SetProperty(OperatorTypeProperty, value); }
        }
        /// <summary>
        /// 比较值
        /// </summary>
        [Label("比较值")]
        public static readonly Property<string> ValueProperty = P<EntityQueryDetail>.Register(e => e.Value);
        /// <summary>
        /// The comparison value is always stored as text, whichever operator the row uses.
        /// </summary>
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }
        /// <summary>
        /// 条件关系
        /// </summary>
        [Label("条件关系")]
        public static readonly Property<RelationType?> RelationTypeProperty = P<EntityQueryDetail>.Register(e => e.RelationType);
        public RelationType? RelationType
        {
            get { return GetProperty(RelationTypeProperty); }
            set { SetProperty(RelationTypeProperty, value); }
        }

        /// <summary>
        /// This id is registered as a Parent reference and ties each detail row to its owning
        /// EntityQuery. EntityQueryProperty below is registered on top of it, so the two must be
        /// changed together.
        /// </summary>
        public static readonly IRefIdProperty EntityQueryIdProperty = P<EntityQueryDetail>.RegisterRefId(e => e.EntityQueryId, ReferenceType.Parent);
        public double EntityQueryId
        {
            // The stored reference id is cast to double on the way out.
            get { return (double)GetRefId(EntityQueryIdProperty); }
            set { SetRefId(EntityQueryIdProperty, value); }
        }

        public static readonly RefEntityProperty<EntityQuery> EntityQueryProperty = P<EntityQueryDetail>.RegisterRef(e => e.EntityQuery, EntityQueryIdProperty);
        /// <summary>
        /// 实体查询
        /// </summary>
        public EntityQuery EntityQuery
        {
            get { return GetRefEntity(EntityQueryProperty); }
            set { SetRefEntity(EntityQueryProperty, value); }
        }

    }
    internal class EntityQueryDtlConfig : EntityConfig<EntityQueryDetail>
    {
        /// <summary>
        /// Maps every registered property of EntityQueryDetail to a column of SYS_USER_QUERY_DTL,
        /// then switches on phantom and tree support for the entity in the same metadata pass.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_USER_QUERY_DTL").MapAllProperties();

            Meta.EnablePhantoms();
            Meta.SupportTree();
        }
    }

}
