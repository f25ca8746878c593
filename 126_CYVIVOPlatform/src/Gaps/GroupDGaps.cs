namespace CYVIVO.Api
{
    /// <summary>
    /// API 返回值的示例值提供者
    /// </summary>
    public interface IApiSampleValueProvider
    {
        /// <summary>示例值</summary>
        object GetValue();
    }
}

namespace CYVIVO.Services
{
    /// <summary>
    /// 远程服务的基类：由服务容器创建，公开的虚方法可由数据门户按名称调用
    /// </summary>
    public abstract class RemoteService
    {
    }
}

namespace CYVIVO
{
    /// <summary>
    /// JSON 序列化的扩展方法
    /// </summary>
    public static class GroupDJsonExtension
    {
        /// <summary>
        /// 序列化为 JSON 字符串
        /// </summary>
        public static string ToJson(this object obj)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 从 JSON 字符串反序列化；空串时为默认值
        /// </summary>
        public static T FromJson<T>(this string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return default(T);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }
    }
}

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
