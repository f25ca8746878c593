using CYVIVO.Domain;

namespace CYVIVO.Common.AttachPropertys
{
  /// <summary>
  /// 附加属性仓储接口。
  /// </summary>
  internal interface IAttachPropertyRepository
  {
    /// <summary>
    /// 获取附加属性集合，如果没有，返回空集合。
    /// </summary>
    /// <param name="ownerType">附加属性的拥有者类型。</param>
    /// <param name="ownerId">附加属性的拥有者的关键字。</param>
    /// <returns>附加属性集合。</returns>
    IEntityList GetAttachPropertyList(string ownerType, int ownerId);
  }
}
