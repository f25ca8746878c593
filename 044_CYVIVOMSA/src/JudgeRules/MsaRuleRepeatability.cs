/*
 * Defines one row of a GRR judge rule. A row holds two percentage values limited to 0–100, a range
 * comparison type, a judge result and a description. It is a child of MsaJudgeRule through a
 * parent reference. The validation classes require ScopeCompareType and JudgeResult on add and
 * update, even though both are declared nullable here. MsaRuleRepeatabilityService turns these
 * rows into RuleRepeatabilityModel values, which keep only the comparison type, the two values and
 * the judge result.
 */
using CYVIVO.Common;
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Core.Common.Dao;
using System.ComponentModel;
using CYVIVO.MSA.Algorithms.DataModels;
using CYVIVO.MSA.Common;
using CYVIVO.Services;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.MSA.JudgeRules
{
    [Serializable]
    [ChildEntity]
    [Label("重复性和再现性")]
    public class MsaRuleRepeatability : DataEntity
    {
        /// <summary>
        /// 值1（%）
        /// </summary>
        [Label("值1（%）")]
        [MaxValue(100)]
        [MinValue(0)]
        public static readonly Property<double?> Value1Property = P<MsaRuleRepeatability>.Register(e => e.Value1);
        /// <summary>
        /// MaxValue and MinValue bound Value1 to 0–100 inclusive when it is set. It is nullable, so
        /// it may also be left empty.
        /// </summary>
        public double? Value1
        {
            get { return GetProperty(Value1Property); }
            set { SetProperty(Value1Property, value); }
        }
        /// <summary>
        /// 值2（%）
        /// </summary>
        [Label("值2（%）")]
        [MaxValue(100)]
        [MinValue(0)]
        public static readonly Property<double?> Value2Property = P<MsaRuleRepeatability>.Register(e => e.Value2);
        /// <summary>
        /// Value2 has the same 0–100 bounds and nullability as Value1.
        /// </summary>
        public double? Value2
        {
            get { return GetProperty(Value2Property); }
            set { SetProperty(Value2Property, value); }
        }
        /// <summary>
        /// 说明
        /// </summary>
        [Label("说明")]
        [MaxLength(80)]
        public static readonly Property<string> DescriptionProperty = P<MsaRuleRepeatability>.Register(e => e.Description);
        /// <summary>
        /// Description is capped at 80 characters. It is not copied into RuleRepeatabilityModel.
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }
        /// <summary>
        /// 范围比较
        /// </summary>
        [Label("范围比较")]
        public static readonly Property<ScopeCompareType?> ScopeCompareTypeProperty = P<MsaRuleRepeatability>.Register(e => e.ScopeCompareType);
        /// <summary>
        /// ScopeCompareType is nullable here, but ScopeCompareTypeRule rejects null. For LessThan
        /// and GreaterThan, the rule also blocks adding a second row of that type to the same judge
        /// rule.
        /// </summary>
        public ScopeCompareType? ScopeCompareType
        {
            get { return GetProperty(ScopeCompareTypeProperty); }
            set { SetProperty(ScopeCompareTypeProperty, value); }
        }
        /// <summary>
        /// 判定
        /// </summary>
        [Label("判定")]
        public static readonly Property<AnalysisResult?> JudgeResultProperty = P<MsaRuleRepeatability>.Register(e => e.JudgeResult);
        /// <summary>
        /// JudgeResult is nullable here, but JudgeResultRule rejects a row without it.
        /// </summary>
        public AnalysisResult? JudgeResult
        {
            get { return GetProperty(JudgeResultProperty); }
            set { SetProperty(JudgeResultProperty, value); }
        }
        /// <summary>
        /// GRR判定规则
        /// </summary>
        public static readonly IRefIdProperty MsaJudgeRuleIdProperty = P<MsaRuleRepeatability>.RegisterRefId(e => e.MsaJudgeRuleId, ReferenceType.Parent);
		/// <summary>
		/// Non-nullable Parent reference, so each row must belong to one MsaJudgeRule. Validation
		/// messages read that rule's Code through MsaJudgeRule.
		/// </summary>
		public double MsaJudgeRuleId
		{
			get { return (double)GetRefId(MsaJudgeRuleIdProperty); }
            set { SetRefId(MsaJudgeRuleIdProperty, value); }
		}
        public static readonly RefEntityProperty<MsaJudgeRule> MsaJudgeRuleProperty = P<MsaRuleRepeatability>.RegisterRef(e => e.MsaJudgeRule, MsaJudgeRuleIdProperty);
        public MsaJudgeRule MsaJudgeRule
        {
            get { return GetRefEntity(MsaJudgeRuleProperty); }
            set { SetRefEntity(MsaJudgeRuleProperty, value); }
        }
    }
}
