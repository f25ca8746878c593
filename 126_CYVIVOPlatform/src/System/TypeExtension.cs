using CYVIVO.Reflection;

namespace System
{
    /// <summary>
    /// 类型扩展
    /// </summary>
    public static class TypeExtension
    {
        /// <summary>
        /// 带程序集名（不含版本）的类型名称，可由 <see cref="Type.GetType(string)"/> 还原
        /// </summary>
        public static string GetQualifiedName(this Type type) => TypeHelper.GetKnownTypeName(type, false);
    }
}
