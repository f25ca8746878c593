/*
 * Persisted root entity for a turnover rule. It holds a code and name used for lookup, an enable
 * state, a default flag, optional warehouse, customer and order-type scopes, and a list of child
 * detail rows. RuleController finds these rules by Name or Code, by IsDefault, or by matching the
 * three scope fields. TurnOverRuleConfig maps the entity with all its registered properties to a
 * table.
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
    /// 周转规则。<br />
    /// Rule that orders and limits the lots an allocation may use (first in first out and similar turnover orders).
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("周转规则")]
    public class TurnOverRule : DataEntity
    {
        /// <summary>
        /// Required, at most 80 characters. GetTurnOverRule matches its argument against Code as
        /// well as Name, so a code equal to another rule's name makes that lookup depend on query
        /// order.
        /// </summary>
        [Label("编码")]
        [Required]
        [MaxLength(80)]
        public static readonly Property<string> CodeProperty = P<TurnOverRule>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// Required, at most 200 characters; it is also the display member given in the class
        /// attributes.
        /// </summary>
        [Label("名称")]
        [Required]
        [MaxLength(200)]
        public static readonly Property<string> NameProperty = P<TurnOverRule>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("状态")]
        public static readonly Property<State> StateProperty = P<TurnOverRule>.Register(e => e.State);
        /// <summary>
        /// 状态：只有可用的规则会被选中。
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// GetTurnOverRuleData uses the first rule with this flag set when the name lookup fails
        /// and useDefault is true.
        /// </summary>
        [Label("是否默认")]
        public static readonly Property<bool> IsDefaultProperty = P<TurnOverRule>.Register(e => e.IsDefault);
        /// <summary>
        /// 是否默认：没有其它规则适用时使用的规则。
        /// </summary>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }
        /// <summary>
        /// Matches in RuleController treats null here as a wildcard, and each set scope field among
        /// the three adds 1 to the rule's Specificity.
        /// </summary>
        [Label("仓库")]
        public static readonly Property<double?> WarehouseIdProperty = P<TurnOverRule>.Register(e => e.WarehouseId);
        /// <summary>
        /// 适用仓库：为空时适用于所有仓库。
        /// </summary>
        public double? WarehouseId
        {
            get { return GetProperty(WarehouseIdProperty); }
            set { SetProperty(WarehouseIdProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<double?> CustomerIdProperty = P<TurnOverRule>.Register(e => e.CustomerId);
        /// <summary>
        /// 适用客户：为空时适用于所有客户。
        /// </summary>
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        /// <summary>
        /// Nullable enum; like WarehouseId and CustomerId, it is one of the three scopes that
        /// GetFilterTurnOverRules checks.
        /// </summary>
        [Label("单据类型")]
        public static readonly Property<OrderType?> OrderTypeProperty = P<TurnOverRule>.Register(e => e.OrderType);
        /// <summary>
        /// 适用单据类型：为空时适用于所有单据类型。
        /// </summary>
        public OrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }

        /// <summary>
        /// The detail rows point back to this rule through TurnOverRuleDetail.TurnOverRuleId, which
        /// is registered as the parent reference.
        /// </summary>
        [Label("周转规则明细")]
        public static readonly ListProperty<EntityList<TurnOverRuleDetail>> DetailListProperty = P<TurnOverRule>.RegisterList(e => e.DetailList);
        /// <summary>
        /// 周转规则明细：按顺序执行。
        /// </summary>
        public EntityList<TurnOverRuleDetail> DetailList
        {
            // There is no setter; callers change the details by editing the returned list.
            get { return GetLazyList(DetailListProperty); }
        }
    }

    /// <summary>
    /// Table mapping for the entity, covering all of its registered properties.
    /// </summary>
    internal class TurnOverRuleConfig : EntityConfig<TurnOverRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
