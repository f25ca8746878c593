using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 通用上下文。
  /// </summary>
  [Serializable]
  [RootEntity]
  public class AlertPlugContext : IContext
  {
    /// <summary>
    /// 预警计划配置
    /// </summary>
    public AlertConfig Config { get; set; }

    /// <summary>
    /// 数据
    /// </summary>
    public DataEntity Data { get; set; }
  }
}
