/*
 * Base for plan settings; subclasses fill themselves from a serialized string through Initialize.
 */
using CYVIVO.Domain;
using System;

namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 预警计划配置
  /// </summary>
  [Serializable]
  public abstract class AlertConfig : DataEntity
  {
    public abstract void Initialize(string value);
  }
}
