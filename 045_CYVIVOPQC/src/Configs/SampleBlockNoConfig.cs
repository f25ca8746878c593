/*
 * Configures which numbering rule generates sample-block codes. SampleBlockNoConfig is the module
 * config for SampleBlockNoConfigValue and supplies a freshly constructed value as its default. The
 * value stores the rule as a nullable id paired with an entity reference and renders itself as
 * text through Display.
 */
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace CYVIVO.PQC.Configs
{
  [DisplayName("样块编码生成规则")]
  [Description("样块编码生成规则")]
  public class SampleBlockNoConfig : ModuleConfig<SampleBlockNoConfigValue>
  {
    /// <summary>
    /// Created once per config instance, and DefaultValue returns this same object on every read,
    /// so changes made to it are seen by later reads.
    /// </summary>
    private readonly SampleBlockNoConfigValue defaultValue = new SampleBlockNoConfigValue();

    public override SampleBlockNoConfigValue DefaultValue
    {
      get { return defaultValue; }
    }
  }

  /// <summary>
  /// 样块编码生成规则配置
  /// </summary>
  [RootEntity]
  [Serializable]
  public class SampleBlockNoConfigValue : ConfigValue
  {
    /// <summary>
    /// 编码规则
    /// </summary>
    [Label("编码规则")]
    public static readonly IRefIdProperty NumberRuleIdProperty = P<SampleBlockNoConfigValue>.RegisterRefId(e => e.NumberRuleId);
    public double? NumberRuleId
    {
      get { return GetRefNullableId(NumberRuleIdProperty); }
      set { SetRefNullableId(NumberRuleIdProperty, value); }
    }

    /// <summary>
    /// 编码规则
    /// </summary>
    public static readonly RefEntityProperty<CYVIVO.Common.NumberRules.NumberRule> NumberRuleProperty = P<SampleBlockNoConfigValue>.RegisterRef(e => e.NumberRule, NumberRuleIdProperty);
    /// <summary>
    /// Registered with NumberRuleIdProperty, pairing this entity reference with the stored id.
    /// </summary>
    public CYVIVO.Common.NumberRules.NumberRule NumberRule
    {
      get { return GetRefEntity(NumberRuleProperty); }
      set { SetRefEntity(NumberRuleProperty, value); }
    }

    /// <summary>
    /// Falls back to NIL when no rule entity is referenced; with a rule named R, the result is
    /// 编码规则:R.
    /// </summary>
    public override string Display()
    {
      string numberRule = "NIL";
      if (NumberRule != null)
      {
        numberRule = NumberRule.Name;
      }
      return "编码规则:{0}".FormatArgs(numberRule);
    }
  }
}
