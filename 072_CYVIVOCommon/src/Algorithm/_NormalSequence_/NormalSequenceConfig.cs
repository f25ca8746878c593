/*
 * Settings for a normal sequence code segment, read from JSON in Initialize and written back by
 * ToString with the same four keys.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.JDynamics;
using CYVIVO.Logging;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Algorithm._NormalSequence_
{
  /// <summary>
  ///   常规序列编码段配置。
  /// </summary>
  [Serializable]
  [RootEntity]
  [DisplayMember(nameof(StartValue))]
  public class NormalSequenceConfig : SequenceConfig
  {
    /// <summary>
    ///   无效字符。
    /// </summary>
    [Label("无效字符")]
    public static readonly Property<string> DisableCharsProperty =
      P<NormalSequenceConfig>.Register<string>(e => e.DisableChars);

    public string DisableChars
    {
      get => GetProperty(DisableCharsProperty);
      set => SetProperty(DisableCharsProperty, value);
    }

    /// <summary>
    ///   进制
    /// </summary>
    [Label("进制")]
    public static readonly Property<SystemType> SystemTypeProperty =
      P<NormalSequenceConfig>.Register<SystemType>(e => e.SystemType);

    public SystemType SystemType
    {
      get => GetProperty(SystemTypeProperty);
      set => SetProperty(SystemTypeProperty, value);
    }

    public override void Initialize(string value)
    {
      // Empty or whitespace input leaves all current settings unchanged.
      if (value.IsNullOrWhiteSpace())
        return;

      try
      {
        dynamic jd = new JDynamic(value);
        StartValue = jd.StartValue;
        Step = jd.Step;
        // The cast accepts any integer, including values outside SystemType's members.
        SystemType = (SystemType)jd.SystemType;
        DisableChars = jd.DisableChars;
      }
      catch (Exception ex)
      {
        // Parse errors are only logged; settings assigned before the failing key keep their new
        // values.
        LogManager.Logger.Warn("编码规则编码段配置初始化警告。", ex);
      }
    }

    public override string ToString()
    {
      // StartValue and Step are written unquoted and SystemType as its number, and the doubled
      // braces become literal braces; for example, HEX writes "SystemType":1.
      return "{{\"StartValue\":{0},\"Step\":{1},\"SystemType\":{2},\"DisableChars\":\"{3}\"}}".FormatArgs(StartValue, Step, (int)SystemType, DisableChars);
    }
  }
}
