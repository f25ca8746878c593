/*
 * Holds two switches for the patrol-inspection check-value module. One says whether report filling
 * merges the qualitative and quantitative tabs, and the other says whether qualitative items
 * accept measured values. Both are bool values stored through GetProperty and SetProperty, and the
 * class inherits everything else from ConfigValue.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Configs;
using CYVIVO.Common.NumberRules;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.PQC.Configs
{
  /// <summary>
  /// 巡检检查值模块配置_用于填写报告是否合并定性、定量页签配置值
  /// </summary>
  [RootEntity]
  [Serializable]
  [Label("填写报告是否合并定性、定量页签配置值")]
  public class PatrolInspCheckValueConfigValue : ConfigValue
  {
    /// <summary>
    /// 合并定性定量页签
    /// </summary>
    [Label("合并定性定量页签")]
    public static readonly Property<bool> IsMergeTagProperty = P<PatrolInspCheckValueConfigValue>.Register(e => e.IsMergeTag);
    public bool IsMergeTag
    {
      get { return GetProperty(IsMergeTagProperty); }
      set { SetProperty(IsMergeTagProperty, value); }
    }

    /// <summary>
    /// 定性可输入测量值
    /// </summary>
    [Label("定性可输入测量值")]
    public static readonly Property<bool> IsQualitativeCheckValuesProperty = P<PatrolInspCheckValueConfigValue>.Register(e => e.IsQualitativeCheckValues);
    /// <summary>
    /// This flag is independent of IsMergeTag, so either one can be set alone.
    /// </summary>
    public bool IsQualitativeCheckValues
    {
      get { return GetProperty(IsQualitativeCheckValuesProperty); }
      set { SetProperty(IsQualitativeCheckValuesProperty, value); }
    }
  }
}
