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

        /// <summary>
        /// 是否为 ref struct（如 Span&lt;T&gt;：编译器为它加上 IsByRefLikeAttribute，同 .NET 的 Type.IsByRefLike）
        /// </summary>
        public static bool IsRefStruct(this Type type)
        {
            foreach (var attribute in type.GetCustomAttributesData())
                if (attribute.AttributeType.FullName == "System.Runtime.CompilerServices.IsByRefLikeAttribute") return true;
            return false;
        }
    }
}
