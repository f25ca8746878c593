/*
 * Child entity of an overdue rule: each row links the rule to one warehouse the rule applies to.
 * The rule id is registered as a Parent reference, which ties the row to its OverDueRule
 * aggregate. The warehouse is a Normal reference whose id registration is marked Required. The
 * config maps the class to a table with every registered property.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;

namespace CYVIVO.WMS.INV.OverDueRules
{
    /// <summary>
    /// 超期管理规则明细：规则适用的仓库
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("超期管理规则明细")]
    public class OverDueRuleDetail : DataEntity
    {
        /// <summary>
        /// 超期管理规则
        /// </summary>
        [Label("超期管理规则")]
        public static readonly IRefIdProperty OverDueRuleIdProperty = P<OverDueRuleDetail>.RegisterRefId(e => e.OverDueRuleId, ReferenceType.Parent);
        public double OverDueRuleId
        {
            // GetRefId returns an untyped value, so the id is cast to double; the property itself
            // is non-nullable.
            get { return (double)GetRefId(OverDueRuleIdProperty); }
            set { SetRefId(OverDueRuleIdProperty, value); }
        }
        /// <summary>
        /// Navigation property registered on OverDueRuleIdProperty, so the id and the entity
        /// describe the same parent reference.
        /// </summary>
        public static readonly RefEntityProperty<OverDueRule> OverDueRuleProperty = P<OverDueRuleDetail>.RegisterRef(e => e.OverDueRule, OverDueRuleIdProperty);
        /// <summary>
        /// 超期管理规则
        /// </summary>
        public OverDueRule OverDueRule
        {
            get { return GetRefEntity(OverDueRuleProperty); }
            set { SetRefEntity(OverDueRuleProperty, value); }
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [Required]
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<OverDueRuleDetail>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
        /// <summary>
        /// The Required attribute on the registration above makes a warehouse mandatory for each
        /// detail row.
        /// </summary>
        public double WarehouseId
        {
            get { return (double)GetRefId(WarehouseIdProperty); }
            set { SetRefId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Warehouse navigation registered on WarehouseIdProperty; id and entity stand for the same
        /// warehouse.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<OverDueRuleDetail>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        /// <summary>
        /// 仓库
        /// </summary>
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }
    }

    internal class OverDueRuleDetailConfig : EntityConfig<OverDueRuleDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps to a table with all registered properties, so a property added to this class
            // becomes a mapped column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
