/*
 * Defines the wave rule root entity, a coded and named record carrying a priority from 1 to 9, a
 * last wave time, an order type, a State and a lazily loaded list of WaveRuleDetail children.
 * WaveRuleConfig maps the entity to the WAVE_RULE table. Its properties use the same
 * registered-Property pattern, reading and writing through GetProperty and SetProperty.
 * WaveRuleCriteria is declared as its condition query type.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;
using CYVIVO.Common.Configs;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CommonConfigs = CYVIVO.Common.Configs.CommonConfigs;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 波次规则
    /// </summary>
    [CYVIVO.RootEntity]
    [EntityWithConfig(typeof(CommonConfigs.NoConfig))]
    [Serializable]
    [Label("波次规则")]
    [ConditionQueryType(typeof(WaveRuleCriteria))]
    public class WaveRule : CYVIVO.Domain.DataEntity, CYVIVO.Domain.IStateEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Required]
        [Label("编码")]
        [NotDuplicate]
        public static readonly CYVIVO.Domain.Property<String> CodeProperty = P<WaveRule>.Register(e => e.Code);
        /// <summary>
        /// Required together with NotDuplicate means each rule needs its own code; Name below
        /// carries the same pair of attributes.
        /// </summary>
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [Label("名称")]
        [NotDuplicate]
        public static readonly Property<string> NameProperty = P<WaveRule>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
        /// <summary>
        /// 描述
        /// </summary>
        [Label("描述")]
        public static readonly CYVIVO.Domain.Property<String> DescProperty = P<WaveRule>.Register(e => e.Desc);
        public String Desc
        {
            get { return GetProperty(DescProperty); }
            set { SetProperty(DescProperty, value); }
        }
        /// <summary>
        /// 执行优先级
        /// </summary>
        [Required]
        [MaxValue(9)]
        [MinValue(1)]
        [Label("执行优先级")]
        public static readonly CYVIVO.Domain.Property<int> PriorityProperty = P<WaveRule>.Register(e => e.Priority);
        /// <summary>
        /// MinValue(1) and MaxValue(9) bound this to the range 1 to 9 inclusive, so values such as
        /// 0 or 10 fall outside the declared limits.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        /// <summary>
        /// 上次波次时间
        /// </summary>
        [Label("上次波次时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> LastTimeProperty = P<WaveRule>.Register(e => e.LastTime);
        /// <summary>
        /// Nullable and without a Required attribute, so a rule can be saved while this is still
        /// empty.
        /// </summary>
        public DateTime? LastTime
        {
            get { return GetProperty(LastTimeProperty); }
            set { SetProperty(LastTimeProperty, value); }
        }

        /// <summary>
        /// 波次类型
        /// </summary>
        [Label("波次类型")]
        public static readonly CYVIVO.Domain.Property<OrderType> OrderTypeProperty = P<WaveRule>.Register(e => e.OrderType);
        public OrderType OrderType 
        { 
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        /// <summary>
        /// Registered with RegisterList and exposed without a setter; the getter calls GetLazyList,
        /// so the detail rows come from the list property instead of being assigned to the rule.
        /// </summary>
        public static readonly CYVIVO.Domain.ListProperty<CYVIVO.Domain.EntityList<WaveRuleDetail>> WaveRuleDetailListProperty = P<WaveRule>.RegisterList(e => e.WaveRuleDetailList);
        public CYVIVO.Domain.EntityList<WaveRuleDetail> WaveRuleDetailList
        {
            get { return GetLazyList(WaveRuleDetailListProperty); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<WaveRule>.Register(e => e.State);
        /// <summary>
        /// The class implements IStateEntity, and this property carries the State value for it.
        /// </summary>
        public State State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

    }

    /// <summary>
    /// Supplies the table mapping for WaveRule; MapAllProperties maps every registered property, so
    /// a newly registered property also needs a matching column in WAVE_RULE.
    /// </summary>
    internal class WaveRuleConfig : EntityConfig<WaveRule>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WAVE_RULE")
             .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
