using System;

namespace CYVIVO.Common.Alert
{
  /// <summary>
  /// 预警计划插件标注
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class AlertAttribute : Attribute
  {
    /// <summary>
    /// The argument order differs from the assignment order; resultType is the third argument.
    /// </summary>
    public AlertAttribute(string name, Type configType, Type resultType, string remark) 
    {
      Name = name;
      ConfigType = configType;
      Remark = remark;
      ResultType = resultType;
    }
    /// <summary>
    /// 名称
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// 预警计划配置
    /// </summary>
    public Type ConfigType { get; private set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string Remark { get; private set; }

    /// <summary>
    /// 预警结果数据
    /// </summary>
    public Type ResultType { get; private set; }
  }
}
