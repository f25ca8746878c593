/*
 * Defines the stored root record for an allocation rule. It holds a code and name, a state, a
 * default flag, optional warehouse, customer and order-type values, a relation type for its lines,
 * and an ordered list of AssignRuleDetail children. Each field is a static descriptor registered
 * through P<AssignRule>. Each matching accessor only forwards to GetProperty or SetProperty, so
 * the class keeps no backing fields of its own. AssignRuleConfig then maps the type and its
 * registered properties to a table.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Strategy
{
    /// <summary>
    /// 分配规则。<br />
    /// Rule that decides from which stock an order line is allocated; callers pick the enabled one (item limit, filtered rules, then the default).
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("分配规则")]
    public class AssignRule : DataEntity
    {
        /// <summary>
        /// The Required and MaxLength attributes sit on the static descriptor, not on the Code
        /// accessor, so the 80-character cap is changed here. Name below follows the same layout
        /// with a cap of 200.
        /// </summary>
        [Label("编码")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<AssignRule>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        [Label("名称")]
        [Required]
        [MaxLength(200)]
        public static readonly Property<string> NameProperty = P<AssignRule>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<AssignRule>.Register(e => e.State);
        /// <summary>
        /// 状态：只有可用的规则会被选中。
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        [Label("是否默认")]
        public static readonly Property<bool> IsDefaultProperty = P<AssignRule>.Register(e => e.IsDefault);
        /// <summary>
        /// 是否默认：没有其它规则适用时使用的规则。
        /// </summary>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }
        /// <summary>
        /// WarehouseId and CustomerId are plain double? values, not RefId registrations. No
        /// Warehouse or Customer navigation is reachable from this entity, and null is the only
        /// stored way to leave either unset.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<AssignRule>.Register(e => e.WarehouseId);
        /// <summary>
        /// 适用仓库：为空时适用于所有仓库。
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<AssignRule>.Register(e => e.CustomerId);
        /// <summary>
        /// 适用客户：为空时适用于所有客户。
        /// </summary>
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<AssignRule>.Register(e => e.OrderType);
        /// <summary>
        /// 适用单据类型：为空时适用于所有单据类型。
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// RelationType is non-nullable, unlike OrderType above, so a rule has no null state for
        /// how its lines relate.
        /// </summary>
        [Label("明细关系")]
        public static readonly Property<RelationType> RelationTypeProperty = P<AssignRule>.Register(e => e.RelationType);
        /// <summary>
        /// 明细之间相互独立或相互配合
        /// </summary>
        public RelationType RelationType
        {
            get { return GetProperty(RelationTypeProperty); }
            set { SetProperty(RelationTypeProperty, value); }
        }

        /// <summary>
        /// The list is registered with RegisterList and read only through GetLazyList. It has no
        /// setter, so details are added to or removed from the returned EntityList rather than
        /// swapped out. Each child links back through its own AssignRuleId registered with
        /// ReferenceType.Parent.
        /// </summary>
        [Label("分配规则明细")]
        public static readonly ListProperty<EntityList<AssignRuleDetail>> AssignRuleDetailListProperty = P<AssignRule>.RegisterList(e => e.AssignRuleDetailList);
        /// <summary>
        /// 分配规则明细：按顺序执行。
        /// </summary>
        public EntityList<AssignRuleDetail> AssignRuleDetailList
        {
            get { return GetLazyList(AssignRuleDetailListProperty); }
        }
    }

    /// <summary>
    /// This config is internal, so only this assembly sees it. ConfigMeta chains MapTable and
    /// MapAllProperties with no list of fields, so adding a descriptor above needs no edit here.
    /// </summary>
    internal class AssignRuleConfig : EntityConfig<AssignRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
