using System;

namespace CYVIVO.Domain
{
    /// <summary>
    /// 该实体类型不生成、不运行实体业务规则（如日志类实体）；规则拦截器见到此标记即跳过该类型。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class IgnoreEntityRuleAttribute : Attribute { }

    /// <summary>
    /// 实体列表（非泛型的列表接口，EntityList 实现它）
    /// </summary>
    public interface IEntityList : System.Collections.IList
    {
    }

    public abstract partial class EntityList : IEntityList
    {
    }

    /// <summary>
    /// 记录创建人、创建时间、修改人、修改时间的实体（保存时由通用模块盖上当前身份与时间）
    /// </summary>
    public interface IManipulator
    {
        /// <summary>创建人</summary>
        double CreateBy { get; set; }
        /// <summary>创建时间</summary>
        DateTime CreateDate { get; set; }
        /// <summary>修改人</summary>
        double UpdateBy { get; set; }
        /// <summary>修改时间</summary>
        DateTime UpdateDate { get; set; }
    }

    /// <summary>
    /// 字符串最小长度（与 <see cref="MaxLengthAttribute"/> 相对；元数据工具据此生成最小长度规则）
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class MinLengthAttribute : Attribute
    {
        public MinLengthAttribute(int length) { this.MinLength = length; }

        /// <summary>最小长度</summary>
        public int MinLength { get; private set; }
    }
}

namespace CYVIVO.Prints
{
    /// <summary>
    /// 打印模板（打印服务按模板 Id 取得的模板实体）
    /// </summary>
    public interface IPrintTemplate
    {
    }

    /// <summary>
    /// 打印服务（由通用模块的打印控制器实现并登记为单例）
    /// </summary>
    public interface IPrintsSerivce
    {
    }
}

namespace CYVIVO.JDynamics
{
    using System.Collections.Generic;
    using System.Dynamic;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// 以 dynamic 方式读写的 JSON 对象：成员按名称取 JSON 属性，对象与数组再包成 JDynamic，
    /// 简单值以 JValue 返回（可直接赋给 int、double、string、枚举等）。
    /// </summary>
    public class JDynamic : DynamicObject
    {
        private readonly JToken token;

        /// <summary>
        /// 由 JSON 文本创建；空文本为空对象
        /// </summary>
        public JDynamic(string json)
        {
            this.token = string.IsNullOrWhiteSpace(json) ? new JObject() : JToken.Parse(json);
        }

        /// <summary>
        /// 包装已有的 JSON 节点
        /// </summary>
        public JDynamic(JToken token)
        {
            this.token = token ?? new JObject();
        }

        private static object Wrap(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null || value.Type == JTokenType.Undefined) return null;
            if (value is JObject || value is JArray) return new JDynamic(value);
            return value;
        }

        private static JToken Unwrap(object value)
        {
            if (value is JDynamic d) return d.token;
            if (value is JToken t) return t;
            return value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var obj = this.token as JObject;
            result = obj == null ? null : Wrap(obj.GetValue(binder.Name, StringComparison.OrdinalIgnoreCase));
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            var obj = this.token as JObject;
            if (obj == null) return false;
            obj[binder.Name] = Unwrap(value);
            return true;
        }

        public override bool TryGetIndex(GetIndexBinder binder, object[] indexes, out object result)
        {
            result = null;
            if (indexes.Length != 1) return false;
            if (indexes[0] is string name && this.token is JObject obj)
            {
                result = Wrap(obj.GetValue(name, StringComparison.OrdinalIgnoreCase));
                return true;
            }
            if (indexes[0] is int i && this.token is JArray arr)
            {
                result = i >= 0 && i < arr.Count ? Wrap(arr[i]) : null;
                return true;
            }
            return false;
        }

        public override bool TrySetIndex(SetIndexBinder binder, object[] indexes, object value)
        {
            if (indexes.Length != 1) return false;
            if (indexes[0] is string name && this.token is JObject obj)
            {
                obj[name] = Unwrap(value);
                return true;
            }
            if (indexes[0] is int i && this.token is JArray arr)
            {
                arr[i] = Unwrap(value);
                return true;
            }
            return false;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            if (binder.Type.IsInstanceOfType(this))
            {
                result = this;
                return true;
            }
            result = this.token.ToObject(binder.Type);
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            if (this.token is JObject obj)
            {
                foreach (var p in obj.Properties()) yield return p.Name;
            }
        }

        /// <summary>
        /// JSON 文本
        /// </summary>
        public override string ToString()
        {
            return this.token.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}

namespace CYVIVO.Documents
{
    /// <summary>
    /// 文件存储（附件、模板等文件写入磁盘、FTP 等存储位置）
    /// </summary>
    public interface IFileStorageProvider
    {
        /// <summary>
        /// 把内容存为 <paramref name="filePath"/> 下的文件 <paramref name="fileName"/>
        /// </summary>
        void Storage(string fileName, byte[] content, string filePath);
    }

    /// <summary>
    /// 文件下载（从存储位置读取文件）
    /// </summary>
    public interface IFileDownloadProvder
    {
        /// <summary>
        /// 读取 <paramref name="filePath"/> 下的文件 <paramref name="fileName"/> 的内容
        /// </summary>
        byte[] Download(string filePath, string fileName);

        /// <summary>
        /// 下载的根路径
        /// </summary>
        string GetDownloadPath();
    }

    /// <summary>
    /// 文件删除（从存储位置删除文件）
    /// </summary>
    public interface IFileDeleteProvider
    {
        /// <summary>
        /// 删除 <paramref name="filePath"/> 处的文件 <paramref name="fileName"/>
        /// </summary>
        void DeleteFile(string fileName, string filePath);
    }
}

namespace System
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Gaps found by the common part (common).
    /// </summary>
    public static class CommonGapsExtension
    {
        /// <summary>
        /// 忽略大小写比较两个字符串；两者都为 null 时相等
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 程序集中的类型；部分类型加载失败时返回能加载的那些，而不抛出异常
        /// </summary>
        public static IEnumerable<Type> GetTypesSafely(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exc)
            {
                return exc.Types.Where(t => t != null);
            }
        }
    }
}
