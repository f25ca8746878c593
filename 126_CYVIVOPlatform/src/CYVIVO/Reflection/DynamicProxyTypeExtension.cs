using System;

namespace CYVIVO.Reflection
{
    /// <summary>
    /// 动态代理（Castle DynamicProxy 生成的子类）的原类型
    /// </summary>
    public static class DynamicProxyTypeExtension
    {
        /// <summary>
        /// <paramref name="type"/> 是动态代理类型时为它所代理的类型，否则为它自己
        /// </summary>
        public static Type GetTypeWithoutDynamicProxy(this Type type)
        {
            while (type != null && type.Assembly.GetName().Name == "DynamicProxyGenAssembly2")
                type = type.BaseType;
            return type;
        }
    }
}
