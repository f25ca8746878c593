using System.Collections.Generic;
using CYVIVO.Domain;

namespace CYVIVO.Common.AttachPropertys
{
  /// <summary>
  /// 附加属性数据源提供者委托。
  /// </summary>
  public delegate AttachValueSourceList AttachValueSourceProvider(string sourceType);

  /// <summary>
  /// 附加属性数据源提供者接口。
  /// </summary>
  public interface IAttachValueSourceProvider
  {
    /// <summary>
    /// 获取数据源类型。
    /// </summary>
    /// <returns>数据源集合。</returns>
    IEnumerable<AttachValueSourceType> GetSourceTypes();

    /// <summary>
    /// 获取附加属性数据源提供程序。
    /// </summary>
    AttachValueSourceProvider AttachValueSourceProvider { get; }
  }
}
