/*
 * Defines one detail row of a dissipation rule. The row links the rule to a single dissipation
 * condition and keeps a variable, a condition and a value, all as text. Each link is a pair: a
 * double id property and an entity property registered against that same id. The five DRT
 * properties are views read through the DissipationCondition link, giving its unit name, type,
 * additional amount, way and variable. They have getters only, so they change only when the row
 * points to a different condition.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionSchedulings
{
    /// <summary>
    /// 草丝放耗规则明细。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("草丝放耗规则明细")]
    public class DissipationRuleDtl : DataEntity
    {
        /// <summary>
        /// 草丝放耗规则。
        /// </summary>
        [Label("草丝放耗规则")]
        public static readonly IRefIdProperty DissipationRuleIdProperty = P<DissipationRuleDtl>.RegisterRefId<double>(e => e.DissipationRuleId, ReferenceType.Strong);
        /// <summary>
        /// Id of the owning rule. The getter casts the value from GetRefId to double, which matches
        /// the double type argument the id property was registered with. This id is registered as a
        /// Strong reference, while the condition id below is Normal.
        /// </summary>
        public double DissipationRuleId
        {
            get { return (double)GetRefId(DissipationRuleIdProperty); }
            set { SetRefId(DissipationRuleIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the parent link, registered against DissipationRuleIdProperty, so the id
        /// and the entity describe the same rule.
        /// </summary>
        public static readonly RefEntityProperty<DissipationRule> DissipationRuleProperty = P<DissipationRuleDtl>.RegisterRef(e => e.DissipationRule, DissipationRuleIdProperty);
        public DissipationRule DissipationRule
        {
            get { return GetRefEntity(DissipationRuleProperty); }
            set { SetRefEntity(DissipationRuleProperty, value); }
        }

        /// <summary>
        ///  放耗条件。
        /// </summary>
        [Label("放耗条件")]
        public static readonly IRefIdProperty DissipationConditionIdProperty = P<DissipationRuleDtl>.RegisterRefId<double>(e => e.DissipationConditionId, ReferenceType.Normal);
        /// <summary>
        /// Id of the chosen condition. Every DRT view property below reads through this link, so
        /// changing it changes what all of them return.
        /// </summary>
        public double DissipationConditionId
        {
            get { return (double)GetRefId(DissipationConditionIdProperty); }
            set { SetRefId(DissipationConditionIdProperty, value); }
        }
        /// <summary>
        /// Entity side of the condition link, registered against DissipationConditionIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<DissipationCondition> DissipationConditionProperty = P<DissipationRuleDtl>.RegisterRef(e => e.DissipationCondition, DissipationConditionIdProperty);
        public DissipationCondition DissipationCondition
        {
            get { return GetRefEntity(DissipationConditionProperty); }
            set { SetRefEntity(DissipationConditionProperty, value); }
        }

        /// <summary>
        /// 变量。
        /// </summary>
        [Label("变量")]
        public static readonly Property<string> VariableProperty = P<DissipationRuleDtl>.Register(e => e.Variable);
        /// <summary>
        /// Variable, Condition and DissipationValue are free strings. Nothing on this entity checks
        /// them against DRTVariable or DRTDissipationType.
        /// </summary>
        public string Variable
        {
            get { return GetProperty(VariableProperty); }
            set { SetProperty(VariableProperty, value); }
        }
        /// <summary>
        ///  条件。
        /// </summary>
        [Label("条件")]
        public static readonly Property<string> ConditionProperty = P<DissipationRuleDtl>.Register(e => e.Condition);
        public string Condition
        {
            get { return GetProperty(ConditionProperty); }
            set { SetProperty(ConditionProperty, value); }
        }

        /// <summary>
        /// 变量值。
        /// </summary>
        [Label("变量值")]
        public static readonly Property<string> DissipationValueProperty = P<DissipationRuleDtl>.Register(e => e.DissipationValue);
        public string DissipationValue
        {
            get { return GetProperty(DissipationValueProperty); }
            set { SetProperty(DissipationValueProperty, value); }
        }

        /// <summary>
        /// 单位。
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> DRTUnitNameProperty = P<DissipationRuleDtl>.RegisterView(e => e.DRTUnitName, p => p.DissipationCondition.UnitName);
        /// <summary>
        /// Unit name read from DissipationCondition.UnitName. With no setter it cannot be assigned
        /// on this row.
        /// </summary>
        public string DRTUnitName
        {
            get { return GetProperty(DRTUnitNameProperty); }
        }

        /// <summary>
        /// 变量类型。
        /// </summary>
        [Label("变量类型")]
        public static readonly Property<DissipationType> DRTDissipationTypeProperty = P<DissipationRuleDtl>.RegisterView(e => e.DRTDissipationType, p => p.DissipationCondition.DissipationType);
        /// <summary>
        /// Type read from DissipationCondition.DissipationType rather than stored on this row.
        /// </summary>
        public DissipationType DRTDissipationType
        {
            get { return GetProperty(DRTDissipationTypeProperty); }
        }

        /// <summary>
        /// 额外增加。
        /// </summary>
        [Label("额外增加(kg)")]
        public static readonly Property<string> DRTAdditionalProperty = P<DissipationRuleDtl>.RegisterView(e => e.DRTAdditional, p => p.DissipationCondition.Additional);
        /// <summary>
        /// DRTAdditional comes from DissipationCondition.Additional and is a string, even though
        /// its label gives kilograms.
        /// </summary>
        public string DRTAdditional
        {
            get { return GetProperty(DRTAdditionalProperty); }
        }

        /// <summary>
        /// 方式。
        /// </summary>
        [Label("方式")]
        public static readonly Property<Way> DRTWayProperty = P<DissipationRuleDtl>.RegisterView(e => e.DRTWay, p => p.DissipationCondition.Way);
        public Way DRTWay
        {
            get { return GetProperty(DRTWayProperty); }
        }
        /// <summary>
        /// 变量DRT。
        /// </summary>
        [Label("变量DRT")]
        public static readonly Property<DissipationDefine> DRTVariableProperty = P<DissipationRuleDtl>.RegisterView(e => e.DRTVariable, p => p.DissipationCondition.Variable);
        /// <summary>
        /// DRTVariable is the DissipationDefine value of the condition's Variable, not the string
        /// Variable stored on this row.
        /// </summary>
        public DissipationDefine DRTVariable
        {
            get { return GetProperty(DRTVariableProperty); }
        }
    }
}
