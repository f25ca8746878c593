using System;
using System.Linq;
using System.Reflection;

namespace CYVIVO.Api
{
    /// <summary>
    /// 说明 API 服务方法的一个参数（手持、Web 调用方据此显示参数说明）
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ApiParameterAttribute : Attribute
    {
        public ApiParameterAttribute() { }

        /// <param name="name">参数的显示名称/说明</param>
        public ApiParameterAttribute(string name)
        {
            this.Name = name;
        }

        /// <param name="name">参数的显示名称/说明</param>
        /// <param name="isRequired">调用方是否必须提供该参数</param>
        public ApiParameterAttribute(string name, bool isRequired)
        {
            this.Name = name;
            this.IsRequired = isRequired;
        }

        /// <summary>
        /// 参数的显示名称
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// 参数说明；未设置时为名称
        /// </summary>
        public string Description
        {
            get => _description ?? this.Name;
            set => _description = value;
        }
        private string _description;

        /// <summary>
        /// 是否必填，默认必填
        /// </summary>
        public bool IsRequired { get; set; } = true;

        /// <summary>
        /// 显示名称（同 Name）
        /// </summary>
        public string name { get => Name; set => Name = value; }
    }

    /// <summary>
    /// 说明 API 服务方法的返回值
    /// </summary>
    [AttributeUsage(AttributeTargets.ReturnValue | AttributeTargets.Method, AllowMultiple = false)]
    public class ApiReturnAttribute : Attribute
    {
        /// <summary>返回值示例的提供者类型（实现 IApiSampleValueProvider）</summary>
        public Type SampleValueProvider { get; set; }

        public ApiReturnAttribute() { }

        /// <param name="description">返回值说明</param>
        public ApiReturnAttribute(string description)
        {
            this.Description = description;
        }

        /// <param name="returnType">返回数据的实际类型（方法声明为 object 等时）</param>
        /// <param name="description">返回值说明</param>
        public ApiReturnAttribute(Type returnType, string description)
        {
            this.ReturnType = returnType;
            this.Description = description;
        }

        /// <summary>
        /// 返回值说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 返回值说明（同 Description）
        /// </summary>
        public string name { get => Description; set => Description = value; }

        /// <summary>
        /// 与 <see cref="Description"/> 相同
        /// </summary>
        public string Name { get => this.Description; set => this.Description = value; }


        /// <summary>
        /// 返回数据的实际类型
        /// </summary>
        public Type ReturnType { get; set; }

        /// <summary>
        /// 与 <see cref="ReturnType"/> 相同
        /// </summary>
        public Type Type { get => this.ReturnType; set => this.ReturnType = value; }
    }

    /// <summary>
    /// 读取 API 服务方法的说明：参数与返回值
    /// </summary>
    public static class ApiDescriptor
    {
        /// <summary>
        /// 参数的说明；未标记时为参数名
        /// </summary>
        public static string DescribeParameter(ParameterInfo parameter)
        {
            if (parameter == null) throw new ArgumentNullException(nameof(parameter));
            return parameter.GetCustomAttribute<ApiParameterAttribute>(true)?.Description ?? parameter.Name;
        }

        /// <summary>
        /// 方法返回值的说明（标在 return: 或方法上均可）
        /// </summary>
        public static ApiReturnAttribute GetReturn(MethodInfo method)
        {
            if (method == null) throw new ArgumentNullException(nameof(method));
            return method.ReturnParameter?.GetCustomAttributes(typeof(ApiReturnAttribute), true).OfType<ApiReturnAttribute>().FirstOrDefault()
                ?? method.GetCustomAttribute<ApiReturnAttribute>(true);
        }

        /// <summary>
        /// 方法返回数据的类型：ApiReturn 指定的类型，否则为声明的返回类型
        /// </summary>
        public static Type GetReturnType(MethodInfo method)
            => GetReturn(method)?.ReturnType ?? method.ReturnType;
    }
}
