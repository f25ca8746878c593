/*
 * Exposes a module setting for the proofing task code rule: ProofCodeGenConfig supplies a new
 * ProofCodeGenConfigValue as its default, and that value holds one optional reference to a
 * NumberRule, kept as a nullable id paired with the rule entity through RegisterRef.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using System;
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Proofs
{
    /// <summary>
    /// 任务编码生成配置
    /// </summary>
    [DisplayName("任务编码生成配置")]
    [Description("用于打样管理任务编码生成规则")]
    public class ProofCodeGenConfig : ModuleConfig<ProofCodeGenConfigValue>
    {
        /// <summary>
        /// 默认模块配置值
        /// </summary>
        public override ProofCodeGenConfigValue DefaultValue => new ProofCodeGenConfigValue();
    }

    /// <summary>  
    /// 任务编码生成配置
    /// </summary>
    [Serializable, RootEntity]
    public class ProofCodeGenConfigValue : ConfigValue
    {
        /// <summary>
        /// 编号规则Id
        /// </summary>
        [Label("属性名")]
        public static readonly IRefIdProperty NumberRuleIdProperty = P<ProofCodeGenConfigValue>.RegisterRefId<double>(e => e.NumberRuleId, ReferenceType.Normal);
        /// <summary>
        /// Nullable because the reference is registered as ReferenceType.Normal and read through
        /// GetRefNullableId; null means no number rule is chosen.
        /// </summary>
        public double? NumberRuleId
        {
            get { return (double?)GetRefNullableId(NumberRuleIdProperty); }
            set { SetRefNullableId(NumberRuleIdProperty, value); }
        }



        /// <summary>
        /// 编号规则
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<ProofCodeGenConfigValue>.RegisterRef<CYVIVO.Common.NumberRules.NumberRule>(e => e.NumberRule, NumberRuleIdProperty);
        /// <summary>
        /// Resolves the rule entity behind NumberRuleId, since NumberRuleProperty was registered
        /// against NumberRuleIdProperty.
        /// </summary>
        public CYVIVO.Common.NumberRules.NumberRule NumberRule
        {
            get { return GetRefEntity(NumberRuleProperty); }
            set { this.SetRefEntity(NumberRuleProperty, value); }
        }
    }
}
