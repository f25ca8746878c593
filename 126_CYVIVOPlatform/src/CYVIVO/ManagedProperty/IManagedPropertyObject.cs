namespace CYVIVO.ManagedProperty
{
    /// <summary>
    /// 拥有托管属性、可按属性读取值的对象
    /// </summary>
    public interface IManagedPropertyObject
    {
        /// <summary>读取托管属性的值</summary>
        object GetProperty(IManagedProperty property);
    }
}

namespace CYVIVO.Domain
{
    /// <summary>
    /// 实体可按托管属性读取值
    /// </summary>
    public abstract partial class Entity : CYVIVO.ManagedProperty.IManagedPropertyObject
    {
    }
}
